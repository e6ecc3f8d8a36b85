/*
 * Drives the on-screen touch controls and the life and star counters for a level. Start applies
 * either the default or the saved opacity and layout to mainButtons and climbButton, then picks
 * which buttons to show depending on whether objects named DialogueBox or TheBird exist. Update
 * repeats that visibility choice every frame, taking into account the static state of PausePlay,
 * Controller2D, Fred, Barney, Door and PlayerManager. It also turns every 30 stars into an extra
 * life and shows climbButton only while climbing is possible.
 */
using UnityEngine;
using UnityEngine.UI;
public class ControllerManager : MonoBehaviour
{
    public GameObject[] mainButtons;
    public GameObject climbButton;
    public GameObject panel;
    public Text lifeText;
    public Text starText;
    public AudioClip lifeUpClip;
    // Start is called before the first frame update
    void Start()
    {
        
        
        // A defaultNo of 0 selects the built-in look; GetInt also returns 0 when the key was never
        // saved. Any other value uses the player's saved opacity from sliderValue.
        if (PlayerPrefs.GetInt("defaultNo") == 0)
        {
            foreach (GameObject buttons in mainButtons)
            {
                Color defaultAlpha = buttons.GetComponent<Image>().color;
                defaultAlpha.a = 0.6f;
                buttons.GetComponent<Image>().color = defaultAlpha;
                // climbButton is recoloured inside the loop, so it ends with the RGB of the last
                // entry in mainButtons and the chosen alpha. With an empty array it keeps its own
                // colour.
                climbButton.GetComponent<Image>().color = defaultAlpha;
            }
        }
        else
        {
            foreach (GameObject buttons in mainButtons)
            {
                Color sliderAlpha = buttons.GetComponent<Image>().color;
                sliderAlpha.a = PlayerPrefs.GetFloat("sliderValue");
                buttons.GetComponent<Image>().color = sliderAlpha;
                climbButton.GetComponent<Image>().color = sliderAlpha;
            }
        }
        

        // Indexes 0 to 4 are used directly, so mainButtons must hold at least five entries. Saved
        // positions are read as one pair of X and Y keys per button.
        if (PlayerPrefs.GetInt("defaultNo") == 0)
        {
            mainButtons[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(50.00009f, 59.00002f);
            mainButtons[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(153f, 59.00002f);
            mainButtons[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(-155.2f, 59.00002f);
            mainButtons[3].GetComponent<RectTransform>().anchoredPosition = new Vector2(-53.09998f, 59.00002f);
            mainButtons[4].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 59.00002f);
            climbButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(101.5f, 160.9f);
        }
        else
        {
            mainButtons[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(PlayerPrefs.GetFloat("leftDirPosX"), PlayerPrefs.GetFloat("leftDirPosY"));
            mainButtons[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(PlayerPrefs.GetFloat("rightDirPosX"), PlayerPrefs.GetFloat("rightDirPosY"));
            mainButtons[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(PlayerPrefs.GetFloat("jumpPosX"), PlayerPrefs.GetFloat("jumpPosY"));
            mainButtons[3].GetComponent<RectTransform>().anchoredPosition = new Vector2(PlayerPrefs.GetFloat("hitPosX"), PlayerPrefs.GetFloat("hitPosY"));
            mainButtons[4].GetComponent<RectTransform>().anchoredPosition = new Vector2(PlayerPrefs.GetFloat("swapPosX"), PlayerPrefs.GetFloat("swapPosY"));
            climbButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(PlayerPrefs.GetFloat("upDirPosX"), PlayerPrefs.GetFloat("upDirPosY"));
        }
        // Hidden at start; Update shows it only when a hang or a door allows climbing.
        climbButton.SetActive(false);




        // In the TheBird case, mainButtons[4] and the panel keep whatever state the scene gave
        // them.
        if (GameObject.Find("DialogueBox"))
        {
            for(int i = 0; i < mainButtons.Length; i++)
            {
                mainButtons[i].SetActive(false);
            }
            panel.SetActive(false);
        }
        else if (GameObject.Find("TheBird"))
        {
            mainButtons[0].SetActive(false);
            mainButtons[1].SetActive(false);
            mainButtons[2].SetActive(true);
            mainButtons[3].SetActive(true);
        }
        else
        {
            for (int i = 0; i < mainButtons.Length; i++)
            {
                mainButtons[i].SetActive(true);
            }
            panel.SetActive(true);
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        lifeText.text = Controller2D.lifeCount.ToString();
        starText.text = Controller2D.starCount.ToString();
        // For example, a starCount of 31 gives one extra life and resets the count to 0, so stars
        // beyond 30 are not carried over.
        if(Controller2D.starCount >= 30)
        {
            GetComponent<AudioSource>().PlayOneShot(lifeUpClip);
            Controller2D.lifeCount++;
            Controller2D.starCount = 0;
        }
        // While paused or dead, all main buttons and the panel are hidden, and climbButton keeps
        // its last state.
        if (PausePlay.paused || Controller2D.isDead)
        {
            for(int i = 0; i < mainButtons.Length; i++)
            {
                mainButtons[i].SetActive(false);
            }
            panel.SetActive(false);
        }
        else
        {
            // Unlike Start, this branch also hides mainButtons[2], leaving only mainButtons[3]
            // visible; mainButtons[4] is left untouched.
            if (GameObject.Find("TheBird"))
            {
                panel.SetActive(true);
                mainButtons[0].SetActive(false);
                mainButtons[1].SetActive(false);
                mainButtons[2].SetActive(false);
                mainButtons[3].SetActive(true);
            }
            else if(GameObject.Find("DialogueBox"))
            {
                for (int i = 0; i < mainButtons.Length; i++)
                {
                    mainButtons[i].SetActive(false);
                }
                // Both hit flags are cleared on every frame the dialogue object exists, so no hit
                // stays active while its button is hidden.
                HitButton.canHit = false;
                HitButton.hitting = false;
                panel.SetActive(false);
            }
            else
            {
                panel.SetActive(true);
                for (int i = 0; i < mainButtons.Length; i++)
                {
                    mainButtons[i].SetActive(true);
                }
            }
            
            // Climbing is offered when Fred hangs without the player's Controller2D reporting
            // isHandle, when Barney hangs, or when inside a door, and only while alive with
            // heartCount above zero. Because of short-circuit evaluation, the Player tag lookup
            // runs only while Fred.hanging is true.
            if (((Fred.hanging && !GameObject.FindGameObjectWithTag("Player").GetComponent<Controller2D>().isHandle) || Barney.hanging || Door.inDoor) && !Controller2D.isDead && PlayerManager.heartCount > 0)
            {
                climbButton.SetActive(true);
            }
            else
            {
                climbButton.SetActive(false);
                // dirUp is reset whenever the climb button is hidden, so an up input cannot stay
                // set while no visible button exists to release it.
                DirectionButton.dirUp = false;
            }
        }
    }
}
