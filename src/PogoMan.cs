/*
 * Drives an enemy that lands on the ground and then either bounces toward the player or starts a
 * horizontal run. On a ground hit with controller.hasShell, it faces the player and gets an upward
 * diagonal push; without a shell, it triggers the run animation and sets rush. While rush is set
 * and movement is allowed, Update moves it along its facing and, at zero vertical velocity,
 * removes its first child, makes the body kinematic and turns at walls.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyController))]
public class PogoMan : MonoBehaviour {
	private EnemyController controller;
	private Animator anim;
	private Rigidbody2D rb;
	private bool rush;

	void Start () {
		rush = false;
		anim = GetComponent<Animator>();
		rb = GetComponent<Rigidbody2D>();
		controller = GetComponent<EnemyController>();
	}

	void Update () {
		if(controller.allowMovement)
		{
			// A shelled enemy stays under physics so that the bounce forces from collisions take
			// effect.
			if(controller.hasShell)
				rb.isKinematic = false;
			
			if(rush)
			{
				// A negative x scale moves it right and a positive one moves it left.
				if(transform.localScale.x < 0)
					transform.Translate(Vector2.right * controller.speed * Time.deltaTime);
				
				else transform.Translate(Vector2.left * controller.speed * Time.deltaTime);
			}

			if(rush)
			{
				// An exact zero vertical velocity is taken as standing on the ground.
				if(rb.velocity.y == 0)
				{
					if(transform.childCount > 0)
					{
						Destroy(transform.GetChild(0).transform.gameObject);
						rb.isKinematic = true;
					}

					// The 0.5-unit rays on the Ground layer detect a wall beside it; a left wall
					// sets scale -1, which the move step turns into rightward travel.
					bool leftWallFound = Physics2D.Raycast(transform.position, Vector2.left, 0.5f, LayerMask.GetMask("Ground"));
					if (leftWallFound)
					{
						transform.localScale = new Vector3(-1f, 1f, 1f);
					}

					bool rightWallFound = Physics2D.Raycast(transform.position, Vector2.right, 0.5f, LayerMask.GetMask("Ground"));
					if (rightWallFound)
					{
						transform.localScale = new Vector3(1f, 1f, 1f);
					}
				}
			}
		}
	}

	void OnCollisionEnter2D (Collision2D other) {
		if(other.gameObject.tag == "Ground")
		{
			if(controller.hasShell)
			{
				anim.SetBool("grounded", true);
				// An object tagged Player must exist in the scene here.
				if(GameObject.FindGameObjectWithTag("Player").transform.position.x < transform.position.x)
				{
					transform.localScale = new Vector3(1f, 1f, 1f);
					rb.AddForce(new Vector2(-50, 100));
				}
				else
				{
					transform.localScale = new Vector3(-1f, 1f, 1f);
					rb.AddForce(new Vector2(50, 100));
				}
			}
			else 
			{
				anim.SetTrigger("run");
				// Assigning FreezePositionX replaces any earlier constraints, and the next line
				// adds FreezeRotation to it.
				rb.constraints = RigidbodyConstraints2D.FreezePositionX;
				rb.constraints |= RigidbodyConstraints2D.FreezeRotation;
				rush = true;
			}
		}
	}

	/// <summary>
	/// Only shelled enemies track the grounded animator flag, matching the enter handler.
	/// </summary>
	void OnCollisionExit2D (Collision2D other) {
		if(other.gameObject.tag == "Ground" && controller.hasShell)
		{
			anim.SetBool("grounded", false);
		}
	}
}
