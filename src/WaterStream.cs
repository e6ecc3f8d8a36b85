/*
 * Carries the tagged player around a loop of waypoints while the static lockPlayer flag is set.
 * During the ride the Fred script and animator are switched off and a fixed fall sprite is shown.
 * The first time the player lands on target[8], control is handed back with a doubled jump. One
 * second later a coroutine switches on the water, the ground and this object's trigger. The
 * trigger then bounces any player entering it by setting Fred's or Barney's static vertical
 * velocity to its jump maximum. lockPlayer is static, so every WaterStream shares it, and Start
 * sets it true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaterStream : MonoBehaviour
{
    public static bool lockPlayer;

    public Sprite fallSprite;
    public Transform[] target;
    /// <summary>
    /// Index into target of the waypoint being steered toward.
    /// </summary>
    int current;
    GameObject player;
    bool canJump;
    public GameObject water, ground;
    BoxCollider2D col;

    // Start is called before the first frame update
    void Start()
    {
        // Water, ground and the bounce trigger stay off until Delay runs after the exit jump.
        ground.SetActive(false);
        col = GetComponent<BoxCollider2D>();
        col.enabled = false;
        canJump = false;
        lockPlayer = true;
        water.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Re-finds the player every frame and keeps the last one found when no object carries the
        // tag.
        if(GameObject.FindGameObjectWithTag("Player"))
        {
            player = GameObject.FindGameObjectWithTag("Player");
        }

        if (lockPlayer)
        {
            player.GetComponent<Fred>().enabled = false;
            player.GetComponent<Animator>().enabled = false;
            player.GetComponent<SpriteRenderer>().sprite = fallSprite;
            // MoveTowards lands exactly on the waypoint once it is within one step, so equality
            // marks arrival; at 60 fps a step is 5/60, about 0.083 units.
            if (player.transform.position != target[current].transform.position)
            {
                player.transform.position = Vector3.MoveTowards(player.transform.position, target[current].position, 5f * Time.deltaTime);
            }
            else
            {
                // Wraps so the path loops: with 10 waypoints, current 9 becomes (9+1)%10 = 0.
                current = (current + 1) % target.Length;
            }
        }

        // canJump makes this release run only once.
        if (player.transform.position == target[8].position && canJump == false)
        {
            lockPlayer = false;
            player.GetComponent<Fred>().enabled = true;
            player.GetComponent<Animator>().enabled = true;
            player.GetComponent<Animator>().SetBool("jumping", true);
            Fred.velocity.y = (Fred.maxJumpVelocity * 2f);
            StartCoroutine("Delay");
            canJump = true;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Player")
        {
            if (collision.gameObject.GetComponent<Fred>())
            {
                Fred.velocity.y = Fred.maxJumpVelocity;
            }
            else
            {
                Barney.velocity.y = Barney.maxJumpVelocity;
            }
        }
    }

    IEnumerator Delay()
    {
        yield return new WaitForSeconds(1f);
        water.SetActive(true);
        ground.SetActive(true);
        col.enabled = true;
    }
}
