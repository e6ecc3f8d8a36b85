/*
 * Runs the final boss from its entrance to its death. EnterScene makes three hops to the left and
 * then raises startDialogue2. Once Dialogue6.startFight2 is true, Update sets the player's hearts
 * to five, turns on the music and the idle collider, and starts Cycle. Cycle clears cycled at its
 * end, so the next frame starts it again. Hits only count during the fight and while the boss is
 * not blinking. When life reaches zero, every coroutine stops, the attack objects are switched
 * off, and Death raises startDialogue3.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FinalBoss : MonoBehaviour
{
    private bool grounded;
    private Animator anim;
    private Animator camAnim;
    private Rigidbody2D rb;
    private SpriteRenderer rend;
    /// <summary>
    /// These statics are read elsewhere as dialogue cues. Start resets them so each load begins
    /// with both false.
    /// </summary>
    public static bool startDialogue2;
    public static bool startDialogue3;
    private bool cycled;

    // Specific objects
    public Rigidbody2D projectile;
    public Rigidbody2D boulder;
    public GameObject flame;
    public GameObject hitEffect;
    public GameObject idleCol;
    public GameObject leanCol;
    public Transform[] boulderPos;

    // Status variables
    private int life;
    private bool damaged;
    private bool isDead;

    public AudioSource themeSource;
    public AudioSource clipSource;
    public AudioClip shakeClip;
    public AudioClip throwClip;
    public AudioClip damagedClip;
    public AudioClip blowClip;

    /// <summary>
    /// Stops the heart count from being reset to five every frame, which would undo any damage the
    /// player takes.
    /// </summary>
    private bool lifeSetted;

    private void Start()
    {
        lifeSetted = false;
        themeSource.enabled = false;
        isDead = false;
        life = 20;
        idleCol.SetActive(false);
        leanCol.SetActive(false);
        damaged = false;
        flame.SetActive(false);
        cycled = false;
        camAnim = Camera.main.GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        rend = GetComponent<SpriteRenderer>();
        StartCoroutine("EnterScene");
        // EnterScene's first wait is 2.5 s, so disabling the camera Animator right after starting
        // it does not clash with its first move.
        camAnim.enabled = false;
        startDialogue2 = false;
        startDialogue3 = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Custom grounded check using raycasts because final boss colliders interfere with platform extension check
        grounded = Physics2D.Raycast(transform.position, Vector2.down, 1.9f, LayerMask.GetMask("Ground"));
        // A raycast of 1.9 units down against the Ground layer sets the grounded animation flag.
        anim.SetBool("grounded", grounded);

        // Stop theme if player dies
        if(Controller2D.isDead)
        {
            themeSource.enabled = false;
        }

        // Activate certain things after the END dialog is read
        if(Dialogue6.startFight2)
        {
            // Set life to five
            if(!lifeSetted)
            {
                PlayerManager.heartCount = 5;
                lifeSetted = true;
            }

            // Enable boss music
            if (!cycled)
            {
                themeSource.enabled = true;
                idleCol.SetActive(true);
                // If the boss is dead, cycled is still set, so the attack loop never restarts
                // after death.
                if(!isDead)
                {
                    StartCoroutine("Cycle");
                }
                cycled = true;
            }
        }

        // Play death sequence
        if(life <= 0 && !isDead)
        {
            themeSource.enabled = false;
            // This also stops a running ShakeCam, so Death takes over the camera Animator.
            StopAllCoroutines();
            rend.enabled = true;
            // Child 1's collider is switched off with the idle and lean colliders, so the dead
            // boss takes no further hits.
            transform.GetChild(1).GetComponent<Collider2D>().enabled = false;
            idleCol.SetActive(false);
            leanCol.SetActive(false);
            flame.SetActive(false);
            StartCoroutine("Death");
            isDead = true;
        }
    }

    // Attack cycle of the boss
    private IEnumerator Cycle()
    {
        yield return new WaitForSeconds(1);
        anim.SetBool("shooting", true);
        clipSource.PlayOneShot(throwClip);
        // Each volley fires three flames from child 0, all falling at -2 and moving left at -3.5,
        // -2.5 and -1.5. Each flame is destroyed after 3 s.
        Rigidbody2D flame1 = Instantiate(projectile, transform.GetChild(0).transform.position, Quaternion.identity);
        flame1.velocity = new Vector2(-3.5f, -2);
        Destroy(flame1.gameObject, 3);
        Rigidbody2D flame2 = Instantiate(projectile, transform.GetChild(0).transform.position, Quaternion.identity);
        flame2.velocity = new Vector2(-2.5f, -2);
        Destroy(flame2.gameObject, 3);
        Rigidbody2D flame3 = Instantiate(projectile, transform.GetChild(0).transform.position, Quaternion.identity);
        flame3.velocity = new Vector2(-1.5f, -2);
        Destroy(flame3.gameObject, 3);
        yield return new WaitForSeconds(0.2f);
        anim.SetBool("shooting", false);
        yield return new WaitForSeconds(2);
        anim.SetBool("shooting", true);
        clipSource.PlayOneShot(throwClip);
        Rigidbody2D flame4 = Instantiate(projectile, transform.GetChild(0).transform.position, Quaternion.identity);
        flame4.velocity = new Vector2(-3.5f, -2);
        Destroy(flame4.gameObject, 3);
        Rigidbody2D flame5 = Instantiate(projectile, transform.GetChild(0).transform.position, Quaternion.identity);
        flame5.velocity = new Vector2(-2.5f, -2);
        Destroy(flame5.gameObject, 3);
        Rigidbody2D flame6 = Instantiate(projectile, transform.GetChild(0).transform.position, Quaternion.identity);
        flame6.velocity = new Vector2(-1.5f, -2);
        Destroy(flame6.gameObject, 3);
        yield return new WaitForSeconds(0.2f);
        anim.SetBool("shooting", false);
        yield return new WaitForSeconds(1.5f);
        // The jump's landing goes through OnCollisionEnter2D, which plays the shake clip and
        // shakes the camera.
        rb.AddForce(Vector2.up * 250);

        yield return new WaitForSeconds(1.5f);
        // Integer Random.Range excludes its upper bound. The first boulder drops at boulderPos[0]
        // or [1], and the second always at boulderPos[3], so the array needs at least four
        // entries.
        Instantiate(boulder, boulderPos[Random.Range(0, 2)].position, Quaternion.identity);
        Instantiate(boulder, boulderPos[Random.Range(3, 4)].position, Quaternion.identity);

        yield return new WaitForSeconds(3f);
        anim.SetBool("leaning", true);
        // leanCol stays on for the whole leaning phase, with two flame bursts of 1.5 s each, 1.5 s
        // apart.
        leanCol.SetActive(true);

        yield return new WaitForSeconds(1.5f);
        flame.SetActive(true);
        clipSource.PlayOneShot(blowClip);
        anim.SetBool("shooting", true);
        yield return new WaitForSeconds(1.5f);
        flame.SetActive(false);
        anim.SetBool("shooting", false);

        yield return new WaitForSeconds(1.5f);
        flame.SetActive(true);
        clipSource.PlayOneShot(blowClip);
        anim.SetBool("shooting", true);
        yield return new WaitForSeconds(1.5f);
        flame.SetActive(false);
        anim.SetBool("shooting", false);

        yield return new WaitForSeconds(1);
        anim.SetBool("leaning", false);
        leanCol.SetActive(false);
        // One full cycle lasts about 16.4 s: 1 + 0.2 + 2 + 0.2 + 1.5 + 1.5 + 3 + 1.5 + 1.5 + 1.5 +
        // 1.5 + 1.
        cycled = false;
    }

    // Start the fight after awake animation by giving force to rigidbody
    private IEnumerator EnterScene()
    {
        yield return new WaitForSeconds(2.5f);
        // The same left and up force is applied three times, 2.5 s apart, before the dialogue cue.
        rb.AddForce(new Vector2(-150, 300));
        yield return new WaitForSeconds(2.5f);
        rb.AddForce(new Vector2(-150, 300));
        yield return new WaitForSeconds(2.5f);
        rb.AddForce(new Vector2(-150, 300));
        yield return new WaitForSeconds(2.5f);
        startDialogue2 = true;
    }

    // Create shaking after entering
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Every landing on Ground shakes the camera, including the entrance hops and the jump in
        // Cycle.
        if(collision.gameObject.tag == "Ground")
        {
            clipSource.PlayOneShot(shakeClip);
            StartCoroutine("ShakeCam");
        }
    }

    // Shake cam
    private IEnumerator ShakeCam()
    {
        camAnim.enabled = true;
        yield return new WaitForSeconds(1);
        camAnim.enabled = false;
    }

    // Damage system
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Hits before the fight starts, or during the blinking window, are ignored. The flag is
        // set here and cleared only at the end of DoBlinks.
        if(collision.gameObject.tag == "Projectile" && Dialogue6.startFight2 && !damaged)
        {
            clipSource.PlayOneShot(damagedClip);
            life -= 1;
            StartCoroutine("Damage");

            // Create hit particles
            Vector3 posDiff = collision.transform.position - transform.position;
            Vector3 hitPos = transform.position + posDiff;
            GameObject hitObject = Instantiate(hitEffect, hitPos, Quaternion.identity);

            Destroy(hitObject, 0.3f);
            damaged = true;
        }

        if(collision.gameObject.tag == "Hit" && Dialogue6.startFight2 && !damaged)
        {
            clipSource.PlayOneShot(damagedClip);
            life -= 2;
            StartCoroutine("Damage");

            // Create hit particles
            GameObject hitObject = Instantiate(hitEffect, transform.GetChild(4).transform.position, Quaternion.identity);
            Destroy(hitObject, 0.3f);
            damaged = true;
        }
    }

    // Play damage animation
    private IEnumerator Damage()
    {
        anim.SetBool("damaged", true);
        yield return new WaitForSeconds(0.2f);
        anim.SetBool("damaged", false);
        StartCoroutine(DoBlinks(0.5f, 0.03f));
    }

    // Blinking of sprite
    private IEnumerator DoBlinks(float duration, float blinkTime)
    {
        // With 0.5 and 0.03, the loop runs 17 times, about 0.51 s. The last toggle leaves the
        // sprite off, so it is turned back on below.
        while (duration > 0f)
        {
            duration -= blinkTime;

            rend.enabled = !rend.enabled;
            yield return new WaitForSeconds(blinkTime);
        }
        rend.enabled = true;
        // Clearing damaged here ends the invulnerability, which lasts 0.2 s of animation plus the
        // blinks.
        damaged = false;
    }

    // Death sequence
    private IEnumerator Death()
    {
        anim.SetTrigger("death");

        camAnim.enabled = true;
        yield return new WaitForSeconds(1);
        camAnim.enabled = false;

        yield return new WaitForSeconds(1.5f);
        // Raised 2.5 s after the death trigger, once the one-second camera shake has ended.
        startDialogue3 = true;
    }
}
