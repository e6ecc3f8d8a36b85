/*
 * Has two roles, chosen by boulderCreator. As a spawner, it instantiates the boulder prefab every
 * 5 seconds. As a boulder, it falls until it meets Ground, then rolls left or right, reverses at
 * walls and destroys itself below y = -5.
 */
using UnityEngine;
using System.Collections;

public class RollingBoulder : MonoBehaviour {
	private bool grounded;
	private bool wallFoundRight;
	private bool wallFoundLeft;
	private float rayLength;
	public bool boulderCreator;
	public GameObject boulder;
	private bool isCreated;

	void Start () {
		isCreated = false;
		if(!boulderCreator)
		{
			// The rays reach just past the collider radius so they hit touching ground; a radius
			// of 0.5 gives 0.51.
			rayLength = GetComponent<CircleCollider2D>().radius + 0.01f;
		}
		
	}
	
	void Update () {
		if(!boulderCreator)
		{
			grounded =      Physics2D.Raycast(transform.position, Vector2.down, rayLength, LayerMask.GetMask("Ground"));
			wallFoundRight =       Physics2D.Raycast(transform.position, Vector2.right, rayLength, LayerMask.GetMask("Ground"));
			wallFoundLeft =       Physics2D.Raycast(transform.position, Vector2.left, rayLength, LayerMask.GetMask("Ground"));

			// A scale x of 1 rolls right and -1 rolls left; a right wall turns it left, and when
			// both walls are found the left check wins.
			if (wallFoundRight)
			{
				transform.localScale = new Vector3(-1f, 1f, 1f);
			}
			if (wallFoundLeft)
			{
				transform.localScale = new Vector3(1f, 1f, 1f);
			}

			// Falling and rolling both move at a fixed 3 units per second by translation, not by
			// physics.
			if(!grounded)
			{
				transform.Translate(Vector2.down * 3 * Time.deltaTime);
			}
			else if(grounded)
			{
				if(transform.localScale.x == 1f)
				{
					transform.Translate(Vector2.right * 3 * Time.deltaTime);
				}
				else
				{
					transform.Translate(Vector2.left * 3 * Time.deltaTime);
				}
			}

			if(transform.position.y < -5)
			{
				Destroy(gameObject);
			}
		}
		else if (boulderCreator && !isCreated)
		{
			// isCreated stays true until the coroutine's 5-second wait ends, so only one boulder
			// spawns per interval.
			StartCoroutine("CreateBoulder");
			isCreated = true;
		}
	}

	IEnumerator CreateBoulder () {
		Instantiate(boulder, transform.position, Quaternion.identity);
		yield return new WaitForSeconds(5f);
		isCreated = false;
	}
}
