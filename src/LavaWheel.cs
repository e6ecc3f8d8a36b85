/*
 * Platform that starts as standable ground and turns deadly once an upward raycast from its
 * collider's bottom finds the player. It then animates and travels through the target waypoints at
 * speed. Reaching the last waypoint ends the run: a destroyable wheel is destroyed, and any other
 * reverts to a still ground platform with its original sprite.
 */
using UnityEngine;

public class LavaWheel : MonoBehaviour
{
    public Transform[] target;
    private int current;
    private bool canMove;
    public bool destroyable;
    public float rayOffset;
    public float speed;


    // Conversion
    private BoxCollider2D col;

    private Animator anim;
    /// <summary>
    /// Sprite captured at Start and put back when the run ends, replacing whatever frame the
    /// Animator left.
    /// </summary>
    private Sprite spr;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        col = GetComponent<BoxCollider2D>();
        canMove = false;
        gameObject.tag = "Ground";
        gameObject.layer = 8;
        anim.enabled = false;
        spr = gameObject.GetComponent<SpriteRenderer>().sprite;
    }

    // Update is called once per frame
    void Update()
    {
        // Offset horizontally by rayOffset, so the trigger point can sit ahead of the wheel.
        Debug.DrawRay(new Vector3(transform.position.x + rayOffset, col.bounds.min.y), Vector3.up * 20, Color.red);
        RaycastHit2D visible = Physics2D.Raycast(new Vector3(transform.position.x + rayOffset, col.bounds.min.y), Vector3.up, 20f, LayerMask.GetMask("Player"));

        if (visible)
        {
            canMove = true;
        }

        if (canMove)
        {
            anim.enabled = true;
            gameObject.tag = "DeadlyObject";
            gameObject.layer = 12;

            if (transform.position != target[current].transform.position)
            {
                transform.position = Vector3.MoveTowards(transform.position, target[current].position, speed * Time.deltaTime);
            }
            else
            {
                // The index wraps with modulo, so with 3 targets it goes 0, 1, 2, 0. The end check
                // below runs in the same frame the last target is reached, so the wrap never sends
                // it back.
                current = (current + 1) % target.Length;
            }
        }

        if (destroyable)
        {
            // Vector3 equality is approximate, and MoveTowards lands exactly on the target, so
            // this matches on arrival.
            if(transform.position == target[target.Length -1].transform.position)
            {
                Destroy(gameObject);
            }
        }
        else if (!destroyable && transform.position == target[target.Length - 1].transform.position)
        {
            gameObject.GetComponent<SpriteRenderer>().sprite = spr;
            speed = 0f;
            canMove = false;
            gameObject.tag = "Ground";
            gameObject.layer = 8;
            anim.enabled = false;
        }
    }
}
