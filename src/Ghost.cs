/*
 * Flying enemy that stays hidden and untouchable until the player comes within radius. It then
 * shows its sprite and collider and drifts toward the player's x while bobbing up and down. Each
 * frame Update makes two range checks: being within radius latches canMove, and being within 10
 * units sets speed to 1. The Change coroutine flips the vertical direction every second, and
 * changeDir keeps only one of them running at a time. A Hit or Projectile trigger makes it dormant
 * for 2.5 seconds, with the dormant sprite shown, the collider off and speed at 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ghost : MonoBehaviour
{
    private bool moveUp;
    private bool changeDir;

    public float radius;

    private GameObject player;
    private BoxCollider2D col;

    private SpriteRenderer rend;

    public Sprite normal;
    public Sprite dormant;

    /// <summary>
    /// Starts at 0, so the movement code leaves the ghost in place until, after activation, the
    /// player is within 10 units.
    /// </summary>
    private float speed;
    private bool canMove; // Not too early to launch

    public GameObject hitEffect;

    public AudioClip deathClip;

    private bool damaged;

    void Start()
    {
        canMove = false;
        moveUp = true;
        changeDir = false;
        col = GetComponent<BoxCollider2D>();

        rend = GetComponent<SpriteRenderer>();

        col.enabled = false;
        rend.enabled = false;

        damaged = false;
    }

    // Update is called once per frame
    void Update()
    {
        bool playerInChaseRange = Physics2D.OverlapCircle(transform.position, 10f, LayerMask.GetMask("Player"));
        bool canTargetPlayer = Physics2D.OverlapCircle(transform.position, radius, LayerMask.GetMask("Player"));

        if (GameObject.FindGameObjectWithTag("Player"))
        {
            player = GameObject.FindGameObjectWithTag("Player");
        }

        // Nothing to face or follow until a player is in the scene
        if (player == null)
        {
            return;
        }

        // Face player
        if (!damaged)
        {
            if (player.transform.position.x < transform.position.x)
            {
                transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else
            {
                transform.localScale = new Vector3(-1f, 1f, 1f);
            }
        }
        

        if (canTargetPlayer)
        {
            // Latched: canMove is never cleared, so the ghost stays active after the player leaves
            // radius.
            canMove = true;
        }

        if (canMove && !damaged)
        {
            rend.sprite = normal;

            col.enabled = true;
            rend.enabled = true;

            if (playerInChaseRange)
            {
               // After a dormant spell, speed stays 0 until this line runs again with the player
               // within 10 units.
               speed = 1f;
            }
        }
        else if (damaged)
        {
            // The renderer stays enabled, so the dormant sprite remains visible.
            rend.sprite = dormant;
            col.enabled = false;
            speed = 0f;
        }

        // Translate based on move anyway
        if (moveUp)
        {
            // The target keeps the ghost's own y plus 1, so each frame it climbs while closing on
            // the player's x. With the player 3 units to the right, the step points along (3, 1),
            // mostly sideways; at equal x it moves straight up.
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(player.transform.position.x, transform.position.y + 1f), speed * Time.deltaTime);
        }
        else if (!moveUp)
        {
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(player.transform.position.x, transform.position.y - 1f), speed * Time.deltaTime);
        }

        if (!changeDir)
        {
            // Change toggles moveUp after one second and clears changeDir, after which the next
            // Update schedules the following toggle.
            StartCoroutine("Change");
            changeDir = true;
        }
    }

    IEnumerator Change()
    {
        yield return new WaitForSeconds(1f);

        if (moveUp)
        {
            moveUp = false;
        }
        else if (!moveUp)
        {
            moveUp = true;
        }

        changeDir = false;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Hit")
        {
            GetComponent<AudioSource>().PlayOneShot(deathClip);
            damaged = true;

            GameObject tempHit = Instantiate(hitEffect, transform.position, Quaternion.identity);
            Destroy(tempHit, 0.3f);

            StartCoroutine("Undamaged");
        }

        if (collision.gameObject.tag == "Projectile")
        {
            GetComponent<AudioSource>().PlayOneShot(deathClip);
            damaged = true;

            Vector3 posDiff = collision.transform.position - transform.position;
            Vector3 hitEffectPos = transform.position + posDiff;

            GameObject tempHit = Instantiate(hitEffect, hitEffectPos, Quaternion.identity);
            Destroy(tempHit, 0.3f);

            StartCoroutine("Undamaged");
        }
    }

    IEnumerator Undamaged()
    {
        yield return new WaitForSeconds(2.5f);
        damaged = false;
    }
}
