/*
 * Plays a one-time opening conversation between fred and barney, then hands control back to the
 * player. Start reads the PlayerPrefs key dialogueNo1: on 0 it shows the cast and the box,
 * disables PlayerManager and starts Intro; otherwise it hides everything and enables PlayerManager
 * at once. Each ShowText coroutine types one line into textField through currentText. Update
 * chains the lines by watching for a completed one and starting the next, ending with Outro.
 * Outro, or Skip through SkipIntro, stores 1 under dialogueNo1, fades the screen, hides the cast
 * and re-enables PlayerManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Dialogue1 : MonoBehaviour
{
    public Text textField;
    public GameObject fred;
    public GameObject barney;
    public GameObject barneyPos;
    public GameObject icon;
    public GameObject dialogueBox;
    public GameObject fadeScreen;
    public GameObject sound;
    /// <summary>
    /// Assigned only when the dialogue plays. Update uses it only after a line has finished typing,
    /// and no typing starts otherwise.
    /// </summary>
    Animator anim;
    int dialogueNo;
    public AudioSource source;
    public AudioClip clip;
    /// <summary>
    /// Each line ends in a trailing space that the typing loop never reaches. The last value in
    /// currentText is therefore the line without it, which is exactly the string Update compares
    /// against.
    /// </summary>
    string fullText1 = "Baby! BABY! Where are you? ";
    string fullText2 = "Hey, Dude! What's up? ";
    string fullText3 = "I can't find my daughter. Have you seen her? ";
    string fullText4 = "No. I haven't seen my son either. I don't like the sound of this. ";
    string fullText5 = "C'mon! We've got to find those kids. ";
    string fullText6 = "I'm with you, buddy! ";
    /// <summary>
    /// Shared handshake between the typing coroutines and Update. Update resets it to empty after
    /// acting, so each match starts the next line only once.
    /// </summary>
    string currentText = string.Empty;
    // Start is called before the first frame update
    void Start()
    {
        if(PlayerPrefs.GetInt("dialogueNo1") == 0)
        {
            sound.SetActive(true);
            fred.SetActive(true);
            barney.SetActive(true);
            dialogueBox.SetActive(true);
            fadeScreen.SetActive(false);
            anim = icon.GetComponent<Animator>();
            GameObject.Find("PlayerManager").GetComponent<PlayerManager>().enabled = false;
            StartCoroutine("Intro");
            barney.GetComponent<Animator>().SetBool("walk", true);
        }
        else
        {
            sound.SetActive(false);
            fred.SetActive(false);
            barney.SetActive(false);
            dialogueBox.SetActive(false);
            GameObject.Find("PlayerManager").GetComponent<PlayerManager>().enabled = true;
            
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        // barney walks toward barneyPos at 2.5 units per second. The walk animation stops on exact
        // arrival, which MoveTowards reaches once the remaining distance fits within one step.
        barney.transform.position = Vector3.MoveTowards(barney.transform.position, barneyPos.transform.position, 2.5f * Time.deltaTime);
        if(barney.activeInHierarchy && barney.transform.position == barneyPos.transform.position)
        {
            barney.GetComponent<Animator>().SetBool("walk", false);
        }
        // Each match pauses the icon animation, starts the next line and clears currentText,
        // giving the order ShowText2 through ShowText6 and then Outro.
        if(currentText == "Baby! BABY! Where are you?")
        {
            anim.speed = 0;
            StartCoroutine("ShowText2");
            currentText = string.Empty;
        }
        else if (currentText == "Hey, Dude! What's up?")
        {
            anim.speed = 0;
            StartCoroutine("ShowText3");
            currentText = string.Empty;
        }
        else if (currentText == "I can't find my daughter. Have you seen her?")
        {
            anim.speed = 0;
            StartCoroutine("ShowText4");
            currentText = string.Empty;
        }
        else if (currentText == "No. I haven't seen my son either. I don't like the sound of this.")
        {
            anim.speed = 0;
            StartCoroutine("ShowText5");
            currentText = string.Empty;
        }
        else if (currentText == "C'mon! We've got to find those kids.")
        {
            anim.speed = 0;
            StartCoroutine("ShowText6");
            currentText = string.Empty;
        }
        else if (currentText == "I'm with you, buddy!")
        {
            anim.speed = 0;
            StartCoroutine("Outro");
            currentText = string.Empty;
        }


    }
    public void Skip()
    {
        // Stops the typing and Intro coroutines before the skip fade begins.
        StopAllCoroutines();
        StartCoroutine("SkipIntro");
    }
    IEnumerator Intro()
    {
        StartCoroutine("ShowText1");
        yield return new WaitForSeconds(0.2f);
        // Flips fred's horizontal scale four times at 0.2 second intervals while the first line
        // types, turning him left and right.
        fred.transform.localScale = new Vector3(-1, 1, 1);
        yield return new WaitForSeconds(0.2f);
        fred.transform.localScale = new Vector3(1, 1, 1);
        yield return new WaitForSeconds(0.2f);
        fred.transform.localScale = new Vector3(-1, 1, 1);
        yield return new WaitForSeconds(0.2f);
        fred.transform.localScale = new Vector3(1, 1, 1);

    }
    IEnumerator ShowText1()
    {

        // Substring(0, i) with i running from 0 to Length - 1 shows nothing at first and never the
        // final space. For example, fullText1 has 27 characters, so its last value is the first
        // 26: "Baby! BABY! Where are you?". A click clip plays after each 0.05 second step.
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
        // Waits one second after the previous line, switches the icon animator to the speaker with
        // a trigger, and resumes it at speed 1 after Update paused it.
        yield return new WaitForSeconds(1);
        anim.SetTrigger("barney");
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

        yield return new WaitForSeconds(1);
        anim.SetTrigger("fred");
        anim.speed = 1;
        for (int i = 0; i < fullText3.Length; i++)
        {
            currentText = fullText3.Substring(0, i);
            textField.text = currentText;
            yield return new WaitForSeconds(0.05f);
            source.PlayOneShot(clip);
        }
    }
    IEnumerator ShowText4()
    {

        yield return new WaitForSeconds(1);
        anim.SetTrigger("barney");
        anim.speed = 1;
        for (int i = 0; i < fullText4.Length; i++)
        {
            currentText = fullText4.Substring(0, i);
            textField.text = currentText;
            yield return new WaitForSeconds(0.05f);
            source.PlayOneShot(clip);
        }
    }
    IEnumerator ShowText5()
    {

        yield return new WaitForSeconds(1);
        anim.SetTrigger("fred");
        anim.speed = 1;
        for (int i = 0; i < fullText5.Length; i++)
        {
            currentText = fullText5.Substring(0, i);
            textField.text = currentText;
            yield return new WaitForSeconds(0.05f);
           source.PlayOneShot(clip);
        }
    }
    IEnumerator ShowText6()
    {

        yield return new WaitForSeconds(1);
        anim.SetTrigger("barney");
        anim.speed = 1;
        for (int i = 0; i < fullText6.Length; i++)
        {
            currentText = fullText6.Substring(0, i);
            textField.text = currentText;
            yield return new WaitForSeconds(0.05f);
            source.PlayOneShot(clip);
        }
    }
    IEnumerator Outro()
    {
        // Saving 1 under dialogueNo1 makes Start skip the scene on later loads.
        dialogueNo = 1;
        PlayerPrefs.SetInt("dialogueNo1", dialogueNo);
        yield return new WaitForSeconds(1f);
        // fadeScreen covers the scene for one second while the cast and box are hidden and
        // PlayerManager is re-enabled. After a further 0.2 seconds the sound object and the fade
        // are turned off.
        fadeScreen.SetActive(true);
        yield return new WaitForSeconds(1f);
        dialogueBox.SetActive(false);
        fred.SetActive(false);
        barney.SetActive(false);
        
        GameObject.Find("PlayerManager").GetComponent<PlayerManager>().enabled = true;
        yield return new WaitForSeconds(0.2f);
        sound.SetActive(false);
        fadeScreen.SetActive(false);

    }
    /// <summary>
    /// Same teardown as Outro, without the one-second pause before the fade.
    /// </summary>
    IEnumerator SkipIntro()
    {
        dialogueNo = 1;
        PlayerPrefs.SetInt("dialogueNo1", dialogueNo);
        fadeScreen.SetActive(true);
        yield return new WaitForSeconds(1f);
        dialogueBox.SetActive(false);
        fred.SetActive(false);
        barney.SetActive(false);
        
        GameObject.Find("PlayerManager").GetComponent<PlayerManager>().enabled = true;
        yield return new WaitForSeconds(0.2f);
        sound.SetActive(false);
        fadeScreen.SetActive(false);
    }
}
