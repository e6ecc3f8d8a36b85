/*
 * Runs a boss that patrols between two walls until struck, then recoils, charges into a wall and
 * shakes the camera before patrolling again. Update drives everything through flags. A hit sets
 * runRight or runLeft, and the Rage coroutines or a wall end that recoil by raising rushLeftWall
 * or rushRightWall. Reaching the wall starts EnableMove, which sets canMove so Movement resumes.
 * Throughout the class a localScale.x of 1 pairs with heading left and -1 with heading right.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss1 : MonoBehaviour
{
    private bool wallFoundLeft;
    private bool wallFoundRight;
    private bool moveLeft;
    private bool runRight;
    private bool runLeft;
    private bool rushLeftWall;
    private bool rushRightWall;
    private bool canBeDamaged;
    public bool canMove;
    private float rageSpeed;
    private Animator anim;
    private IEnumerator rageRight;
    private IEnumerator rageLeft;
    public GameObject mask;
    public GameObject hitEffect;
    public GameObject bossWall;
    public Sprite[] playerSprite;
    public Sprite[] maskSprite;
    private SpriteRenderer sRenderer;
    private bool damaged;
    private float duration;
    private int life;
    private bool isDead;
    public GameObject gem;
    public AudioSource source;
    public AudioSource clipSource;
    public AudioClip shakeClip;
    public AudioClip deathClip;
    public AudioClip damagedClip;

    private void Start()
    {
        gem.SetActive(false);
        bossWall.SetActive(false);
        isDead = false;
        // Fifteen points: a Hit costs 2 and a Projectile 1. For example, seven Hits leave 1 and an
        // eighth brings life to -1, which starts the death sequence in Update.
        life = 15;
        damaged = false;
        canBeDamaged = true;
        rushRightWall = false;
        rushLeftWall = false;
        rageRight = null;
        rageLeft = null;
        // The camera's Animator plays the shake and stays off except during EnableMove.
        Camera.main.GetComponent<Animator>().enabled = false;
        sRenderer = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
        runLeft = false;
        runRight = false;
        canMove = false;
        moveLeft = true;
        mask.GetComponent<SpriteRenderer>().enabled = false;
        source.enabled = false;
    }

    private void Update()
    {
        if (Controller2D.isDead)
        {
            source.enabled = false;
        }
        // LockCamera.startFight is cleared right after use, so this block runs once: it removes
        // SoundManager, enables the boss theme, unlocks movement and raises the arena wall.
        if (LockCamera.startFight)
        {
            if (GameObject.Find("SoundManager") != null)
            {
                Destroy(GameObject.Find("SoundManager"));
            }
            source.enabled = true;
            canMove = true;
            bossWall.SetActive(true);
            LockCamera.startFight = false;
        }

        // The boss can only be hurt while patrolling, so it is immune during the recoil, the rush
        // and the shake.
        canBeDamaged = canMove;

        // While moving, duration is zeroed so a running DoBlinks loop exits with the mask hidden.
        // A fresh hit (damaged with canMove false) starts one blink run and clears damaged, so the
        // run starts once per hit.
        if (canMove)
        {
            anim.SetBool("running", true);
            duration = 0f;
            StopCoroutine(DoBlinks(0.05f));
            mask.GetComponent<SpriteRenderer>().enabled = false;
        } else if (!canMove && damaged)
        {
            duration = 3;
            StartCoroutine(DoBlinks(0.05f));
            damaged = false;
        }
        // Movement refreshes wallFoundLeft and wallFoundRight, so the recoil and rush checks below
        // use this frame's rays.
        Movement();
        MaskSettings();

        // On the first frame of the recoil RageRight starts, setting rageSpeed and later ending
        // the recoil. If the right wall is reached first, that coroutine is stopped and RushLeft
        // schedules the charge instead.
        if (runRight)
        {
            transform.Translate(Vector3.right * rageSpeed * Time.deltaTime);
            if (!wallFoundRight)
            {
                if(rageRight == null)
                {
                    transform.localScale = new Vector3(-1f, 1f, 1f);
                    rageRight = RageRight();
                    StartCoroutine(rageRight);
                }  
            }
            else
            {
                transform.localScale = new Vector3(1f, 1f, 1f);
                StartCoroutine("RushLeft");
                StopCoroutine(rageRight);
                rageRight = null;
                runRight = false;
            }
        } else if (runLeft)
        {
            // RageLeft sets rageSpeed to -6, so translating along Vector3.right moves the boss
            // left.
            transform.Translate(Vector3.right * rageSpeed * Time.deltaTime);
            if (!wallFoundLeft)
            {
                if (rageLeft == null)
                {
                    transform.localScale = new Vector3(1f, 1f, 1f);
                    rageLeft = RageLeft();
                    StartCoroutine(rageLeft);
                }
            }
            else
            {
                transform.localScale = new Vector3(-1f, 1f, 1f);
                StartCoroutine("RushRight");
                StopCoroutine(rageLeft);
                rageLeft = null;
                runLeft = false;
            }
        }

        // The boss charges at 6 units per second with its animation tripled until the wall ray
        // hits. It then faces away, starts EnableMove and sets moveLeft so patrol heads away from
        // that wall; a left-wall rush resumes heading right.
        if (rushLeftWall)
        {
            anim.speed = 3f;
            anim.SetBool("damaged", false);
            anim.SetBool("running", true);
            if (!wallFoundLeft)
            {
                transform.localScale = new Vector3(1f, 1f, 1f);
                transform.Translate(Vector3.left * 6f * Time.deltaTime);
            } else
            {
                anim.speed = 1f;
                anim.SetBool("running", false);
                transform.localScale = new Vector3(-1f, 1f, 1f);
                StartCoroutine("EnableMove");
                rushLeftWall = false;
                moveLeft = false;
            }
        }
        else if (rushRightWall)
        {
            anim.speed = 3f;
            anim.SetBool("damaged", false);
            anim.SetBool("running", true);
            if (!wallFoundRight)
            {
                transform.localScale = new Vector3(-1f, 1f, 1f);
                transform.Translate(Vector3.right * 6f * Time.deltaTime);
            }
            else
            {
                anim.speed = 1f;
                anim.SetBool("running", false);
                transform.localScale = new Vector3(1f, 1f, 1f);
                StartCoroutine("EnableMove");
                rushRightWall = false;
                moveLeft = true;
            } 
        }

        // isDead stops this from repeating. Flipped, without its collider and made dynamic, the
        // boss is pushed up by a force of 250 and then falls under gravity, and the gem appears a
        // second later.
        if (life <= 0 && !isDead)
        {
            source.enabled = false;
            clipSource.PlayOneShot(deathClip);
            StopAllCoroutines();
            mask.GetComponent<SpriteRenderer>().enabled = false;
            transform.localScale = new Vector3(transform.localScale.x, -1f, 1f);
            GetComponent<BoxCollider2D>().enabled = false;
            GetComponent<Rigidbody2D>().isKinematic = false;
            GetComponent<Rigidbody2D>().AddForce(Vector2.up * 250f);
            rushRightWall = false;
            rushLeftWall = false;
            runLeft = false;
            runRight = false;
            canMove = false;
            StartCoroutine("EnableGem");
            isDead = true;
        }
    }

    private void Movement()
    {
        // The rays differ in length, 0.45 left and 0.55 right, and only register colliders on the
        // Ground layer.
        wallFoundLeft = Physics2D.Raycast(transform.position, Vector2.left, 0.45f, LayerMask.GetMask("Ground"));
        wallFoundRight = Physics2D.Raycast(transform.position, Vector2.right, 0.55f, LayerMask.GetMask("Ground"));

        // The boss patrols at 2 units per second and turns only when the ray on its facing side
        // hits. The exact comparisons with 1 and -1 rely on every scale set in this class using
        // those values.
        if (canMove)
        {
            if (moveLeft)
            {
                transform.Translate(Vector2.left * 2f * Time.deltaTime);
            }
            else if (!moveLeft)
            {
                transform.Translate(Vector2.right * 2f * Time.deltaTime);
            }

            if (transform.localScale.x == 1f)
            {
                if (wallFoundLeft)
                {
                    transform.localScale = new Vector3(-1f, 1f, 1f);
                    moveLeft = false;
                }
            }
            else if (transform.localScale.x == -1f)
            {
                if (wallFoundRight)
                {
                    transform.localScale = new Vector3(1f, 1f, 1f);
                    moveLeft = true;
                }
            }
        }
    }

    private void MaskSettings()
    {
        // The mask is matched to the body's sprite by index, so maskSprite must follow
        // playerSprite's order and be at least as long. With no match, the mask keeps its previous
        // sprite.
        for (int i = 0; i < playerSprite.Length; i++)
        {
            if (sRenderer.sprite == playerSprite[i])
            {
                mask.GetComponent<SpriteRenderer>().sprite = maskSprite[i];
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag == "Hit")
        {
            if(life > 0 && canBeDamaged)
            {
                clipSource.PlayOneShot(damagedClip);
                GameObject effect = Instantiate(hitEffect, transform.position, Quaternion.identity);
                Destroy(effect, 0.3f);

                life -= 2;
                damaged = true;
                canMove = false;
                anim.SetBool("running", false);
                anim.SetBool("damaged", true);
                // A hit from the left (smaller x) sends the boss right, and one from the right or
                // at equal x sends it left.
                if (other.gameObject.transform.position.x < transform.position.x)
                {
                    runRight = true;
                }
                else
                {
                    runLeft = true;
                }
            }
        }

        if (other.gameObject.tag == "Projectile")
        {
            if (life > 0 && canBeDamaged)
            {
                clipSource.PlayOneShot(damagedClip);
                GameObject effect = Instantiate(hitEffect, transform.position, Quaternion.identity);
                Destroy(effect, 0.3f);

                life -= 1;
                damaged = true;
                canMove = false;
                anim.SetBool("running", false);
                anim.SetBool("damaged", true);
                if (other.gameObject.transform.position.x < transform.position.x)
                {
                    runRight = true;
                }
                else
                {
                    runLeft = true;
                }
            }
        }
    }

    private IEnumerator RageRight()
    {
        // The recoil is 0.3 s at 6 units per second, about 1.8 units. The boss then faces left and
        // pauses 0.5 s before charging the left wall.
        rageSpeed = 6f;
        yield return new WaitForSeconds(0.3f);
        rageSpeed = 0f;
        transform.localScale = new Vector3(1f, 1f, 1f);
        runRight = false;
        rageRight = null;
        yield return new WaitForSeconds(0.5f);
        rushLeftWall = true;
    }

    private IEnumerator RageLeft()
    {
        rageSpeed = -6f;
        yield return new WaitForSeconds(0.3f);
        rageSpeed = 0f;
        transform.localScale = new Vector3(-1f, 1f, 1f);
        runLeft = false;
        rageLeft = null;
        yield return new WaitForSeconds(0.5f);
        rushRightWall = true;
    }

    private IEnumerator RushLeft()
    {
        // Used when the recoil met a wall early, so only the 0.5 s pause before the charge
        // remains.
        yield return new WaitForSeconds(0.5f);
        rushLeftWall = true;
    }

    private IEnumerator RushRight()
    {
        yield return new WaitForSeconds(0.5f);
        rushRightWall = true;
    }

    private IEnumerator EnableMove()
    {
        // Apart from the fight start, this is the only place canMove turns back on, and it waits
        // out the one-second shake first.
        clipSource.PlayOneShot(shakeClip);
        Camera.main.GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(1f);
        Camera.main.GetComponent<Animator>().enabled = false;
        canMove = true;
    }

    private IEnumerator DoBlinks(float blinkTime)
    {
        // Each pass toggles the mask and waits blinkTime but subtracts one frame's deltaTime,
        // about 0.017 at 60 fps. The loop therefore ends when Update zeroes duration on resumed
        // movement.
        while (duration > 0f)
        {
            duration -= Time.deltaTime;
            mask.GetComponent<SpriteRenderer>().enabled = !mask.GetComponent<SpriteRenderer>().enabled;
            yield return new WaitForSeconds(blinkTime);
        }
        mask.GetComponent<SpriteRenderer>().enabled = false;
    }

    private IEnumerator EnableGem()
    {
        // The one-second delay lets the gem appear after the death hop has begun.
        yield return new WaitForSeconds(1f);
        gem.SetActive(true);
    }
}
