/*
 * Stationary thrower that faces the player and throws a coconut about every 3.2 seconds. It throws
 * only while the player is within the controller's playerRadius and the MonkeyDeath animation is
 * not playing. Leaving range or dying stops the Throw coroutine and resets isCreated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(EnemyController))]
public class Monkey : MonoBehaviour
{
	private EnemyController controller;

	private Animator anim;
	private bool isCreated;

	public GameObject coconut;

	// Start is called before the first frame update
	void Start()
	{
		isCreated = false;
		anim = GetComponent<Animator>();
		controller = GetComponent<EnemyController>();
	}

	// Update is called once per frame
	void Update()
	{
		bool playerNear = Physics2D.OverlapCircle(transform.position, controller.playerRadius, LayerMask.GetMask("Player"));

		if (playerNear && !anim.GetCurrentAnimatorStateInfo(0).IsName("MonkeyDeath"))
		{
			if (!isCreated)
			{
				StartCoroutine("Throw");
				isCreated = true;
			}
		}
		else
		{
			StopCoroutine("Throw");
			isCreated = false;
		}

		// Requires a Player-tagged object to exist in the scene on every frame.
		if (GameObject.FindGameObjectWithTag("Player").transform.position.x < transform.position.x)
		{
			transform.localScale = new Vector3(1f, 1f, 1f);
		}
		else
		{
			transform.localScale = new Vector3(-1f, 1f, 1f);
		}


	}

	/// <summary>
	/// 1 second of wind-up, 0.2 seconds of throwing animation, then a 2-second cooldown before
	/// isCreated clears.
	/// </summary>
	IEnumerator Throw()
	{
		yield return new WaitForSeconds(1f);
		anim.SetBool("throwing", true);
		yield return new WaitForSeconds(0.2f);
		// The coconut spawns at the first child's position.
		Instantiate(coconut, transform.GetChild(0).transform.position, Quaternion.identity);
		anim.SetBool("throwing", false);

		yield return new WaitForSeconds(2f);
		isCreated = false;
	}
}
