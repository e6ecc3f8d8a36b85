/*
 * Turret enemy that faces the player and runs a shooting cycle while the player is within 4 units
 * and it is not damaged. Update and the Shoot coroutine share the isCreated flag. Update starts
 * Shoot only when the flag is false, and Shoot clears it at its end about 4.3 seconds later, so
 * the next Update starts another round. Hit and Projectile triggers set damaged for 3 seconds,
 * which stops the cycle, removes the last projectile and disables the box collider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gargoyle : MonoBehaviour
{
    // Projectile controll
    public GameObject projectile;
    private bool isCreated;

    // Collision control
    private bool playerFound;
    private GameObject player;
    
    /// <summary>
    /// Holds only the most recently spawned projectile; earlier ones are no longer referenced.
    /// </summary>
    private GameObject shot;

    // GFX
    private Animator anim;

    public GameObject hitEffect;
    
    // Damaged
    private bool damaged;

    public AudioClip deathClip;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();

        isCreated = false;
        damaged = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameObject.FindGameObjectWithTag("Player"))
        {
            player = GameObject.FindGameObjectWithTag("Player");
        }

        //check for radius and mask
        playerFound = Physics2D.OverlapCircle(transform.position, 4f, LayerMask.GetMask("Player"));

        if (!damaged && player != null)
        {
            float offsetX = transform.position.x - player.transform.position.x;
            // Scale is the sign of the offset. A player 2 units to the left gives 2/2 = 1, and a
            // player 3 units to the right gives -3/3 = -1.
            transform.localScale = new Vector3(offsetX / Mathf.Abs(offsetX), 1f, 1f);
        }

        if (playerFound && !damaged)
        {
            if (!isCreated)
            {
                StartCoroutine("Shoot");
                isCreated = true;
            }
        }
        else if (playerFound == false)
        {
            // Leaving range resets the flag, so the cycle can start again when the player returns.
            isCreated = false;
        }

        anim.SetBool("damaged", damaged);
        GetComponent<BoxCollider2D>().enabled = !damaged;

        if (damaged)
        {
            // Runs every frame while damaged, cancelling Shoot and destroying the projectile it
            // spawned last.
            StopCoroutine("Shoot");

            if (shot)
            {
                Destroy(shot);
            }
        }
    }

    IEnumerator Shoot()
    {
        // Cooldown navie
        yield return new WaitForSeconds(3f);

        // Spawns at the gargoyle's own position, one second before the shooting animation plays.
        shot = Instantiate(projectile, transform.position, Quaternion.identity);

        yield return new WaitForSeconds(1f);

        anim.SetBool("shooting", true);

        yield return new WaitForSeconds(0.3f);

        anim.SetBool("shooting", false);

        isCreated = false;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Hit")
        {
            GetComponent<AudioSource>().PlayOneShot(deathClip);
            damaged = true;
            StartCoroutine("ExitDamage");

            GameObject tempHit = Instantiate(hitEffect, transform.position, Quaternion.identity);
            Destroy(tempHit, 0.3f);
        }

        if (collision.gameObject.tag == "Projectile")
        {
            GetComponent<AudioSource>().PlayOneShot(deathClip);
            damaged = true;
            StartCoroutine("ExitDamage");

            Vector3 posDiff = collision.transform.position - transform.position;
            Vector3 hitEffectPos = transform.position + posDiff;

            GameObject tempHit = Instantiate(hitEffect, hitEffectPos, Quaternion.identity);
            Destroy(tempHit, 0.3f);
        }
    }

    IEnumerator ExitDamage()
    {
        yield return new WaitForSeconds(3f);
        damaged = false;
        // Clearing isCreated lets the next Update start a fresh Shoot if the player is still
        // within range.
        isCreated = false;
        anim.SetBool("shooting", false);
    }
}
