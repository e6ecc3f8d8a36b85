/*
 * Drives the surf stage's board: it carries the hero as a child, moves at a set horizontal speed
 * through its Rigidbody2D, jumps on Space or the on-screen jump, and bounces high off sharks.
 * Holding the on-screen left arrow brakes the board. Otherwise it speeds up to catch
 * maxDistanceTarget until the camera reaches SurfCam.xMax. Start marks both heroes as surfing,
 * which stops their own input and jumps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SurfBoard : MonoBehaviour
{

    Animator anim;
    Rigidbody2D rb;
    /// <summary>
    /// True from a shark bounce until the board lands at least 0.5 s later; PlayerManager blocks
    /// swaps meanwhile.
    /// </summary>
    public static bool surfJumping;
    bool canSetFalse;
    bool canReduceSpeed;
    float speed;

    public GameObject maxDistanceTarget;
    Vector3 screenBottomLeft;
    bool canJump;
    public static bool grounded;

	public AudioClip clip;
    // Use this for initialization
    void Start()
    {
        HitButton.hitting = false;
        canReduceSpeed = false;
        canSetFalse = false;
        surfJumping = false;
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();

        //sets character state to surfing
        Fred.surfing = Barney.surfing = true;
        speed = 5;
        canJump = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameObject.FindGameObjectWithTag("Player") != null)
        {
            // Re-parented every frame because a swap replaces the Player object.
            GameObject.FindGameObjectWithTag("Player").transform.parent = gameObject.transform;
        }

        // Ground test: a 0.27-unit ray cast down against the GroundOnly layer.
        grounded = Physics2D.Raycast(transform.position, Vector2.down, 0.27f, LayerMask.GetMask("GroundOnly"));
        anim.SetBool("grounded", grounded);
        rb.velocity = new Vector3(speed, rb.velocity.y);

        //this is for the jump button
        if (Input.GetKeyDown(KeyCode.Space) || JumpButton.scaleJump)
        {
            if (grounded && !Fred.damaged && !Barney.damaged && canJump)
            {
                 // canJump allows one jump per Ground collision, even while the ray still sees
                 // ground.
                 rb.AddForce(new Vector3(0, 250));
                canJump = false;
            }
        }

        if (grounded && canSetFalse)
        {
            surfJumping = false;
            canSetFalse = false;
        }

        // World position of the screen's bottom-left corner, used as the left limit when braking.
        screenBottomLeft = Camera.main.ScreenToWorldPoint(Vector3.zero);

        //speed control
        if (Input.GetKey(KeyCode.A) || DirectionButton.dirLeft)
        {
            canReduceSpeed = true;
        }
        else if (Input.GetKeyUp(KeyCode.A) || !DirectionButton.dirLeft)
        {
            canReduceSpeed = false;
        }

        //attempt to lock player position to the far-right of the camera
		if (Camera.main.transform.position.x < SurfCam.xMax) {
			if (!canReduceSpeed) {
				if (transform.position.x <= maxDistanceTarget.transform.position.x) {
					// Speeds up to 7 until it passes maxDistanceTarget, then cruises at 5.
					speed = 7f;
				} else {
					speed = 5f;
				}
			} 
			else if (canReduceSpeed) 
			{
                // Braking stops the board only while its left edge is more than 0.1 right of the
                // screen's edge; at the edge it rides at 5 so it stays in view.
                if (GetComponent<BoxCollider2D>().bounds.min.x > screenBottomLeft.x + 0.1f)
                {
                    speed = 0f;
                }
                else
                {
					speed = 5f;
				}
			}
		} else {
			speed = 5f;
		}
		
	
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Shark")
        {
			GetComponent<AudioSource>().PlayOneShot(clip);
            surfJumping = true;
            StartCoroutine("SetFalse");
            rb.AddForce(new Vector3(0, 500));
            Destroy(other.gameObject);
        }
    }

    IEnumerator SetFalse()
    {
        yield return new WaitForSeconds(0.5f);
        canSetFalse = true;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {

        if (collision.gameObject.tag == "Ground")
        {
            canJump = true;
        }
    }
}
