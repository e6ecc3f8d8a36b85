/*
 * Ground enemy that runs along platforms at the EnemyController's speed and turns toward the
 * player after a one-second delay. Each frame it casts one ray down from the leading edge of its
 * box collider to find ground ahead, and one sideways to find a wall. It moves, animates and turns
 * only while ground is ahead and no wall blocks it, so it halts at ledges and walls. With no
 * player it keeps heading left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(EnemyController))]
public class LizardDino : MonoBehaviour
{
    private EnemyController controller;

    // If player not found then default move left by default
    private bool moveLeft;
    /// <summary>
    /// True after a right turn was scheduled, and only then can a left turn be scheduled. This
    /// keeps to one turn coroutine per change of side.
    /// </summary>
    private bool turnLeft;
    private GameObject player;

    private bool grounded;
    private bool wallFound;

    // Start is called before the first frame update
    void Start()
    {
        controller = GetComponent<EnemyController>();
        moveLeft = true;
        turnLeft = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameObject.FindGameObjectWithTag("Player") != null)
        {
            player = GameObject.FindGameObjectWithTag("Player");
        }

        if (transform.localScale.x == 1f)
        {
            // Facing left (scale 1), the ground ray starts at the collider's left edge and reaches
            // 0.34 units down.
            grounded = Physics2D.Raycast(new Vector2(GetComponent<BoxCollider2D>().bounds.min.x, transform.position.y), Vector3.down, 0.34f, LayerMask.GetMask("Ground"));
            wallFound = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y), Vector3.left, 0.5f, LayerMask.GetMask("Ground"));
        }
        else
        {
            grounded = Physics2D.Raycast(new Vector2(GetComponent<BoxCollider2D>().bounds.max.x, transform.position.y), Vector3.down, 0.34f, LayerMask.GetMask("Ground"));
            wallFound = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y), Vector3.right, 0.5f, LayerMask.GetMask("Ground"));
        }
        

        if (controller.allowMovement && grounded && !wallFound)
        {
            GetComponent<Animator>().SetTrigger("run");

            // Trace: the player moves to the right while turnLeft is false, so MoveRight starts
            // and turnLeft becomes true. A second later moveLeft turns false and the dino runs
            // right.
            if (player == null || player.transform.position.x < transform.position.x)
            {
                if (turnLeft)
                {
                    StartCoroutine("MoveLeft");
                    turnLeft = false;
                }
            }
            else if (player.transform.position.x >= transform.position.x && turnLeft == false)
            {
                StartCoroutine("MoveRight");
                turnLeft = true;
            }

            if (moveLeft)
            {
                transform.localScale = new Vector3(1f, 1f, 1f);
                transform.Translate(Vector2.left * controller.speed * Time.deltaTime);
            }
            else
            {
                transform.localScale = new Vector3(-1f, 1f, 1f);
                transform.Translate(Vector2.right * controller.speed * Time.deltaTime);
            }

            if (controller.isDead)
            {
                // Reached only inside the movement branch, so coroutines are stopped on death only
                // while it is able to move.
                StopAllCoroutines();
            }
        }

    }

    IEnumerator MoveRight()
    {
        yield return new WaitForSeconds(1f);
        moveLeft = false;
    }

    IEnumerator MoveLeft()
    {
        yield return new WaitForSeconds(1f);
        moveLeft = true;
    }
}
