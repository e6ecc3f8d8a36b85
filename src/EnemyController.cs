/*
 * Drives an enemy that has two life points, at most one shell and a death sequence. Update sets
 * allowMovement once the player's layer is within playerRadius, and it starts death when life runs
 * out. Trigger hits cost two points for "Hit" and one for "Projectile". A shell takes the first
 * hit and costs nothing, and the enemy is knocked back instead. Death plays only once: the enemy
 * stops, loses its colliders, is thrown by RigidbodyReset and is destroyed five seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))] 
public class EnemyController : MonoBehaviour
{
    private int life;
    public float playerRadius;
    public float speed;
    [HideInInspector] public bool allowMovement;
    [HideInInspector] public bool isDead;
    [HideInInspector] public bool deathPlayed;
    private Rigidbody2D rb;
    public GameObject hitEffect;
    public bool disableKinematicRigidbody, hasShell;
    public AudioClip deathClip;

    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        deathPlayed = false;
        isDead = false;
        life = 2;
        if(!disableKinematicRigidbody)
        {
            rb.isKinematic = true;
        }       
        rb.constraints = RigidbodyConstraints2D.FreezeRotation;
        allowMovement = false;
    }

    private void Update()
    {
        // Allow movement if player is in vision range
        bool playerNear = Physics2D.OverlapCircle(transform.position, playerRadius, LayerMask.GetMask("Player"));

        // Only ever set true in this class, so movement stays allowed after the player leaves the
        // radius.
        if (playerNear)
        {
            allowMovement = true;
        }

        // Check if is dead
        if (life <= 0)
        {
            isDead = true;
        }

        // isDead is public, so outside code can also start this sequence; deathPlayed keeps it to
        // a single run.
        if (isDead && !deathPlayed)
        {
            // Destroy signal
            if (transform.childCount > 0)
            {
                Destroy(transform.GetChild(0).gameObject);
            }

            // Play death sequence
            speed = 0;
            foreach(Collider2D c in GetComponents<Collider2D>())
            {
                c.enabled = false;
            }

            Destroy(gameObject, 5);
            GetComponent<Animator>().SetTrigger("death");
            // The body must be dynamic for the knock-back force in RigidbodyReset to move it.
            rb.isKinematic = false;
            StartCoroutine("RigidbodyReset");

            deathPlayed = true;
        }
    }

    // Hit with different weapons
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Hit")
        {
            GetComponent<AudioSource>().PlayOneShot(deathClip);
            // With a shell, no life is lost; the hit removes the shell and knocks the enemy back,
            // so the next hit does damage.
            if (!hasShell)
            {
                life -= 2;
            }
            else if (hasShell)
            {
                StartCoroutine("RigidbodyReset");
                hasShell = false;
            }
            GameObject hitObject = Instantiate(hitEffect, transform.position, Quaternion.identity);
            Destroy(hitObject, 0.3f);
        }

        if (other.gameObject.tag == "Projectile")
        {
            GetComponent<AudioSource>().PlayOneShot(deathClip);
            if (!hasShell)
            {
                life -= 1;
            }
            else if (hasShell)
            {
                StartCoroutine("RigidbodyReset");
                hasShell = false;
            }
            // The sum equals the projectile's own position: enemy at (2,0) and projectile at
            // (2.5,0.3) give a posDiff of (0.5,0.3) and a hitPos of (2.5,0.3).
            Vector3 posDiff = other.transform.position - transform.position;
            Vector3 hitPos = transform.position + posDiff;
            GameObject hitObject = Instantiate(hitEffect, hitPos, Quaternion.identity);
            Destroy(hitObject, 0.3f);
        }
    }

    // Reset Rigidbody2D to initialize death animation
    private IEnumerator RigidbodyReset()
    {
        // Holds the body in place for 0.01 s before releasing all constraints except rotation.
        rb.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
        yield return new WaitForSeconds(0.01f);
        rb.constraints = RigidbodyConstraints2D.None;
        rb.constraints = RigidbodyConstraints2D.FreezeRotation;

        // A scale of exactly 1 pushes right with (100,200). Any other scale, such as -1, pushes
        // left with (-100,200).
        if(transform.localScale.x == 1)
        {
            rb.AddForce(new Vector2(100, 200));
        }
        else
        {
            rb.AddForce(new Vector2(-100, 200));
        }
    }
}
