/*
 * Moves a platform in one of two ways: back and forth horizontally between offsets from its start
 * position, or upward while carrying the player and back down to its start height otherwise. Each
 * frame Passenger casts a ray along the collider's top edge to find the player and checks whether
 * the player's bottom is at or above the platform's bottom. While the player is carried, Passenger
 * parents the player to the platform so it moves with it. The animator runs at full speed with a
 * passenger and at 0.3 otherwise, and Fred.hanging also counts as being carried.
 */
using UnityEngine;

public class BirdPlatform : MonoBehaviour
{
    /// <summary>
    /// Captured once in Start; the horizontal limits and the vertical resting height are measured
    /// from these.
    /// </summary>
    float startPosX, startPosY;
    public bool moveLeft;
    /// <summary>
    /// Distances left and right of startPosX: a start x of 10 with leftPosX 2 and rightPosX 3 gives
    /// a range from 8 to 13.
    /// </summary>
    public float leftPosX, rightPosX;
    public bool playerFound, playerAbovePlatform;
    BoxCollider2D col;
    GameObject player;
    public bool vertical;

    // Start is called before the first frame update
    void Start()
    {
        startPosX = transform.position.x;
        startPosY = transform.position.y;
        col = GetComponent<BoxCollider2D>();
    }

    // Update is called once per frame
    void Update()
    {
        if (vertical == false)
        {
            Movement();
        }
        else
        {
            VerticalMovement();
        }
        Passenger();
    }

    private void Movement()
    {
        // platform moves from left to right and vice versa and animation plays (left side)
        if (moveLeft)
        {
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(startPosX - leftPosX, transform.position.y), 1f * Time.deltaTime);
        }
        else
        {
            // right side (from left to right)
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(startPosX + rightPosX, transform.position.y), 1f * Time.deltaTime);
        }

        // MoveTowards stops exactly on each end point, so equality fires there, flipping the
        // sprite and reversing direction.
        if (transform.position == new Vector3(startPosX - leftPosX, transform.position.y))
        {
            GetComponent<SpriteRenderer>().flipX = true;
            moveLeft = false;
        }
        else if (transform.position == new Vector3(startPosX + rightPosX, transform.position.y))
        {
            GetComponent<SpriteRenderer>().flipX = false;
            moveLeft = true;
        }
    }

    private void VerticalMovement()
    {
        if (playerFound && playerAbovePlatform)
        {
            // Rises at one unit per second with no upper limit for as long as the player is
            // carried.
            transform.Translate(Vector3.up * Time.deltaTime);
        }
        else if (playerFound && Fred.hanging)
        {
            transform.Translate(Vector3.up * Time.deltaTime);
        }
        else
        {
            // Sinks back to startPosY at 3 units per second and keeps x unchanged.
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, startPosY), 3f * Time.deltaTime);
        }
    }

    private void Passenger()
    {
        // The ray starts 0.01 above the top-left corner and spans the collider's width, so only a
        // player touching the top surface is found.
        playerFound = Physics2D.Raycast(new Vector3(col.bounds.min.x, col.bounds.max.y + 0.01f), Vector3.right, col.bounds.max.x - col.bounds.min.x, LayerMask.GetMask("Player"));
        Debug.DrawRay(new Vector3(GetComponent<BoxCollider2D>().bounds.min.x, GetComponent<BoxCollider2D>().bounds.max.y + 0.01f), Vector3.right * (col.bounds.max.x - col.bounds.min.x), Color.red);

        if (GameObject.FindGameObjectWithTag("Player") != null)
        {
            player = GameObject.FindGameObjectWithTag("Player");
        }

        if (playerFound)
        {
            // On frames where the player is not found, playerAbovePlatform keeps its previous
            // value.
            if (player.GetComponent<BoxCollider2D>().bounds.min.y >= col.bounds.min.y)
            {
                playerAbovePlatform = true;
            }
            else
            {
                playerAbovePlatform = false;
            }
        }

        // if player is found and above platform or hanging, the player is carried by the platform
        if (playerFound && playerAbovePlatform || playerFound && Fred.hanging == true)
        {
            GetComponent<Animator>().speed = 1f;
            player.transform.parent = gameObject.transform;
            // otherwise the animation plays slower and the player is released
        }
        else
        {
            GetComponent<Animator>().speed = 0.3f;
            // Only clears the parent when it is this platform, so parenting set by another object
            // is left alone.
            if (player.transform.parent == gameObject.transform)
            {
                player.transform.parent = null;
            }
        }
    }
}
