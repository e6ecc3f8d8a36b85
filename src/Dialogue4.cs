/*
 * Shows a three-line exchange when MapCharacter signals that the player has reached this
 * character, then fades out and loads the "8-1" scene. Update consumes the static
 * MapCharacter.startDialogue flag and starts the first line once per instance. It then advances
 * the lines by comparing currentText with each full line minus its trailing space, which is the
 * last prefix that the typewriter loops write.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Dialogue4 : MonoBehaviour
{
    public Text textField;
    public GameObject dialogueBox;
    public GameObject icon;
    public GameObject screenFade;

    Animator anim;

    /// <summary>
    /// This local guard stops a later signal from MapCharacter from restarting the conversation.
    /// </summary>
    bool startDialogue;

    public AudioSource source;
    public AudioClip clip;

    string fullText1 = "Ah! I see you have some unusual gemstones. Let's have a look. ";
    string fullText2 = "One, two ... and three here, that makes five. You've done it! ";
    string fullText3 = "Now I will take you to the volcano. ";

    public string currentText = string.Empty;

    void Start()
    {
        startDialogue = false;
        anim = icon.GetComponent<Animator>();
        dialogueBox.SetActive(false);
    }

    void Update()
    {
        //Trigger when player goes to talk to character
        if (MapCharacter.startDialogue)
        {
            if (!startDialogue)
            {
                dialogueBox.SetActive(true);
                StartCoroutine("ShowText1");
                startDialogue = true;
            }

            // The flag is reset even when the dialogue has already run, so the static flag does
            // not stay set.
            MapCharacter.startDialogue = false;
        }

        // For example, fullText1 ends in ". ", and the loop's final Substring drops the space to
        // produce exactly this string.
        if(currentText == "Ah! I see you have some unusual gemstones. Let's have a look.")
        {
            anim.speed = 0;
            StartCoroutine("ShowText2");
            // Clearing currentText prevents the same branch from starting ShowText2 again next
            // frame.
            currentText = string.Empty;
        }
        else if(currentText == "One, two ... and three here, that makes five. You've done it!")
        {
            anim.speed = 0;
            StartCoroutine("ShowText3");
            currentText = string.Empty;
        }
        else if(currentText == "Now I will take you to the volcano.")
        {
            anim.speed = 0;
            StartCoroutine("LoadLevel");
            currentText = string.Empty;
        }
    }

    //Text coroutines
    IEnumerator ShowText1()
    {
        // The first line starts without a pause and sets the "bird" trigger on the icon. The later
        // lines keep that state and only unfreeze it.
        anim.SetTrigger("bird");
        for (int i = 0; i < fullText1.Length; i++)
        {
            currentText = fullText1.Substring(0, i);
            textField.text = currentText;
            yield return new WaitForSeconds(0.05f);
            source.PlayOneShot(clip);
        }
    }

    IEnumerator ShowText2()
    {
        yield return new WaitForSeconds(1.0f);
        anim.speed = 1;
        for (int i = 0; i < fullText2.Length; i++)
        {
            currentText = fullText2.Substring(0, i);
            textField.text = currentText;
            yield return new WaitForSeconds(0.05f);
            source.PlayOneShot(clip);
        }
    }

    IEnumerator ShowText3()
    {
        yield return new WaitForSeconds(1.0f);
        anim.speed = 1;
        for (int i = 0; i < fullText3.Length; i++)
        {
            currentText = fullText3.Substring(0, i);
            textField.text = currentText;
            yield return new WaitForSeconds(0.05f);
            source.PlayOneShot(clip);
        }
    }

    //Wait then load level
    IEnumerator LoadLevel()
    {
        // After the last line, there is one second of pause and one second of fade before "8-1"
        // starts loading.
        yield return new WaitForSeconds(1.0f);
        screenFade.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        SceneManager.LoadSceneAsync("8-1");
    }
}
