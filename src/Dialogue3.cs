/*
 * Plays a three-line typewritten conversation the first time the scene loads, with player control
 * switched off until it ends. A PlayerPrefs int stored under "dialogueNo2" records whether the
 * conversation has been seen. A value of 0, which GetInt also returns when the key is absent,
 * plays the conversation. Any other value hides Fred and the box and re-enables PlayerManager at
 * once. Update advances the conversation when a typewriter coroutine's final prefix matches a full
 * line, and both StartGame and Skip write 1 to the key before the fade.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Dialogue3 : MonoBehaviour
{
    public Text textField;
    public GameObject dialougeBox;
    public GameObject icon;
    public GameObject screenFade;
    public GameObject fred;
    public GameObject mrSlate;

    /// <summary>
    /// This is assigned only in the first-playthrough branch. Update uses it only after a line
    /// finishes typing, and that requires ShowText1 from the same branch.
    /// </summary>
    Animator anim;

    /// <summary>
    /// This is only ever set to 1 and then saved.
    /// </summary>
    int stageNo;

    public AudioSource source;
    public AudioClip clip;

    string fullText1 = "I tell you, those monkeys are ruining my business. ";
    string fullText2 = "I've had enough! I want you to do something about it! ";
    string fullText3 = "Leave everything to me Sir! I'm your man! ";

    public string currentText = string.Empty;

    void Start()
    {
        //For first playthrough
        if (PlayerPrefs.GetInt("dialogueNo2") == 0)
        {
            fred.SetActive(true);
            anim = icon.GetComponent<Animator>();
            dialougeBox.SetActive(true);
            StartCoroutine("ShowText1");
            // PlayerManager is looked up by object name. Player control stays off until StartGame
            // or SkipIntro enables it again.
            GameObject.Find("PlayerManager").GetComponent<PlayerManager>().enabled = false;
        }
        //If player already went through
        else
        {
            fred.SetActive(false);
            dialougeBox.SetActive(false);
            GameObject.Find("PlayerManager").GetComponent<PlayerManager>().enabled = true;
        }
    }

    //Advance to the next line when one finishes
    void Update()
    {
        // Each full line minus its trailing space is matched here, because the typewriter loop
        // never writes the final character.
        if (currentText == "I tell you, those monkeys are ruining my business.")
        {
            anim.speed = 0;
            // Clearing currentText before the next coroutine runs keeps this branch from firing
            // again on the next frame.
            currentText = string.Empty;
            StartCoroutine("ShowText2");
        }
        else if (currentText == "I've had enough! I want you to do something about it!")
        {
            anim.speed = 0;
            currentText = string.Empty;
            StartCoroutine("ShowText3");
        }
        else if (currentText == "Leave everything to me Sir! I'm your man!")
        {
            anim.speed = 0;
            currentText = string.Empty;
            StartCoroutine("StartGame");
        }
    }

    //Text coroutines
    IEnumerator ShowText1()
    {
        // Unlike the later lines, this one has no initial pause, so typing begins as soon as the
        // scene starts.
        anim.SetTrigger("slate");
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
        // The "fred" trigger switches the icon for the reply, while ShowText2 kept the "slate"
        // state from the first line.
        anim.SetTrigger("fred");
        for (int i = 0; i < fullText3.Length; i++)
        {
            currentText = fullText3.Substring(0, i);
            textField.text = currentText;
            yield return new WaitForSeconds(0.05f);
            source.PlayOneShot(clip);
        }
    }

    IEnumerator StartGame()
    {
        // The key is saved before the fade, so the dialogue counts as seen even if the scene is
        // left during the last two seconds.
        stageNo = 1;
        PlayerPrefs.SetInt("dialogueNo2", stageNo);

        yield return new WaitForSeconds(1.0f);
        screenFade.SetActive(true);

        yield return new WaitForSeconds(1.0f);
        // Control returns only after the fade has covered the screen for one second.
        GameObject.Find("PlayerManager").GetComponent<PlayerManager>().enabled = true;
        fred.SetActive(false);
        dialougeBox.SetActive(false);
        screenFade.SetActive(false);
    }

    IEnumerator SkipIntro()
    {
        screenFade.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        GameObject.Find("PlayerManager").GetComponent<PlayerManager>().enabled = true;
        fred.SetActive(false);
        dialougeBox.SetActive(false);
        screenFade.SetActive(false);
    }

    public void Skip()
    {
        // The dialogue is marked as seen before the coroutines stop, so a skipped intro is not
        // replayed.
        stageNo = 1;
        PlayerPrefs.SetInt("dialogueNo2", stageNo);

        // This stops whichever typewriter or StartGame is running, so no line can start the next
        // one.
        StopAllCoroutines();
        StartCoroutine("SkipIntro");
    }
}
