/*
 * Sends a web toward the player's side at 5 units per second when horizontal is set, and destroys
 * it after 3 seconds either way.
 */
using UnityEngine;

public class SpiderWeb : MonoBehaviour {
	private GameObject player;
	public bool horizontal;
	private Rigidbody2D rb;
	
	void Start () {
		rb = GetComponent<Rigidbody2D>();
		player = GameObject.FindGameObjectWithTag("Player");
		// Without horizontal, the velocity is left untouched.
		if(horizontal) {
			if(player.transform.position.x < transform.position.x)
			{
				rb.velocity = new Vector3(-5f, 0f);
			}
			else
			{
				rb.velocity = new Vector3(5f, 0f);
			}
		}
		
		Destroy(gameObject, 3f);
	}

	void Update () {
	}
}
