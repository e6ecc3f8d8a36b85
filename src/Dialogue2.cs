/*
 * Plays a scripted scene: Fred walks to a marker, a timed coroutine plays the volcano eruption,
 * and then ten typewritten lines pass between speakers before both characters walk off and the Map
 * scene loads. Update moves the characters and lava masks according to flags that the coroutines
 * set, and it polls currentText for a finished line. Each ShowText coroutine writes growing
 * prefixes of its line into currentText. When a prefix equals a full line without its trailing
 * space, Dialogues starts the next coroutine and clears currentText. Skip stops every coroutine
 * and fades straight to Map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Dialogue2 : MonoBehaviour
{
    public GameObject fred;
    public GameObject barney;
    /// <summary>
    /// Fred walks to this marker at the start, and reaching it exactly is what starts Cutscene.
    /// </summary>
    public GameObject rightPos;
    public GameObject dialogueBox;
    public GameObject screenFade;
    public GameObject volcano;
    public GameObject boulderPos;
    /// <summary>
    /// Once its flag is set, each lava mask slides down at 1.5 units per second, and nothing in
    /// this class stops it.
    /// </summary>
    public GameObject smallLavaMask;
    public GameObject bigLavaMask;
    public GameObject gazoo;
    public GameObject lavaSound;
    public GameObject cutsceneTheme;

    /// <summary>
    /// Cutscene clones this body four times and gives each clone its own launch force.
    /// </summary>
    public Rigidbody2D boulder;

    /// <summary>
    /// This is true while Fred walks toward rightPos. ExitScene clears it so that Barney, now
    /// carrying Fred as a child, walks left instead.
    /// </summary>
    bool moveRight;
    /// <summary>
    /// The arrival check stays true on later frames, so this guard is what keeps Cutscene from
    /// starting more than once.
    /// </summary>
    bool startCutscene;
    /// <summary>
    /// Cutscene sets these two flags partway through, and Update then starts lowering the small and
    /// big lava masks.
    /// </summary>
    bool lowerMask;
    bool lowerBigMask;

    public Text textField;
    public GameObject icon;
    Animator iconAnim;
    Animator anim;

    public AudioSource source;
    public AudioClip clip;

    /// <summary>
    /// Each line ends in a space because the typewriter loop stops one character short. The last
    /// prefix it writes is the line without that space, which is exactly what Dialogues compares
    /// against.
    /// </summary>
    string fullText1 = "Don't panic, honey! Daddy's coming! ";
    string fullText2 = "Hang on, son! ";
    string fullText3 = "Boy! Am I glad to see you! We're in trouble! You've got to help us! ";
    string fullText4 = "My powers can't penetrate the volcano but legend has it that ";
    string fullText5 = "a Fire Dinosaur lives in this mountain. You should talk to him. ";
    string fullText6 = "Maybe he can stop the volcano flow. ";
    string fullText7 = "Are you nuts? Talk to a Fire Dinosaur?! ";
    string fullText8 = "And just how are we going to get up there? ";
    string fullText9 = "Maybe the pterodactyls can help you out! ";
    string fullText10 = "C'mon, dude, let's go! ";

    /// <summary>
    /// The ShowText coroutines and Dialogues use this value to hand off from one line to the next.
    /// </summary>
    public string currentText = string.Empty;

    void Start()
    {
        // Start hides everything that Cutscene reveals later and starts both walk animations. This
        // object's own Animator stays disabled until Cutscene turns on the shake.
        cutsceneTheme.SetActive(false);
        lavaSound.SetActive(false);
        lowerMask = false;
        lowerBigMask = false;
        startCutscene = false;
        moveRight = true;
        iconAnim = icon.GetComponent<Animator>();
        anim = GetComponent<Animator>();
        anim.enabled = false;
        fred.GetComponent<Animator>().SetBool("walk", true);
        barney.GetComponent<Animator>().SetBool("walk", true);
        dialogueBox.SetActive(false);
        screenFade.SetActive(false);
        volcano.SetActive(false);
        gazoo.SetActive(false);
    }

    void Update()
    {
        // This runs every frame before movement, so a finished line starts its successor in the
        // same frame that it completes.
        Dialogues();

        if(moveRight)
        {
            // MoveTowards lands exactly on the target, which lets the equality test below become
            // true. At 2 units per second, a 6-unit walk takes about 3 seconds.
            fred.transform.position = Vector3.MoveTowards(fred.transform.position, rightPos.transform.position, 2.0f * Time.deltaTime);
        }
        else if(!moveRight)
        {
            // By now Fred is a child of Barney, so translating Barney moves both characters to the
            // left.
            barney.transform.Translate(Vector3.left * 2.0f * Time.deltaTime);
        }

        // This stays true on every frame that Fred stands on rightPos, so the walk animations are
        // forced off until ExitScene moves him away.
        if(fred.transform.position == rightPos.transform.position)
        {
            fred.GetComponent<Animator>().SetBool("walk", false);
            barney.GetComponent<Animator>().SetBool("walk", false);
            if(!startCutscene)
            {
                StartCoroutine("Cutscene");
                startCutscene = true;
            }
        }

        if(lowerMask)
        {
            // Translate has no end point here, so the mask keeps sinking for as long as the flag
            // is set.
            smallLavaMask.transform.Translate(Vector3.down * 1.5f * Time.deltaTime);
        }

        if(lowerBigMask)
        {
            bigLavaMask.transform.Translate(Vector3.down * 1.5f * Time.deltaTime);
        }
    }

    /// <summary>
    /// Each branch pauses the icon, starts the coroutine for the next line and clears currentText.
    /// The lines run from 1 to 10 and then ExitScene. For example, "Hang on, son! " has 14
    /// characters, so the loop's last prefix is Substring(0, 13), which gives "Hang on, son!" and
    /// selects the third branch.
    /// </summary>
    void Dialogues()
    {
        if(currentText == "Don't panic, honey! Daddy's coming!")
        {
            // Speed 0 freezes the speaker icon between lines. The next ShowText sets it back to 1
            // after its one-second pause.
            iconAnim.speed = 0;
            StartCoroutine("ShowText2");
            // Clearing currentText stops this branch from firing again next frame. The text field
            // still shows the line because only currentText is reset.
            currentText = string.Empty;
        }
        else if(currentText == "Hang on, son!")
        {
            iconAnim.speed = 0;
            StartCoroutine("ShowText3");
            currentText = string.Empty;
        }
        else if(currentText == "Boy! Am I glad to see you! We're in trouble! You've got to help us!")
        {
            iconAnim.speed = 0;
            StartCoroutine("ShowText4");
            currentText = string.Empty;
        }
        else if(currentText == "My powers can't penetrate the volcano but legend has it that")
        {
            iconAnim.speed = 0;
            StartCoroutine("ShowText5");
            currentText = string.Empty;
        }
        else if(currentText == "a Fire Dinosaur lives in this mountain. You should talk to him.")
        {
            iconAnim.speed = 0;
            StartCoroutine("ShowText6");
            currentText = string.Empty;
        }
        else if(currentText == "Maybe he can stop the volcano flow.")
        {
            iconAnim.speed = 0;
            StartCoroutine("ShowText7");
            currentText = string.Empty;
        }
        else if(currentText == "Are you nuts? Talk to a Fire Dinosaur?!")
        {
            iconAnim.speed = 0;
            StartCoroutine("ShowText8");
            currentText = string.Empty;
        }
        else if(currentText == "And just how are we going to get up there?")
        {
            iconAnim.speed = 0;
            StartCoroutine("ShowText9");
            currentText = string.Empty;
        }
        else if(currentText == "Maybe the pterodactyls can help you out!")
        {
            iconAnim.speed = 0;
            StartCoroutine("ShowText10");
            currentText = string.Empty;
        }
        else if(currentText == "C'mon, dude, let's go!")
        {
            iconAnim.speed = 0;
            StartCoroutine("ExitScene");
            currentText = string.Empty;
        }
    }

    //Cutscene
    IEnumerator Cutscene()
    {
        //Shake
        yield return new WaitForSeconds(0.5f);
        // This enables the object's own Animator, which drives the shake until it is disabled
        // again after the boulders.
        anim.enabled = true;

        //Start lava sound
        lavaSound.SetActive(true);

        //Wait
        yield return new WaitForSeconds(1.5f);

        //Fade and change to volcano background
        screenFade.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        // The big mask is hidden while the volcano view is shown and re-enabled after the second
        // fade.
        bigLavaMask.SetActive(false);
        // The background swap happens while screenFade is active, so the fade covers the change.
        volcano.SetActive(true);
        cutsceneTheme.SetActive(true);
        screenFade.SetActive(false);

        //Boulders fall
        yield return new WaitForSeconds(0.5f);
        // All four boulders spawn at the same point, 0.2 s apart. Their forces send the first two
        // up and left, for example (-200, 350), and the last two up and right, for example (300,
        // 350).
        Rigidbody2D boulder1 =  Instantiate(boulder, boulderPos.transform.position, Quaternion.identity);
        boulder1.AddForce(new Vector2(-200.0f, 350.0f));

        yield return new WaitForSeconds(0.2f);
        Rigidbody2D boulder2 = Instantiate(boulder, boulderPos.transform.position, Quaternion.identity);
        boulder2.AddForce(new Vector2(-150.0f, 450.0f));

        yield return new WaitForSeconds(0.2f);
        Rigidbody2D boulder3 = Instantiate(boulder, boulderPos.transform.position, Quaternion.identity);
        boulder3.AddForce(new Vector2(200.0f, 350.0f));

        yield return new WaitForSeconds(0.2f);
        Rigidbody2D boulder4 =  Instantiate(boulder, boulderPos.transform.position, Quaternion.identity);
        boulder4.AddForce(new Vector2(300.0f, 350.0f));

        yield return new WaitForSeconds(1.0f);
        // The shake stops here, and the small lava mask starts sinking in Update.
        anim.enabled = false;
        lowerMask = true;
        
        //Wait then fade and change background
        yield return new WaitForSeconds(2.0f);
        screenFade.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        volcano.SetActive(false);
        screenFade.SetActive(false);
        bigLavaMask.SetActive(true);

        yield return new WaitForSeconds(1.0f);
        // The big mask starts sinking one second after the scene returns, and the dialogue box
        // opens two seconds later.
        lowerBigMask = true;

        yield return new WaitForSeconds(2.0f);
        dialogueBox.SetActive(true);

        // This starts the dialogue chain, and from here Dialogues drives each following line.
        StartCoroutine("ShowText1");
    }

    /// <summary>
    /// This typewriter writes one more character every 0.05 s and plays the tick clip after each
    /// wait. Unlike the later lines, it starts with no pause. The final prefix is written before
    /// the last wait, so Dialogues can react while this loop still plays one more tick.
    /// </summary>
    IEnumerator ShowText1()
    {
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
        // The one-second pause leaves the previous line on screen before it is overwritten.
        yield return new WaitForSeconds(1.0f);
        // The icon's "barney" trigger is set before the icon is unfrozen, so the new portrait
        // state is in place when it starts moving.
        iconAnim.SetTrigger("barney");
        iconAnim.speed = 1;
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
        // Gazoo appears first. Half a second later both characters turn, and half a second after
        // that the line begins.
        gazoo.SetActive(true);

        yield return new WaitForSeconds(0.5f);
        // Once Barney is detached, his position and scale no longer follow his former parent.
        barney.transform.parent = null;
        // An x scale of -1 mirrors each sprite so that it faces the other way.
        fred.transform.localScale = new Vector3(-1, 1, 1);
        barney.transform.localScale = new Vector3(-1, 1, 1);

        yield return new WaitForSeconds(0.5f);
        iconAnim.SetTrigger("fred");
        iconAnim.speed = 1;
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
        yield return new WaitForSeconds(1.0f);
        iconAnim.SetTrigger("gazoo");
        iconAnim.speed = 1;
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
        yield return new WaitForSeconds(1.0f);
        // No trigger is set here, so the icon keeps the state of the previous line's speaker.
        iconAnim.speed = 1;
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
        yield return new WaitForSeconds(1.0f);
        iconAnim.speed = 1;
        for (int i = 0; i < fullText6.Length; i++)
        {
            currentText = fullText6.Substring(0, i);
            textField.text = currentText;
            yield return new WaitForSeconds(0.05f);
            source.PlayOneShot(clip);
        }
    }

    IEnumerator ShowText7()
    {
        yield return new WaitForSeconds(1.0f);
        iconAnim.SetTrigger("fred");
        iconAnim.speed = 1;
        for (int i = 0; i < fullText7.Length; i++)
        {
            currentText = fullText7.Substring(0, i);
            textField.text = currentText;
            yield return new WaitForSeconds(0.05f);
            source.PlayOneShot(clip);
        }
    }

    IEnumerator ShowText8()
    {
        yield return new WaitForSeconds(1.0f);
        // No trigger is set here either, so the speaker from ShowText7 continues.
        iconAnim.speed = 1;
        for (int i = 0; i < fullText8.Length; i++)
        {
            currentText = fullText8.Substring(0, i);
            textField.text = currentText;
            yield return new WaitForSeconds(0.05f);
            source.PlayOneShot(clip);
        }
    }

    IEnumerator ShowText9()
    {
        yield return new WaitForSeconds(1.0f);
        iconAnim.SetTrigger("gazoo");
        iconAnim.speed = 1;
        for (int i = 0; i < fullText9.Length; i++)
        {
            currentText = fullText9.Substring(0, i);
            textField.text = currentText;
            yield return new WaitForSeconds(0.05f);
            source.PlayOneShot(clip);
        }
    }

    IEnumerator ShowText10()
    {
        yield return new WaitForSeconds(1.0f);
        iconAnim.SetTrigger("barney");
        iconAnim.speed = 1;
        for (int i = 0; i < fullText10.Length; i++)
        {
            currentText = fullText10.Substring(0, i);
            textField.text = currentText;
            yield return new WaitForSeconds(0.05f);
            source.PlayOneShot(clip);
        }
    }

    IEnumerator ExitScene()
    {
        yield return new WaitForSeconds(1.0f);
        // With Fred as Barney's child, Update's leftward Translate on Barney carries both of them.
        // Fred also leaves rightPos, so Update stops forcing the walk animations off.
        fred.transform.parent = barney.transform;
        fred.GetComponent<Animator>().SetBool("walk", true);
        barney.GetComponent<Animator>().SetBool("walk", true);
        moveRight = false;

        yield return new WaitForSeconds(1.0f);
        screenFade.SetActive(true);

        yield return new WaitForSeconds(1.0f);
        // The scene switch starts after one second of walking and one second of fade.
        SceneManager.LoadSceneAsync("Map");
    }

    public void Skip()
    {
        // This stops Cutscene, any typewriter and ExitScene, so no line can trigger the next one
        // and nothing else loads Map.
        StopAllCoroutines();
        StartCoroutine("SkipScene");
    }

    IEnumerator SkipScene()
    {
        // The fade is shown at once, and Map loads after one second.
        screenFade.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        SceneManager.LoadSceneAsync("Map");
    }
}
