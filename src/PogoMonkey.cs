/*
 * Makes an enemy hop toward the player. Its body stays kinematic until EnemyController allows
 * movement, and each landing on Ground or Platform turns it toward the player and adds an
 * up-and-sideways force. Once the animator is in the death state, its child colliders are switched
 * off.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyController))]
public class PogoMonkey : MonoBehaviour {
	private EnemyController controller;
	private Rigidbody2D rb;
	private GameObject player;

	void Start () {
		rb = GetComponent<Rigidbody2D>();
		rb.isKinematic = true;
		controller = GetComponent<EnemyController>();
	}

	void Update () {
		// The player reference is refreshed only when one is found, so an earlier reference is
		// kept while the player is absent.
		if(GameObject.FindGameObjectWithTag("Player") != null)
		{
			player = GameObject.FindGameObjectWithTag("Player");
		}
		if(controller.allowMovement)
		{
			rb.isKinematic = false;
		}

		if(GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("PogoMonkeyDeath"))
		{
			// This expects a first child with a BoxCollider2D; the second child is optional.
			transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = false;

			if(transform.childCount > 1)
				transform.GetChild(1).GetComponent<BoxCollider2D>().enabled = false;
		}
	}

	void OnCollisionEnter2D (Collision2D collision) {
		if(collision.gameObject.tag == "Ground" || collision.gameObject.tag == "Platform")
		{
			// With the player to the left, it faces with scale 1 and is pushed by (-20, 150);
			// otherwise it is mirrored and pushed right.
			if(player.transform.position.x < transform.position.x)
			{
				transform.localScale = new Vector3(1f, 1f, 1f);
				rb.AddForce(new Vector2(-20, 150));
			}
			else
			{
				transform.localScale = new Vector3(-1f, 1f, 1f);
				rb.AddForce(new Vector2(20, 150));
			}
		}
	}
}
