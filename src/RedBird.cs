/*
 * Controls a bird that bobs vertically until EnemyController allows movement, then dives toward
 * the player along a curve. The Dir coroutine flips the bob direction every 0.3 seconds, and the
 * dive's horizontal direction is fixed on the dive's first frame.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(EnemyController))]
public class RedBird : MonoBehaviour {
	private EnemyController controller;
	private bool canDive;
	private bool changeDir;
	private Vector2 dir;
	private float diveDirectionX;
	private float diveDirectionY;
	private bool setDir;

	void Start () {
		setDir = false;
		canDive = false;
		changeDir = false;
		controller = GetComponent<EnemyController>();
		dir = Vector2.up;
		diveDirectionY = -1;
	}

	void Update () {
		if(controller.allowMovement)
		{
			// Once set, canDive stays true in this class, so the dive continues.
			canDive = true;
		}

		if(!canDive)
		{
			transform.Translate(dir * controller.speed * Time.deltaTime);

			if(!changeDir)
			{
				StartCoroutine("Dir");
				changeDir = true;
			}
		}
		else if(canDive)
		{
			if(!setDir)
			{
				// Dividing the x difference by its absolute value gives +1 when the bird is right
				// of the player and -1 when left; an equal x gives 0/0, which is NaN for floats.
				diveDirectionX = (transform.position.x - GameObject.FindGameObjectWithTag("Player").transform.position.x) / Mathf.Abs(transform.position.x - GameObject.FindGameObjectWithTag("Player").transform.position.x);
				transform.localScale = new Vector3(diveDirectionX, 1f, 1f);
				setDir = true;
			}

			// The bird moves toward the player at four times its speed; diveDirectionY starts at
			// -1 and grows by deltaTime, so after one second the vertical motion reaches zero and
			// then turns upward.
			transform.Translate(new Vector2(-diveDirectionX, diveDirectionY) * controller.speed * 4f * Time.deltaTime);
			diveDirectionY += Time.deltaTime;
		}
	}

	IEnumerator Dir () {
		yield return new WaitForSeconds(.3f);
		// changeDir stays true during the wait, so only one Dir coroutine runs at a time.
		if(dir == Vector2.up)
		{
			dir = Vector2.down;
		}
		else if (dir == Vector2.down)
		{
			dir = Vector2.up;
		}
		changeDir = false;
	}
}
