/*
 * Runs a boss that repeats a cycle once LockCamera.startFight is raised: rise to upPos[0] height,
 * teleport in Shuffle, descend, shoot two horizontal webs, then rise again. Each descent adds to
 * cycleCount. After five descents the next drop goes to midPos, where ShootRapid fires a fan of
 * seven vertical webs and resets the count. Update and the coroutines share the flags moveUp,
 * shuffled, isCreated and webCount, and these flags decide which step runs next. Melee hits cost 2
 * life with a blink, projectiles cost 1, and at zero life the body is thrown off and the jewel
 * appears a second later.
 */
using UnityEngine;
using System.Collections;

public class Boss6 : MonoBehaviour
{
	private Animator anim;
	private SpriteRenderer spriteRenderer;
	public GameObject[] upPos;
	public GameObject downPos;
	public GameObject midPos;
	private bool moveUp;
	private bool shuffled;
	public GameObject webHorizontal;
	public GameObject webVertical;
	public GameObject hitEffect;
	private int webCount;
	private bool isCreated;
	private bool damaged;
	private int cycleCount;
	private int life;
	private bool isDead;
	public Sprite deathSprite;
	public GameObject leftCol;
	public GameObject rightCol;
	public GameObject jewel;
	public AudioSource themeSource;
	public AudioSource clipSource;
	public AudioClip damagedClip;
	public AudioClip deathClip;
	public AudioClip spitClip;
	private bool canBeDamaged;

	private void Start()
	{
		canBeDamaged = true;
		themeSource.enabled = false;
		jewel.SetActive(false);
		isDead = false;
		damaged = false;
		isCreated = false;
		shuffled = false;
		moveUp = false;
		webCount = 0;
		cycleCount = 0;
		anim = GetComponent<Animator>();
		life = 30;
		spriteRenderer = GetComponent<SpriteRenderer>();
		// The boss cannot be hit before the fight starts; Update enables the collider when it
		// does.
		GetComponent<BoxCollider2D>().enabled = false;
		leftCol.SetActive(false);
		rightCol.SetActive(false);
	}

