/*
 * Plays the boss-fight dialogue using typewriter coroutines and an Update loop that polls for
 * finished lines. Each ShowText coroutine opens the box, sets a portrait trigger and reveals its
 * string one character every 0.05 s with a click sound. When a line finishes, Update sees the
 * exact finished text, freezes the portrait, starts the next step and empties currentText so the
 * step fires once. The chain runs ShowText1 into StartFight1, BabyDragon.isDead into ShowText2 and
 * a close, FinalBoss.startDialogue2 through ShowText3, 4 and 5 into a close plus StartFight2, and
 * FinalBoss.startDialogue3 into ShowText6 and a close.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Dialogue6 : MonoBehaviour
{
    public GameObject dialogueBox;
    public GameObject icon;
    Animator anim;
    public Text textField;
    /// <summary>
    /// Static, so they outlive this component; Start clears them and the StartFight coroutines set
    /// them one second after their lines finish.
    /// </summary>
    public static bool startFight1, startFight2;
    /// <summary>
    /// Latch that makes dialogue 2 start only once while BabyDragon.isDead stays true.
    /// </summary>
    bool openDialogue2 = false;
    public AudioSource source;
    public AudioClip textClip;
    /// <summary>
    /// The trailing space is needed because the typing loop never shows the last character, so the
    /// final text is this string minus the space, which is what Update matches.
    /// </summary>
    string fullText1 = "I'll teach you to mess with me! ";
    string fullText2 = "OOOW! That does it! Help! MOMMA! ";
    string fullText3 = "What are YOU doing in MY mountain? GET OUT! NOW! ";
    string fullText4 = "I'm not leaving until you stop the lava! ";
    string fullText5 = "NEVER! ";
    string fullText6 = "Beaten by a puny human!? Alright, alright already! I'll stop the lava! ";
    string currentText = string.Empty;

    void Start()
    {
        openDialogue2 = false;
        startFight1 = false;
        startFight2 = false;
        anim = icon.GetComponent<Animator>();
        StartCoroutine("ShowText1");
    }
    void Update()
    {
        // Each compared string must equal a full text without its trailing space; editing only one
        // side stops the chain at that line.
        if (currentText == "I'll teach you to mess with me!")
        {
            // Freezes the portrait animation between lines; the next ShowText coroutine sets the
            // speed back to 1.
            anim.speed = 0;
            StartCoroutine("StartFight1");
            currentText = string.Empty;
        }
        else if (currentText == "OOOW! That does it! Help! MOMMA!")
        {
            anim.speed = 0;
            StartCoroutine("CloseBox");
            currentText = string.Empty;
        }
        else if (currentText == "What are YOU doing in MY mountain? GET OUT! NOW!")
        {
            anim.speed = 0;
            StartCoroutine("ShowText4");
            currentText = string.Empty;
        }
        else if (currentText == "I'm not leaving until you stop the lava!")
        {
            anim.speed = 0;
            StartCoroutine("ShowText5");
            currentText = string.Empty;
        }
        else if (currentText == "NEVER!")
        {
            anim.speed = 0;
            StartCoroutine("CloseBox");
            StartCoroutine("StartFight2");
            currentText = string.Empty;
        }
        else if (currentText == "Beaten by a puny human!? Alright, alright already! I'll stop the lava!")
        {
            anim.speed = 0;
            StartCoroutine("CloseBox");
            currentText = string.Empty;
        }

        if (BabyDragon.isDead && !openDialogue2)
        {
            StartCoroutine("ShowText2");
            openDialogue2 = true;
        }
        // Clearing the FinalBoss flag consumes it so the coroutine starts once; because of the
        // else, startDialogue3 is handled a frame later if both flags are set.
        if (FinalBoss.startDialogue2)
        {
            StartCoroutine("ShowText3");
            FinalBoss.startDialogue2 = false;
        }
        else if (FinalBoss.startDialogue3)
        {
            StartCoroutine("ShowText6");
            FinalBoss.startDialogue3 = false;
        }
    }

    IEnumerator ShowText1()
    {
        dialogueBox.SetActive(true);
        anim.SetTrigger("dragon");
        // Example: "NEVER! " has length 7, so i runs from 0 to 6 and the last Substring(0, 6) is
        // "NEVER!", the string Update waits for.
        for (int i = 0; i < fullText1.Length; i++)
        {
            currentText = fullText1.Substring(0, i);
            textField.text = currentText;
            yield return new WaitForSeconds(0.05f);
            // The click plays after each wait, once per step, including the first step, which
            // shows an empty string.
            source.PlayOneShot(textClip);
        }
    }

    IEnumerator StartFight1()
    {
        yield return new WaitForSeconds(1f);
        dialogueBox.SetActive(false);
        startFight1 = true;
    }

    IEnumerator StartFight2()
    {
        yield return new WaitForSeconds(1f);
        startFight2 = true;
    }


    IEnumerator ShowText2()
    {
        // Waits two seconds after the death before the box reopens.
        yield return new WaitForSeconds(2f);
        anim.speed = 1;
        dialogueBox.SetActive(true);
        anim.SetTrigger("dragon");
        for (int i = 0; i < fullText2.Length; i++)
        {
            currentText = fullText2.Substring(0, i);
            textField.text = currentText;
            yield return new WaitForSeconds(0.05f);
            source.PlayOneShot(textClip);
        }
    }

    IEnumerator ShowText3()
    {
        yield return new WaitForSeconds(1f);
        anim.speed = 1;
        dialogueBox.SetActive(true);
        anim.SetTrigger("final");
        for (int i = 0; i < fullText3.Length; i++)
        {
            currentText = fullText3.Substring(0, i);
            textField.text = currentText;
            yield return new WaitForSeconds(0.05f);
            source.PlayOneShot(textClip);
        }
    }

    IEnumerator ShowText4()
    {
        yield return new WaitForSeconds(1f);
        anim.speed = 1;
        dialogueBox.SetActive(true);
        anim.SetTrigger("fred");
        for (int i = 0; i < fullText4.Length; i++)
        {
            currentText = fullText4.Substring(0, i);
            textField.text = currentText;
            yield return new WaitForSeconds(0.05f);
            source.PlayOneShot(textClip);
        }
    }

    IEnumerator ShowText5()
    {
        yield return new WaitForSeconds(1f);
        anim.speed = 1;
        dialogueBox.SetActive(true);
        anim.SetTrigger("final");
        for (int i = 0; i < fullText5.Length; i++)
        {
            currentText = fullText5.Substring(0, i);
            textField.text = currentText;
            yield return new WaitForSeconds(0.05f);
            source.PlayOneShot(textClip);
        }
    }

    IEnumerator ShowText6()
    {
        yield return new WaitForSeconds(1f);
        anim.speed = 1;
        dialogueBox.SetActive(true);
        anim.SetTrigger("final");
        for (int i = 0; i < fullText6.Length; i++)
        {
            currentText = fullText6.Substring(0, i);
            textField.text = currentText;
            yield return new WaitForSeconds(0.05f);
            source.PlayOneShot(textClip);
        }
    }

    /// <summary>
    /// Hides the box after a one-second pause; the next line reopens it.
    /// </summary>
    IEnumerator CloseBox()
    {
        yield return new WaitForSeconds(1f);
        dialogueBox.SetActive(false);
    }
}
