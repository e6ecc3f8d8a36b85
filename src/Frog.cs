/*
 * Drives a hopping enemy: after each landing on top of a Ground object it waits two seconds and
 * hops, alternating left and right. The collision callbacks keep the grounded flag and start hops,
 * and Update mirrors grounded, vertical velocity and damaged into the Animator. A Hit trigger
 * damages it: a short freeze, a knockback away from the hitter, and the cancelling of any pending
 * hop. It then bounces in place until its third landing clears the damage. Projectile triggers
 * only play the sound and spawn the effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;

public class Frog : MonoBehaviour
{
    private Rigidbody2D rb;
    private Animator anim;
    private BoxCollider2D col;
    /// <summary>
    /// Set by a top-surface landing and cleared when contact with any Ground object ends.
    /// </summary>
    private bool grounded;

    public GameObject hitEffect;

    public AudioClip deathClip;

    // Damaged
    private bool damaged;
    /// <summary>
    /// Landings counted while damaged; the third one ends the damaged state.
    /// </summary>
    private int bounceCount;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        col = GetComponent<BoxCollider2D>();

        damaged = false;
        bounceCount = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // While damaged the Animator keeps its last grounded and velocity values, and only the
        // damaged flag keeps updating.
        if (!damaged)
        {
            anim.SetBool("grounded", grounded);
            anim.SetFloat("velocity", rb.velocity.y);
        }

        anim.SetBool("damaged", damaged);
        col.enabled = !damaged;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Ground")
        {
            // Counts as a landing only when the frog's bottom edge is above the ground's top,
            // allowing 0.02 of slack. With a ground top of 1.00 and a frog bottom of 0.99, 1.01 >
            // 1.00, so it lands; a side hit with the bottom at 0.5 does not. The Ground object
            // needs a BoxCollider2D.
            if (collision.otherCollider.bounds.min.y + 0.02f > collision.gameObject.GetComponent<BoxCollider2D>().bounds.max.y)
            {
                grounded = true;

                if (!damaged)
                {
                    StartCoroutine("JumpDelay");
                }
                else if (damaged)
                {
                    bounceCount++;
                    // A bounceCount of 1 or 2 gives a small upward bounce; on 3 the damage clears,
                    // the count resets and hopping resumes.
                    if (bounceCount < 3)
                    {
                        rb.AddForce(Vector2.up * 100f);
                    }
                    else
                    {
                        damaged = false;
                        bounceCount = 0;
                        StartCoroutine("JumpDelay");
                    }

                }
            }
                
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Ground")
        {
            grounded = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        
        if (collision.gameObject.tag == "Hit")
        {
            GetComponent<AudioSource>().PlayOneShot(deathClip);
            StartCoroutine(DamageJump(collision));
            damaged = true;
            // JumpDelay is started by name, so this string-based stop can cancel a hop that is
            // still waiting out its two seconds.
            StopCoroutine("JumpDelay");

            GameObject tempHit = Instantiate(hitEffect, transform.position, Quaternion.identity);
            Destroy(tempHit, 0.3f);
        }

        if (collision.gameObject.tag == "Projectile")
        {
            GetComponent<AudioSource>().PlayOneShot(deathClip);
            Vector3 posDiff = collision.transform.position - transform.position;
            // Adding the offset back gives the projectile's own position, so the effect appears
            // where the projectile is.
            Vector3 hitEffectPos = transform.position + posDiff;

            GameObject tempHit = Instantiate(hitEffect, hitEffectPos, Quaternion.identity);
            Destroy(tempHit, 0.3f);
        }
    }

    // Coroutines
    IEnumerator JumpDelay()
    {
        yield return new WaitForSeconds(2f);

        // A scale of 1 hops right and flips to -1, and -1 hops left and flips to 1, so successive
        // hops alternate direction.
        if (transform.localScale.x == 1f)
        {
            rb.AddForce(new Vector2(150f, 350f));
            transform.localScale = new Vector3(-1f, 1f, 1f);
        }
        else
        {
            rb.AddForce(new Vector2(-150f, 350f));
            transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    IEnumerator DamageJump(Collider2D collision)
    {
        // Holds the body still for 0.05 seconds as a short pause before the knockback, then leaves
        // only rotation frozen.
        rb.constraints = RigidbodyConstraints2D.FreezeAll;
        yield return new WaitForSeconds(0.05f);
        rb.constraints = RigidbodyConstraints2D.None;
        rb.constraints = RigidbodyConstraints2D.FreezeRotation;

        // Pushes away from the hitter: a hitter to the left sends the frog right and up with (75,
        // 200).
        if (collision.gameObject.transform.position.x < transform.position.x)
        {

            rb.AddForce(new Vector2(75f, 200f));
        }
        else
        {

            rb.AddForce(new Vector2(-75f, 200f));
        }
    }
}
