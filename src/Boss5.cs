/*
 * Runs a boss fight that starts when LockCamera.startFight is raised. At that point it turns on
 * the wall and the theme and removes any SoundManager object. On each frame while alive it throws
 * ammo from the ground, follows the climb path and faces the player. Timed coroutines drive a
 * cycle: the boss waits on the ground, climbs to pos[0], moves through pos[1] to pos[3], then
 * drops back to ground height. "Hit" contacts cost 2 life, reset the cycle and start a blink,
 * while "Projectile" contacts cost 1. At zero life the body falls under physics and the jewel
 * appears a second later.
 */
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine;

public class Boss5 : MonoBehaviour
{
	public int life = 20;
	public bool isCreated;
	public bool startGame;
	public bool goUp;
	public bool canGoUp;
	public bool canGoDown;
	private Rigidbody2D rb;
	private Animator anim;
	private SpriteRenderer spriteRenderer;
	public GameObject groundPos;
	public GameObject wall;
	public GameObject ammo;
	public GameObject hitEffect;
	public GameObject[] pos;
	/// <summary>
	/// Step flags for the climb path: index 0 rises to pos[0], and indices 1 to 3 move toward
	/// pos[1] to pos[3]. Loop hands each flag to the next on arrival, so pos and move need at least
	/// four entries.
	/// </summary>
	public bool[] move;
	public bool isDead;
	public Sprite spr;
	public bool deathJump;
	[SerializeField] private GameObject jewel;
	private bool damaged;
	private Coroutine blinks;
	public AudioSource themeSource;
	public AudioSource clipSource;
	public AudioClip damagedClip;
	public AudioClip deathClip;
	public AudioClip throwClip;

	private void Start()
	{
		themeSource.enabled = false;
		jewel.SetActive(false);
		damaged = false;
		wall.SetActive(false);
		anim = GetComponent<Animator>();
		rb = GetComponent<Rigidbody2D>();
		spriteRenderer = GetComponent<SpriteRenderer>();
		isCreated = false;
		startGame = false;
		goUp = false;
		canGoUp = true;
		canGoDown = true;
		isDead = false;
		deathJump = false;
		// Overrides the inspector value, so the fight begins with 15 life.
		life = 15;
	}

