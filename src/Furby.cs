/*
 * Moves a walker horizontally at the EnemyController's speed, reversing when a Ground-layer
 * raycast finds a wall within 0.5 units on either side. Movement needs the controller's
 * allowMovement flag and pauses while an object named FadeScreen exists. Landing on top of a
 * Ground object arms a single jump. The jump fires only when the player is within 1 unit and on
 * the side it faces.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyController))]
public class Furby : MonoBehaviour
{
	private EnemyController controller;
	private bool canMove;

	private bool wallFoundLeft;
	private bool wallFoundRight;

	private Rigidbody2D rb;

	// For jumping
	public bool canJump;

	// Start is called before the first frame update
	void Start()
	{
		rb = GetComponent<Rigidbody2D>();
		controller = GetComponent<EnemyController>();
		canMove = false;
		canJump = false;
	}

	// Update is called once per frame
	void Update()
	{
		Movement();
		Jump();
	}

	private void Movement()
	{
		// Neither branch runs when movement is disallowed and no FadeScreen exists, so canMove
		// keeps its previous value in that case.
		if (controller.allowMovement && GameObject.Find("FadeScreen") == false)
		{
			canMove = true;
		}
		else if (GameObject.Find("FadeScreen"))
		{
			canMove = false;
		}

		// Wall checks stop once the FurbyDeath animation plays, so its facing stays fixed from
		// then on.
		if (!GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("FurbyDeath"))
		{
			wallFoundLeft = Physics2D.Raycast(transform.position, Vector2.left, 0.5f, LayerMask.GetMask("Ground"));
			wallFoundRight = Physics2D.Raycast(transform.position, Vector2.right, 0.5f, LayerMask.GetMask("Ground"));

			// A wall on the left sets scale -1, which the movement code below maps to walking
			// right; scale 1 walks left.
			if (wallFoundLeft)
			{
				transform.localScale = new Vector3(-1f, 1f, 1f);
			}
			else if (wallFoundRight)
			{
				transform.localScale = new Vector3(1f, 1f, 1f);
			}
		}

		if (canMove)
		{
			if (transform.localScale.x == 1f)
			{
				transform.Translate(Vector2.left * controller.speed * Time.deltaTime);
			}
			else
			{
				transform.Translate(Vector2.right * controller.speed * Time.deltaTime);
			}
		}
	}

	private void Jump()
	{
		bool playerNear = Physics2D.OverlapCircle(transform.position, 1f, LayerMask.GetMask("Player"));

		if (playerNear)
		{
			GameObject player = GameObject.FindGameObjectWithTag("Player");

			// Jump left
			if (canJump)
			{
				if (player.transform.position.x < transform.position.x)
				{
					// It jumps only toward a player on the side it is facing. For example, with
					// the player to the left and scale 1 it pushes (-100, 200), and canJump stays
					// false until the next landing.
					if (transform.localScale.x == 1f)
					{
						GetComponent<Animator>().SetBool("grounded", false);
						rb.AddForce(new Vector2(-100f, 200f));

						canJump = false;
					}
				}

				if (player.transform.position.x > transform.position.x)
				{
					if (transform.localScale.x == -1f)
					{
						GetComponent<Animator>().SetBool("grounded", false);
						rb.AddForce(new Vector2(100f, 200f));

						canJump = false;
					}
				}
			}
		}
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.gameObject.tag == "Ground")
		{
			// A landing requires the first child's box collider bottom to be at or above the
			// ground's top, with no tolerance.
			if (transform.GetChild(0).GetComponent<BoxCollider2D>().bounds.min.y >= collision.gameObject.GetComponent<BoxCollider2D>().bounds.max.y)
			{
				GetComponent<Animator>().SetBool("grounded", true);
				canJump = true;
			}
		}
	}
}
