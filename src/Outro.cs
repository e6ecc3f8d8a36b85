using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Outro : MonoBehaviour
{
    public GameObject fadeScreen;
    public GameObject volcano;
    public GameObject smallLavaStop;
    public GameObject volcanoBottom;
    public GameObject bigLavaStop;
    public GameObject outroImage;
    public GameObject outroImage2;
    public GameObject dialogueBox;
    public GameObject icon;
    Animator anim;
    public Text textField;
    /// <summary>
    /// Intro toggles lavaSource with the lava images; source is enabled when the dialogue opens and
    /// disabled before the last line; source2 plays the typing clicks and the jingle.
    /// </summary>
    public AudioSource source, lavaSource, source2;
    public AudioClip textClip, finalJingle;
    /// <summary>
    /// Each line ends in a space because the typing loop stops one character short; Update matches
    /// the text without that space.
    /// </summary>
    string fullText1 = "Kids! Are you OK? Where did you get those marshmallows? ";
    string fullText2 = "What's going on? The kids were going to roast those marshmallows ";
    string fullText3 = "but now the lava has stopped! Boy, are they mad! ";
    string fullText4 = "Boy! Do I feel foolish! ";
    string currentText = string.Empty;

    void Start()
    {
        anim = icon.GetComponent<Animator>();
        fadeScreen.SetActive(false);
        volcano.SetActive(true);
        smallLavaStop.SetActive(false);
        volcanoBottom.SetActive(false);
        bigLavaStop.SetActive(false);
        outroImage.SetActive(false);
        outroImage2.SetActive(false);
        dialogueBox.SetActive(false);
        StartCoroutine("Intro");
        lavaSource.enabled = true;
        // Stays off until Intro reaches the dialogue.
        source.enabled = false;
    }
    private void Update()
    {
        // Emptying currentText after each match lets the next coroutine start only once.
        if (currentText == "Kids! Are you OK? Where did you get those marshmallows?")
        {
            anim.speed = 0;
            StartCoroutine("ShowText2");
            currentText = string.Empty;
        }
        else if (currentText == "What's going on? The kids were going to roast those marshmallows")
        {
            anim.speed = 0;
            StartCoroutine("ShowText3");
            currentText = string.Empty;
        }
        else if (currentText == "but now the lava has stopped! Boy, are they mad!")
        {
            anim.speed = 0;
            StartCoroutine("ShowText4");
            currentText = string.Empty;
        }
        else if(currentText == "Boy! Do I feel foolish!")
        {
            anim.speed = 0;
            StartCoroutine("Exit");
            currentText = string.Empty;
        }
    }

    IEnumerator Intro()
    {
        // Timeline: the waits add up to 2 + 1 + 1 + 2 + 1 + 1 = 8 seconds before the first line
        // starts typing.
        yield return new WaitForSeconds(2f);
        smallLavaStop.SetActive(true);
        lavaSource.enabled = false;
        yield return new WaitForSeconds(1f);
        fadeScreen.SetActive(true);
        yield return new WaitForSeconds(1f);
        lavaSource.enabled = true;
        volcanoBottom.SetActive(true);
        fadeScreen.SetActive(false);
        yield return new WaitForSeconds(2f);
        lavaSource.enabled = false;
        bigLavaStop.SetActive(true);
        yield return new WaitForSeconds(1f);
        fadeScreen.SetActive(true);
        yield return new WaitForSeconds(1f);
        source.enabled = true;
        outroImage.SetActive(true);
        dialogueBox.SetActive(true);
        // Started in the same frame the fade is removed, so typing begins as the image appears.
        StartCoroutine("ShowText1");
        fadeScreen.SetActive(false);
    }

    IEnumerator ShowText1()
    {
        for (int i = 0; i < fullText1.Length; i++)
        {
            currentText = fullText1.Substring(0, i);
            textField.text = currentText;
            yield return new WaitForSeconds(0.05f);
            source2.PlayOneShot(textClip);
        }
    }

    IEnumerator ShowText2()
    {
        yield return new WaitForSeconds(1f);
        // The fade screen covers the swap to the second image for one second.
        fadeScreen.SetActive(true);
        yield return new WaitForSeconds(1f);
        outroImage2.SetActive(true);
        fadeScreen.SetActive(false);
        anim.speed = 1;
        anim.SetTrigger("barney");
        for (int i = 0; i < fullText2.Length; i++)
        {
            currentText = fullText2.Substring(0, i);
            textField.text = currentText;
            yield return new WaitForSeconds(0.05f);
            source2.PlayOneShot(textClip);
        }
    }

    IEnumerator ShowText3()
    {
        yield return new WaitForSeconds(1f);
        anim.speed = 1;
        for (int i = 0; i < fullText3.Length; i++)
        {
            currentText = fullText3.Substring(0, i);
            textField.text = currentText;
            yield return new WaitForSeconds(0.05f);
            source2.PlayOneShot(textClip);
        }
    }

    IEnumerator ShowText4()
    {
        yield return new WaitForSeconds(1f);
        source.enabled = false;
        // PlayOneShot lets the jingle overlap the typing clicks that source2 keeps playing.
        source2.PlayOneShot(finalJingle);
        anim.SetTrigger("fred");
        anim.speed = 1;
        for (int i = 0; i < fullText4.Length; i++)
        {
            currentText = fullText4.Substring(0, i);
            textField.text = currentText;
            yield return new WaitForSeconds(0.25f);
            source2.PlayOneShot(textClip);
        }
    }

    IEnumerator Exit()
    {
        // Two seconds on the last line, then one second of fade before the menu loads.
        yield return new WaitForSeconds(2f);
        fadeScreen.SetActive(true);
        yield return new WaitForSeconds(1f);
        SceneManager.LoadSceneAsync("Entry");
    }
}