	private void Update()
	{
		if (Controller2D.isDead)
		{
			themeSource.enabled = false;
		}

		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if (LockCamera.startFight)
		{
			wall.SetActive(true);

			if (GameObject.Find("SoundManager"))
				Destroy(GameObject.Find("SoundManager"));
			themeSource.enabled = true;
			startGame = true;
			// Cleared so that this setup runs once each time the flag is raised.
			LockCamera.startFight = false;
		}

		if (startGame & !isDead)
		{
			// No throw and no climb start while the damage animation state is playing.
			if (!anim.GetCurrentAnimatorStateInfo(0).IsName("MonkeyBossDamaged"))
			{
				Throw();
			}
			Loop();

			if (player.transform.position.x < transform.position.x)
			{
				GetComponent<SpriteRenderer>().flipX = false;
			}
			else
			{
				GetComponent<SpriteRenderer>().flipX = true;
			}
		}

		// This block runs on every frame after death, and deathJump limits the sound, the jewel
		// timer and the upward kick to the first of those frames.
		if (life <= 0)
		{
			isDead = true;
			GetComponent<BoxCollider2D>().enabled = false;
			GetComponent<Animator>().enabled = false;
			GetComponent<SpriteRenderer>().sprite = spr;
			GetComponent<Rigidbody2D>().isKinematic = false;
			if (blinks != null)
				StopCoroutine(blinks);
			spriteRenderer.enabled = true;

			if (!deathJump)
			{
				themeSource.enabled = false;
				clipSource.PlayOneShot(deathClip);
				StartCoroutine("Jewel");
				GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 200));
				deathJump = true;
			}
		}
	}

	private IEnumerator Jewel()
	{
		yield return new WaitForSeconds(1);
		jewel.SetActive(true);
	}

	private void Throw()
	{
		// Exact equality works because MoveTowards lands on the target once it is within one step.
		// Anywhere above ground, nothing here runs.
		if ((transform.position.y == groundPos.transform.position.y))
		{
			anim.SetTrigger("ground");

			if (canGoUp && !damaged)
			{
				StartCoroutine("GoUp");
				canGoUp = false;
			}

			// isCreated gates throws, and ThrowAgain clears it 1.5 s after each throw. A grounded,
			// undamaged boss therefore throws once every 1.5 s.
			if (!isCreated)
            {
                if (!damaged)
				    StartCoroutine("ThrowAgain");

				isCreated = true;
            }
			

			// While damaged, any pending ThrowAgain is stopped and isCreated stays set until
			// DoBlinks clears it.
			if (damaged)
			{
				StopCoroutine("ThrowAgain");
				isCreated = true;
			}
		}
	}

	private void Loop()
	{
		// Rising moves only on y at 6 units per second. The path after pos[0] moves toward full
		// positions at 3 units per second.
		if (goUp)
		{
			if (move[0])
			{
				transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, pos[0].transform.position.y), 6 * Time.deltaTime);
				anim.SetTrigger("jump");
				anim.SetBool("damaged", false);
			}

			if (move[1])
			{
				transform.position = Vector3.MoveTowards(transform.position, pos[1].transform.position, 3 * Time.deltaTime);
			}

			if (move[2])
			{
				transform.position = Vector3.MoveTowards(transform.position, pos[2].transform.position, 3 * Time.deltaTime);
			}

			if (move[3])
			{
				transform.position = Vector3.MoveTowards(transform.position, pos[3].transform.position, 3 * Time.deltaTime);
			}
		}
		else if (!goUp)
		{
			// With goUp false the boss drops straight down to ground height at its current x.
			transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, groundPos.transform.position.y), 6 * Time.deltaTime);
			anim.SetTrigger("fall");
		}

		if (transform.position.y == pos[0].transform.position.y)
		{
			// canGoDown lets only one Fall timer start per climb, and GoUp sets it again.
			if (canGoDown)
			{
				StartCoroutine("Fall");
				canGoDown = false;
			}

			anim.SetTrigger("hang");
			anim.SetBool("damaged", false);
			move[0] = false;
			move[1] = true;
		}
		// Each arrival passes the step to the next flag. At pos[3] the boss holds there until Fall
		// clears goUp.
		if (transform.position == pos[1].transform.position)
		{
			move[1] = false;
			move[2] = true;
		}
		if (transform.position == pos[2].transform.position)
		{
			move[2] = false;
			move[3] = true;
		}
		if (transform.position == pos[3].transform.position)
		{
			move[3] = false;
		}
	}

	IEnumerator ThrowAgain()
	{
		anim.SetTrigger("throw");
		clipSource.PlayOneShot(throwClip);
		Instantiate(ammo, transform.position, Quaternion.identity);
		yield return new WaitForSeconds(1.5f);
		isCreated = false;
	}

	IEnumerator GoUp()
	{
		// Integer Random.Range excludes its top, so the wait is 1 to 7 whole seconds.
		yield return new WaitForSeconds(Random.Range(1, 8));
		goUp = true;
        move[0] = true;
		canGoDown = true;
	}

	IEnumerator Fall()
	{
		// Waits 1 or 2 seconds, counted from reaching pos[0], then sends the boss down.
		yield return new WaitForSeconds(Random.Range(1, 3));
		goUp = false;
		canGoUp = true;
        for(int i = 0; i < move.Length; i++)
        {
			move[i] = false;
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.tag == "Hit" && !isDead)
		{
			clipSource.PlayOneShot(damagedClip);
			life = life - 2;
			// The collider stays off until DoBlinks ends, so one hit cannot count twice.
			GetComponent<BoxCollider2D>().enabled = false;
			damaged = true;
			anim.SetBool("damaged", true);
			goUp = false;
			canGoUp = true;
			for (int i = 0; i < move.Length; i++)
			{
				move[i] = false;
			}
			blinks = StartCoroutine(DoBlinks(1, 0.03f));

			GameObject hit = Instantiate(hitEffect, transform.position, Quaternion.identity);
			Destroy(hit, 0.3f);
		}

		if (other.gameObject.tag == "Projectile" && startGame == true)
		{
			clipSource.PlayOneShot(damagedClip);
			life = life - 1;
			Vector3 posDiff = other.transform.position - transform.position;
			// hitPos works out to the projectile's own position, so the effect appears where it
			// struck.
			Vector3 hitPos = transform.position + posDiff;

			GameObject hit = Instantiate(hitEffect, hitPos, Quaternion.identity);
			Destroy(hit, 0.3f);
		}
	}
	IEnumerator DoBlinks(float duration, float blinkTime)
	{
		// With duration 1 and blinkTime 0.03 the loop runs 34 times, about one second of toggling.
		// After that the boss is restored and throwing may restart.
		while (duration > 0f)
		{
			duration -= blinkTime;
			spriteRenderer.enabled = !spriteRenderer.enabled;
			yield return new WaitForSeconds(blinkTime);
		}
		GetComponent<BoxCollider2D>().enabled = true;
		anim.SetBool("damaged", false);
		damaged = false;
		isCreated = false;
		spriteRenderer.enabled = true;
	}
}
