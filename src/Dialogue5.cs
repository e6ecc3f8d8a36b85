/*
 * Plays the ending cutscene once Boss9.isDead is set. It waits for the player to land, disables
 * their control, saves progress and makes the player jump while the boss is replaced by a dragon.
 * A single typewritten line then appears, the camera slides to a fixed point, and Outro launches
 * the dragon upward before fading to the Map scene. Update polls the static death flag, the typed
 * text and the moveCamera flag that Cycle sets, while startCycle keeps Cycle from starting twice.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Dialogue5 : MonoBehaviour
{
    public GameObject dialogueBox;
    public GameObject boss;
    public GameObject ground;
    public GameObject dragon;
    public GameObject icon;
    public GameObject textBox;
    public GameObject skipButton;
    public GameObject screenFade;

    bool startCycle;

    public Text textField;

    public Sprite jumpSprite;

    bool moveCamera;

    public AudioSource source;
    public AudioSource clipSource;
    public AudioClip clip;

    string fullText1 = "Where did they go? Nobody beats me and gets away with it! ";

    public string currentText = string.Empty;

    void Start()
    {
        moveCamera = false;
        startCycle = false;
        dragon.SetActive(false);
        dialogueBox.SetActive(false);
        source.enabled = false;
    }

    void Update()
    {
        //Play cutscene when boss is defeated
        if(Boss9.isDead)
        {
            // The player is looked up by tag on every frame while the boss is dead. The object may
            // carry either a Fred or a Barney component.
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            // Nothing happens until the player is grounded, so the cutscene does not start in
            // mid-air.
            if(player.GetComponent<Controller2D>().collisions.below)
            {
                // Control is disabled only from the idle state. If the player is in another
                // animation, this check repeats on later frames until idle is reached.
                if(player.GetComponent<Fred>() && player.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("FredIdle"))
                {
                    player.GetComponent<Fred>().enabled = false;
                }
                else if(player.GetComponent<Barney>() && player.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("BarneyIdle"))
                {
                    player.GetComponent<Barney>().enabled = false;
                }

                // Cycle starts on the first grounded frame, which may come before control is
                // disabled. The guard keeps it from restarting on later frames.
                if(!startCycle)
                {
                    StartCoroutine("Cycle");
                    startCycle = true;
                }
            } 
        }

        // The line's trailing space is never typed, so the final prefix equals this string.
        if(currentText == "Where did they go? Nobody beats me and gets away with it!")
        {
            StartCoroutine("Outro");
            currentText = string.Empty;
        }

        if(moveCamera)
        {
            // MoveTowards at 3 units per second stops exactly on (0, -1.15, -10). The camera's
            // Animator is disabled first so that it does not overwrite this position.
            Camera.main.transform.position = Vector3.MoveTowards(Camera.main.transform.position, new Vector3(0.0f, -1.15f, -10.0f), 3.0f * Time.deltaTime);
        }
    }

    //Fall, jump then start dialogue
    IEnumerator Cycle()
    {
        //Set checkpoint and save
        SaveManager save = GameObject.Find("PlayerManager").GetComponent<SaveManager>();
        // Level 10 is stored as the level to resume from, and the game is saved before any of the
        // cutscene plays.
        save.levelNo = 10;
        SaveData.SaveGame(save);

        yield return new WaitForSeconds(2.0f);

        //Player jump
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        // The player gets a new Rigidbody2D with rotation frozen, so the upward force of 250 lifts
        // them without spinning them.
        player.AddComponent<Rigidbody2D>();
        player.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
        player.GetComponent<Rigidbody2D>().AddForce(Vector2.up * 250);
        player.GetComponent<Animator>().SetBool("jumping", true);

        //Play boss sound
        source.enabled = true;

        //Boss goes through ground
        boss.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
        // The boss's body is frozen on every axis, and the ground under the boss is removed.
        ground.SetActive(false);

        yield return new WaitForSeconds(2.0f);
        //Boss turns into dragon
        dragon.transform.position = boss.transform.position;
        boss.SetActive(false);
        dragon.SetActive(true);

        //Zoom camera and start dialogue
        yield return new WaitForSeconds(1.0f);
        dialogueBox.SetActive(true);
        // The icon and text box stay hidden during the camera move until ShowText1 reveals them,
        // and the skip button stays hidden for the rest of the scene.
        icon.SetActive(false);
        textBox.SetActive(false);
        skipButton.SetActive(false);
        Camera.main.GetComponent<Animator>().enabled = false;
        moveCamera = true;

        yield return new WaitForSeconds(1.0f);
        StartCoroutine("ShowText1");
    }

    IEnumerator ShowText1()
    {
        icon.SetActive(true);
        textBox.SetActive(true);
        icon.GetComponent<Animator>().SetTrigger("dragon");
        for (int i = 0; i < fullText1.Length; i++)
        {
            currentText = fullText1.Substring(0, i);
            textField.text = currentText;
            yield return new WaitForSeconds(0.05f);
            // Typing ticks play through clipSource, leaving source to the boss sound that Cycle
            // enabled.
            clipSource.PlayOneShot(clip);
        }
    }

    IEnumerator Outro()
    {
        // The speaker icon is frozen once the line has finished typing.
        icon.GetComponent<Animator>().speed = 0;

        yield return new WaitForSeconds(1.0f);
        // The dragon switches to its jump sprite and gets a new Rigidbody2D, so the upward force
        // of 250 has a body to act on.
        dragon.GetComponent<SpriteRenderer>().sprite = jumpSprite;
        dragon.AddComponent<Rigidbody2D>();
        dragon.GetComponent<Rigidbody2D>().AddForce(Vector2.up * 250f);
        yield return new WaitForSeconds(3.0f);
        screenFade.SetActive(true);

        yield return new WaitForSeconds(1.0f);
        // The Map scene starts loading after three seconds of the dragon's jump and one second of
        // fade.
        SceneManager.LoadSceneAsync("Map");
    }
}
