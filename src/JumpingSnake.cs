/*
 * Hopping enemy that leaps toward the player after every contact with a Ground object. Its body
 * becomes non-kinematic once the EnemyController allows movement, and each such collision
 * schedules JumpDelay. JumpDelay faces the player and pushes toward them 0.05 seconds later. While
 * the JumpingLizardDeath animation plays, no new hop is scheduled and a pending one is stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(EnemyController))]
public class JumpingSnake : MonoBehaviour
{
    private EnemyController controller;

    private Rigidbody2D rb;

    private GameObject player;

    private Animator anim;
    private bool grounded;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        grounded = false;
        rb = GetComponent<Rigidbody2D>();
        controller = GetComponent<EnemyController>();
    }

    // Update is called once per frame
    void Update()
    {
        if (GameObject.FindGameObjectWithTag("Player") != null)
        {
            player = GameObject.FindGameObjectWithTag("Player");
        }

        if (controller.allowMovement)
        {
            // Nothing in this class sets the body back to kinematic.
            rb.isKinematic = false;
        }

        if (anim.GetCurrentAnimatorStateInfo(0).IsName("JumpingLizardDeath") == false)
        {
            anim.SetBool("grounded", grounded);
        }
        else
        {
            StopCoroutine("JumpDelay");
        }

        
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        // Any contact with Ground counts, with no top-surface test, so touching a wall also
        // schedules a hop.
        if (other.gameObject.tag == "Ground" && controller.allowMovement)
        {
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("JumpingLizardDeath") == false)
            {
                grounded = true;
                StartCoroutine("JumpDelay");
            }
        }
    }

    private void OnCollisionExit2D(Collision2D other)
    {
        if (other.gameObject.tag == "Ground")
        {
            grounded = false;
        }
    }

    IEnumerator JumpDelay()
    {
        yield return new WaitForSeconds(0.05f);

        // Needs a player already found by Update. A player to the left gives scale 1 and a push of
        // (-50, 150).
        if (player.transform.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
            rb.AddForce(new Vector2(-50f, 150f));
        }
        else
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            rb.AddForce(new Vector2(50f, 150f));
        }
    }
}
