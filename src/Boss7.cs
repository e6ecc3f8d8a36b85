/*
 * Runs a boss that becomes visible only during its attack. When the player comes within 5 units, a
 * 0.5 s Delay sets canStart and turns on the theme. Each cycle, ExitBlinks blinks the boss out,
 * moves it to a random pos entry, sends two bats, then starts EnterBlinks. EnterBlinks shows the
 * boss, casts a spell and clears cycled so Update starts the next cycle. A hit cancels the cycle,
 * and ground bounces in OnCollisionEnter2D count down the stun before the cycle resumes. At zero
 * life it flips, falls, and the jewel appears after a second.
 */
using System.Collections;
using UnityEngine;

public class Boss7 : MonoBehaviour
{
	private bool canStart;
	public GameObject[] pos;
	private bool cycled;
	private SpriteRenderer rend;
	private BoxCollider2D col;
	private Rigidbody2D rb;
	public GameObject spell;
	public GameObject batLeft;
	public GameObject batRight;
	public GameObject batPos1;
	public GameObject batPos2;
	public Sprite idle;
	public Sprite spelled;
	public Sprite damage;
	private bool damaged;
	private bool canBeDamaged;
	private int jumpCount;
	private bool isDead;
	private int life;
	private bool startDelay;
	public AudioSource themeSource;
	public AudioSource clipSource;
	public AudioClip damagedClip;
	public AudioClip deathClip;
	public AudioClip spellClip;
	public GameObject jewel;

	private void Start()
	{
		themeSource.enabled = false;
		startDelay = false;
		jewel.SetActive(false);
		isDead = false;
		rb = GetComponent<Rigidbody2D>();
		col = GetComponent<BoxCollider2D>();
		rend = GetComponent<SpriteRenderer>();
		cycled = false;
		canStart = false;
		// The boss stays hidden and cannot be hit until the first cycle's EnterBlinks.
		col.enabled = false;
		rend.enabled = false;
		transform.position = pos[0].transform.position;
		rend.sprite = idle;
		damaged = false;
		canBeDamaged = true;
		jumpCount = 0;
		life = 20;
	}

	private void Update()
	{
		if (Controller2D.isDead)
		{
			themeSource.enabled = false;
		}

		bool inDistance = Physics2D.OverlapCircle(transform.position, 5, LayerMask.GetMask("Player"));
		// startDelay lets this trigger fire once, however long the player stays in range.
		if (inDistance && !startDelay)
		{
			if (GameObject.Find("SoundManager"))
				Destroy(GameObject.Find("SoundManager"));

			StartCoroutine("Delay");
			startDelay = true;
		}

		if (canStart)
		{
			if (life > 0)
			{
				if (GameObject.FindGameObjectWithTag("Player").transform.position.x < transform.position.x)
				{
					transform.localScale = new Vector3(1, 1, 1);
				}
				else
				{
					transform.localScale = new Vector3(-1, 1, 1);
				}
			}
			// cycled stays true through the whole ExitBlinks and EnterBlinks chain, so only one
			// cycle runs at a time.
			if (!cycled)
			{
				col.enabled = false;
				StartCoroutine(ExitBlinks(0.5f, 0.03f));
				cycled = true;
			}
		}

		if (life <= 0)
		{
			StopCoroutine("ExitBlinks");
			// isDead limits the death effects to the first frame at zero life, and cycled set to
			// true keeps a new cycle from starting.
			if (!isDead)
			{
				clipSource.PlayOneShot(deathClip);
				themeSource.enabled = false;
				cycled = true;
				col.enabled = false;
				rend.sprite = damage;
				transform.localScale = new Vector3(1, -1, 1);
				rb.AddForce(Vector2.up * 150);
				transform.GetChild(1).GetComponent<BoxCollider2D>().enabled = false;
				StartCoroutine("EnableJewel");
				isDead = true;
			}
		}
	}

	private IEnumerator ExitBlinks(float duration, float blinkTime)
	{
		rend.sprite = idle;
		while (duration > 0f)
		{
			// The countdown subtracts the frame time on each pass while waiting blinkTime, so the
			// number of toggles depends on frame timing.
			duration -= Time.deltaTime;
			rend.enabled = !rend.enabled;
			yield return new WaitForSeconds(blinkTime);
		}
		rend.enabled = false;
		// Integer Random.Range picks an index from 0 to 7, so pos needs eight entries.
		transform.position = pos[Random.Range(0, 8)].transform.position;
		yield return new WaitForSeconds(0.5f);
		Instantiate(batRight, batPos1.transform.position, Quaternion.identity);
		yield return new WaitForSeconds(0.4f);
		Instantiate(batLeft, batPos2.transform.position, Quaternion.identity);
		// The boss stays hidden and its collider stays off for these 4 s while the bats fly.
		yield return new WaitForSeconds(4.0f);
		StartCoroutine(EnterBlinks(0.5f, 0.03f));
	}

	private IEnumerator EnterBlinks(float duration, float blinkTime)
	{
		while (duration > 0f)
		{
			duration -= Time.deltaTime;
			rend.enabled = !rend.enabled;
			yield return new WaitForSeconds(blinkTime);
		}
		rend.enabled = true;
		// The collider turns on only here, so the boss can be hit from now until the next
		// ExitBlinks.
		col.enabled = true;
		yield return new WaitForSeconds(1.0f);
		rend.sprite = spelled;
		clipSource.PlayOneShot(spellClip);
		Instantiate(spell, transform.GetChild(0).transform.position, Quaternion.identity);
		yield return new WaitForSeconds(1f);
		rend.sprite = idle;
		cycled = false;
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.gameObject.tag == "Hit" && canBeDamaged && !isDead)
		{
			clipSource.PlayOneShot(damagedClip);
			life = life - 2;
			canBeDamaged = false;
			damaged = true;
			cycled = true;
			// Ends whichever blink step was running; OnCollisionEnter2D handles recovery.
			StopAllCoroutines();
			col.enabled = false;
			rend.enabled = true;
			rend.sprite = damage;
			rb.AddForce(Vector2.up * 100);
		}
		// Same response as a melee hit, but it costs 1 life.
		if (collision.gameObject.tag == "Projectile" && canBeDamaged && !isDead)
		{
			clipSource.PlayOneShot(damagedClip);
			life = life - 1;
			canBeDamaged = false;
			damaged = true;
			cycled = true;
			StopAllCoroutines();
			col.enabled = false;
			rend.enabled = true;
			rend.sprite = damage;
			rb.AddForce(Vector2.up * 100);
		}
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.gameObject.tag == "Ground" || collision.gameObject.tag == "Platform")
		{
			if (damaged)
			{
				// Landings with jumpCount 0 to 2 bounce again. The fourth landing ends the stun
				// and sets cycled to false, so Update starts a new cycle.
				if (jumpCount < 3)
				{
					jumpCount++;
					rb.AddForce(Vector2.up * 100);
				}
				else if (jumpCount >= 3)
				{
					jumpCount = 0;
					damaged = false;
					canBeDamaged = true;
					cycled = false;
				}
			}
		}
	}

	private IEnumerator EnableJewel()
	{
		yield return new WaitForSeconds(1);
		jewel.SetActive(true);
	}

	private IEnumerator Delay()
	{
		yield return new WaitForSeconds(0.5f);
		canStart = true;
		themeSource.enabled = true;
	}
}
