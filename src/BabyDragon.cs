/*
 * Runs a boss enemy with a repeating attack pattern. Each frame Update pins two edge objects to
 * the camera's corners, works out whether the boss is grounded and which way it faces, and starts
 * the Cycle coroutine whenever Dialogue6.startFight1 is set and no earlier cycle is still running.
 * Trigger hits lower life and start Damage, which chains into DoBlinks. The `damaged` flag shared
 * by these methods ignores further hits until the blinking ends. When life reaches zero, Die runs
 * once, sets the static isDead and, after a timed sequence, activates the finalBoss object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BabyDragon : MonoBehaviour
{
    public GameObject leftCol;
    public GameObject rightCol;
    public GameObject hitEffect;
    public GameObject exit1;
    public GameObject exit2;
    private bool grounded;
    private Animator anim;
    private Rigidbody2D rb;
    private SpriteRenderer rend;
    /// <summary>
    /// True while a Cycle run is in progress. Update starts a new run only when this is false, and
    /// Cycle clears it on its last step, so attack patterns never overlap.
    /// </summary>
    private bool cycled;
    public Rigidbody2D projectile;
    /// <summary>
    /// Window in which hits are ignored. It is set on a hit and cleared only when DoBlinks
    /// finishes, about 0.5 seconds after the 0.2-second Damage animation.
    /// </summary>
    private bool damaged;
    /// <summary>
    /// Starts at 25. A "Projectile" hit costs 1 and a "Hit" hit costs 2, so the boss falls after 25
    /// projectile hits or 13 "Hit" hits.
    /// </summary>
    private int life;
    public static bool isDead;
    public GameObject finalBoss;
    public AudioSource themeSource;
    public AudioSource clipSource;
    public AudioClip damagedClip;
    public AudioClip shootClip;
    public AudioClip deathClip;
    // Start is called before the first frame update
    void Start()
    {
        exit1.SetActive(false);
        exit2.SetActive(false);
        finalBoss.SetActive(false);
        isDead = false;
        life = 25;
        cycled = false;
        rend = GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        themeSource.enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Any object named SoundManager is destroyed on every frame it exists, so only this
        // object's theme source keeps playing.
        if (GameObject.Find("SoundManager"))
            Destroy(GameObject.Find("SoundManager"));
        if (Controller2D.isDead)
            themeSource.enabled = false;
        // leftCol goes to the screen's bottom-left corner and rightCol to the viewport's top-right
        // corner, so the pair follows the camera.
        Vector3 leftCorner = Camera.main.ScreenToWorldPoint(Vector3.zero);
        Vector3 rightCorner = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, Camera.main.nearClipPlane));
        leftCol.transform.position = leftCorner;
        rightCol.transform.position = rightCorner;

        // physics releted logic
        grounded = Physics2D.Raycast(transform.position, Vector2.down, 1f, LayerMask.GetMask("Ground"));

        if (FinalBoss.startDialogue3)
        {
            leftCol.SetActive(false);
            rightCol.SetActive(false);
            exit1.SetActive(true);
            exit2.SetActive(true);
        }
        // set animation paramether
        anim.SetBool("grounded", grounded);

        // rotate in X axis 
        if (grounded)
        {
            // Facing follows the side of x = 0 the boss stands on, and it changes only while
            // grounded, so a jump keeps its facing until landing.
            if (transform.position.x > 0)
                transform.localScale = new Vector3(1f, 1f, 1f);
            else
                transform.localScale = new Vector3(-1f, 1f, 1f);
        }

        // Once the fight flag is set, a fresh Cycle starts on the frame after the previous one
        // clears `cycled`. After death, `cycled` stays true and any running Cycle is stopped.
        if (Dialogue6.startFight1)
        {
            if (!isDead)
            {
                if (!cycled)
                {
                    StartCoroutine("Cycle");
                    cycled = true;
                }
            }
            else if(isDead)
            {
                cycled = true;
                StopCoroutine("Cycle");
            }
        }
        
        // The isDead guard makes Die start once. Disabling the collider and setting the death
        // trigger repeat on every frame while life is 0 or below.
        if (life <= 0)
        {
            if(!isDead)
            {
                StartCoroutine("Die");
                isDead = true;
            }
            GetComponent<Collider2D>().enabled = false;
            anim.SetTrigger("death");
        }
    }

    /// <summary>
    /// One pattern takes about 5.8 seconds: three ground flames 0.9 seconds apart, a 1-second
    /// pause, a jump, two falling flames, then a 1-second rest before `cycled` is cleared.
    /// </summary>
    IEnumerator Cycle()
    {
        yield return new WaitForSeconds(1f);
        // Every flame spawns at the first child's position.
        clipSource.PlayOneShot(shootClip);
        // instantiate flame
        Rigidbody2D flame1 = Instantiate(projectile, transform.GetChild(0).transform.position, Quaternion.identity);
        Destroy(flame1.gameObject, 3f);

        // Ground flames move at 3.5 units per second toward x = 0. For example, a boss at x = 4
        // gives velocity (-3.5, 0), and each flame is destroyed after 3 seconds.
        anim.SetBool("shooting", true);

        // move flame
        if (transform.position.x > 0)
            flame1.velocity = Vector2.left * 3.5f;
        else
            flame1.velocity = Vector2.right * 3.5f;

        yield return new WaitForSeconds(0.2f);
        anim.SetBool("shooting", false);

        yield return new WaitForSeconds(0.7f);
        clipSource.PlayOneShot(shootClip);
        // instantiate flame
        Rigidbody2D flame2 = Instantiate(projectile, transform.GetChild(0).transform.position, Quaternion.identity);
        Destroy(flame2.gameObject, 3f);

        anim.SetBool("shooting", true);

        // move flame
        if (transform.position.x > 0)
            flame2.velocity = Vector2.left * 3.5f;
        else
            flame2.velocity = Vector2.right * 3.5f;

        yield return new WaitForSeconds(0.2f);
        anim.SetBool("shooting", false);

        yield return new WaitForSeconds(0.7f);
        clipSource.PlayOneShot(shootClip);
        // instantiate flame
        Rigidbody2D flame3 = Instantiate(projectile, transform.GetChild(0).transform.position, Quaternion.identity);
        Destroy(flame3.gameObject, 3f);

        anim.SetBool("shooting", true);

        // move flame
        if (transform.position.x > 0)
            flame3.velocity = Vector2.left * 3.5f;
        else
            flame3.velocity = Vector2.right * 3.5f;

        yield return new WaitForSeconds(0.2f);
        anim.SetBool("shooting", false);

        // jump back
        yield return new WaitForSeconds(1f);
        // The jump force pushes toward the opposite side of x = 0. At x = 4 it is (-375, 500),
        // which puts the boss across the centre for the next cycle.
        if (transform.position.x > 0)
            rb.AddForce(new Vector2(-375f, 500f));
        else
            rb.AddForce(new Vector2(375f, 500f));

        yield return new WaitForSeconds(0.2f);
        // instantiate flame
        clipSource.PlayOneShot(shootClip);
        anim.SetBool("shooting", true);
        Rigidbody2D airFlame1 = Instantiate(projectile, transform.GetChild(0).transform.position, Quaternion.identity);
        // Air flames get no velocity. With gravity scale 1 they drop from wherever the boss is
        // mid-jump.
        airFlame1.gravityScale = 1f;
        Destroy(airFlame1.gameObject, 3f);

        yield return new WaitForSeconds(0.2f);
        anim.SetBool("shooting", false);

        yield return new WaitForSeconds(0.2f);
        clipSource.PlayOneShot(shootClip);
        anim.SetBool("shooting", true);
        Rigidbody2D airFlame2 = Instantiate(projectile, transform.GetChild(0).transform.position, Quaternion.identity);
        airFlame2.gravityScale = 1f;
        Destroy(airFlame2.gameObject, 3f);

        yield return new WaitForSeconds(0.2f);
        anim.SetBool("shooting", false);

        // cycle again
        yield return new WaitForSeconds(1f);
        // Clearing this lets Update start the next cycle on the following frame.
        cycled = false;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Both branches check !damaged, and each sets it to true, so a single collision costs life
        // only once.
        if(collision.gameObject.tag == "Projectile" && !damaged)
        {
            clipSource.PlayOneShot(damagedClip);
            life--;
            StartCoroutine("Damage");
            // The spawn point works out to transform.position + (other - transform.position),
            // which is the colliding object's position. The effect therefore appears where the
            // projectile touched.
            var direction = collision.transform.position - transform.position;
            Vector3 spawnPosition = transform.position + direction;
            GameObject hitObj = Instantiate(hitEffect, spawnPosition, Quaternion.identity);
            Destroy(hitObj, 0.3f);
            damaged = true;
        }
        // Melee hits place the effect at the first child's position instead and cost 2 life.
        if (collision.gameObject.tag == "Hit" && !damaged)
        {
            clipSource.PlayOneShot(damagedClip);
            life -= 2;
            StartCoroutine("Damage");
            GameObject hitObj = Instantiate(hitEffect, transform.GetChild(0).transform.position, Quaternion.identity);
            Destroy(hitObj, 0.3f);
            damaged = true;
        }
    }

    /// <summary>
    /// Shows the damaged animation for 0.2 seconds, then hands off to DoBlinks, which clears
    /// `damaged`.
    /// </summary>
    IEnumerator Damage()
    {
        anim.SetBool("damaged", true);
        yield return new WaitForSeconds(0.2f);
        anim.SetBool("damaged", false);
        StartCoroutine(DoBlinks(0.5f, 0.03f));
    }

    /// <summary>
    /// Toggles the renderer once per blinkTime until duration is used up. With 0.5 and 0.03 that is
    /// 17 toggles, about 0.51 seconds. It ends with the sprite visible and hits accepted again.
    /// </summary>
    IEnumerator DoBlinks(float duration, float blinkTime)
    {
        while (duration > 0f)
        {
            duration -= blinkTime;
            rend.enabled = !rend.enabled;
            yield return new WaitForSeconds(blinkTime);
        }
        rend.enabled = true;
        damaged = false;
    }
    IEnumerator Die()
    {
        // The death sequence takes 9.5 seconds: a 5-second wait, an upward pop with the death
        // sound and the theme muted, the second child's collider off after 0.5 seconds, finalBoss
        // activated after 1 more second, and the body frozen in place 3 seconds later.
        yield return new WaitForSeconds(5f);
        rb.AddForce(Vector2.up * 250f);
        clipSource.PlayOneShot(deathClip);
        themeSource.enabled = false;
        yield return new WaitForSeconds(0.5f);
        transform.GetChild(1).GetComponent<Collider2D>().enabled = false;
        yield return new WaitForSeconds(1f);
        finalBoss.SetActive(true);
        yield return new WaitForSeconds(3f);
        rb.constraints = RigidbodyConstraints2D.FreezeAll;
    }
}