	private void Update()
	{
		if (Controller2D.isDead)
		{
			themeSource.enabled = false;
		}

		// Keeping the collider off on every frame while damaged means only DoBlinks turns it back
		// on.
		anim.SetBool("damaged", damaged);
		if (damaged)
			GetComponent<BoxCollider2D>().enabled = false;

		if (LockCamera.startFight)
		{
			if (GameObject.Find("SoundManager"))
				Destroy(GameObject.Find("SoundManager"));

			themeSource.enabled = true;
			moveUp = true;
			GetComponent<BoxCollider2D>().enabled = true;
			// The bottom-left of the screen and the top-right of the viewport place leftCol and
			// rightCol at opposite corners of the current view.
			Vector3 bottomLeftCamera = Camera.main.ScreenToWorldPoint(Vector3.zero);
			Vector3 topRightCamera = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, Camera.main.nearClipPlane));
			leftCol.SetActive(true);
			leftCol.transform.position = bottomLeftCamera;
			rightCol.SetActive(true);
			rightCol.transform.position = topRightCamera;
			LockCamera.startFight = false;
		}

		if (!isDead)
		{
			if (moveUp)
			{
				transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, upPos[0].transform.position.y), 3 * Time.deltaTime);
			}
			else if (!moveUp && shuffled)
			{
				// cycleCount 0 to 4 ends at downPos, and 5 ends at midPos. Descents raise the
				// count from 1 to 5, so the sixth drop of each round goes to midPos.
				if (cycleCount < 5)
				{
					transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, downPos.transform.position.y), 3 * Time.deltaTime);
				}
				else if (cycleCount == 5)
				{
					transform.position = Vector3.MoveTowards(transform.position, midPos.transform.position, 3 * Time.deltaTime);
				}
			}

			// Reaching the top resets the web count and hit permission, and Shuffle then runs once
			// per climb.
			if (transform.position.y >= upPos[0].transform.position.y)
			{
				if (!shuffled)
				{
					canBeDamaged = true;
					isCreated = false;
					webCount = 0;
					StartCoroutine("Shuffle");
					shuffled = true;
				}
			}
			else if (transform.position.y <= downPos.transform.position.y)
			{
				// shuffled marks the first frame at the bottom, so facing and cycleCount change
				// only once per descent.
				if (shuffled)
				{
					if(GameObject.FindGameObjectWithTag("Player").transform.position.x < transform.position.x)
					{
						transform.localScale = new Vector3(1, 1, 1);
                    }
                    else
                    {
						transform.localScale = new Vector3(-1, 1, 1);
					}
					cycleCount++;
					shuffled = false;
				}
				// ShootWeb clears isCreated 0.9 s after it starts, so this restarts it. Runs with
				// webCount 0 and 1 shoot, and the run with webCount 2 sends the boss up instead.
				if (webCount <= 2 && !isCreated)
				{
					StartCoroutine("ShootWeb");
					isCreated = true;
				}
			}
			else if (transform.position.y == midPos.transform.position.y && cycleCount == 5)
			{
				shuffled = false;
				if (!isCreated)
				{
					StartCoroutine("ShootRapid");
					isCreated = true;
				}

			}
		}
		// isDead makes this run once. StopAllCoroutines ends any pending web or blink so they
		// cannot change the body afterwards.
		if (life <= 0 && !isDead)
		{
			themeSource.enabled = false;
			clipSource.PlayOneShot(deathClip);
			StopAllCoroutines();
			transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
			GetComponent<Animator>().enabled = false;
			spriteRenderer.enabled = true;
			spriteRenderer.sprite = deathSprite;
			GetComponent<Rigidbody2D>().isKinematic = false;
			transform.localScale = new Vector3(1, -1, 1);

			if (GameObject.FindGameObjectWithTag("Player").transform.position.x < transform.position.x)
			{
				// The push is up and away from the player: a player on the left sends the body to
				// the right.
				GetComponent<Rigidbody2D>().AddForce(new Vector2(150, 250));
			}
			else
			{
				GetComponent<Rigidbody2D>().AddForce(new Vector2(-150, 250));
			}

			StartCoroutine("EnableJewel");
			isDead = true;
		}
	}

	private IEnumerator EnableJewel()
	{
		yield return new WaitForSeconds(1);
		jewel.SetActive(true);
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.gameObject.tag == "Hit" && !damaged && canBeDamaged)
		{
			// canBeDamaged stays false until the next ShootWeb shot or the next climb to the top,
			// so each opening allows one melee hit.
			canBeDamaged = false;
			clipSource.PlayOneShot(damagedClip);
			GameObject hit = Instantiate(hitEffect, transform.position, Quaternion.identity);
			Destroy(hit, 0.3f);
			life = life - 2;
			// isCreated is held and ShootWeb is stopped so no web fires while blinking; DoBlinks
			// releases it.
			isCreated = true;
			damaged = true;
			StopCoroutine("ShootWeb");
			StartCoroutine(DoBlinks(0.5f, 0.03f));
		}
		// Projectiles are blocked only during the blink, not by canBeDamaged.
		if (collision.gameObject.tag == "Projectile" && !damaged)
		{
            clipSource.PlayOneShot(damagedClip);
            life = life - 1;
			Vector3 posDiff = collision.transform.position - transform.position;
			Vector3 hitPos = transform.position + posDiff;
			
			GameObject hit = Instantiate(hitEffect, hitPos, Quaternion.identity);
			Destroy(hit, 0.3f);
		}
	}
	private IEnumerator Shuffle()
	{
		if (cycleCount < 5)
		{
			// Integer Random.Range excludes 5, so one of upPos[0] to upPos[4] is picked, and upPos
			// needs five entries.
			transform.position = upPos[Random.Range(0, 5)].transform.position;
		}
		else if (cycleCount == 5)
		{
			transform.position = upPos[0].transform.position;
		}

		// The boss hangs at the chosen point for 1.5 s before Update starts the descent.
		yield return new WaitForSeconds(1.5f);
		moveUp = false;
	}

	private IEnumerator ShootWeb()
	{
		yield return new WaitForSeconds(0.5f);
		if (webCount < 2)
		{
			canBeDamaged = true;
			clipSource.PlayOneShot(spitClip);
			anim.SetBool("shooting", true);
			Instantiate(webHorizontal, transform.position, Quaternion.identity);
			webCount++;
		}
		else
		{
			moveUp = true;
		}

		// isCreated is cleared 0.9 s after the start, which paces the next shot.
		yield return new WaitForSeconds(0.2f);
		anim.SetBool("shooting", false);
		yield return new WaitForSeconds(0.2f);
		isCreated = false;
	}

	private IEnumerator ShootRapid()
	{
		yield return new WaitForSeconds(0.5f);
		clipSource.PlayOneShot(spitClip);
		// Seven webs leave 0.2 s apart with the same upward force, and their sideways force steps
		// by 50 from -150 to 150, making a fan.
		GameObject web1 = Instantiate(webVertical, transform.position, Quaternion.identity);
		web1.GetComponent<Rigidbody2D>().AddForce(new Vector2(-150, 200));
		yield return new WaitForSeconds(0.2f);
		clipSource.PlayOneShot(spitClip);
		GameObject web2 = Instantiate(webVertical, transform.position, Quaternion.identity);
		web2.GetComponent<Rigidbody2D>().AddForce(new Vector2(-100, 200));
		yield return new WaitForSeconds(0.2f);
		clipSource.PlayOneShot(spitClip);
		GameObject web3 = Instantiate(webVertical, transform.position, Quaternion.identity);
		web3.GetComponent<Rigidbody2D>().AddForce(new Vector2(-50, 200));
		yield return new WaitForSeconds(0.2f);
		clipSource.PlayOneShot(spitClip);
		GameObject web4 = Instantiate(webVertical, transform.position, Quaternion.identity);
		web4.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 200));
		yield return new WaitForSeconds(0.2f);
		clipSource.PlayOneShot(spitClip);
		GameObject web5 = Instantiate(webVertical, transform.position, Quaternion.identity);
		web5.GetComponent<Rigidbody2D>().AddForce(new Vector2(50, 200));
		yield return new WaitForSeconds(0.2f);
		clipSource.PlayOneShot(spitClip);
		GameObject web6 = Instantiate(webVertical, transform.position, Quaternion.identity);
		web6.GetComponent<Rigidbody2D>().AddForce(new Vector2(100, 200));
		yield return new WaitForSeconds(0.2f);
		clipSource.PlayOneShot(spitClip);
		GameObject web7 = Instantiate(webVertical, transform.position, Quaternion.identity);
		web7.GetComponent<Rigidbody2D>().AddForce(new Vector2(150, 200));

		yield return new WaitForSeconds(0.5f);
		moveUp = true;
		// Resetting to 0 begins a fresh round of five descents.
		cycleCount = 0;
	}

	IEnumerator DoBlinks(float duration, float blinkSpeed)
	{
		// duration 0.5 and blinkSpeed 0.03 give 17 toggles, about half a second.
		while (duration > 0f)
		{
			duration -= blinkSpeed;
			spriteRenderer.enabled = !spriteRenderer.enabled;
			yield return new WaitForSeconds(blinkSpeed);
		}
		spriteRenderer.enabled = true;
		damaged = false;
		GetComponent<BoxCollider2D>().enabled = true;
		// The rapid attack at midPos keeps isCreated until it is done, so it is not started twice.
		if (isCreated && transform.position.y != midPos.transform.position.y)
		{
			isCreated = false;
		}
	}
}
