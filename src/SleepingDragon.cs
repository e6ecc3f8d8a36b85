/*
 * Cycles a dragon between blowing and idle for 2 seconds each, playing the clip at each blow and
 * showing the flame only while the blow sprite is set. The sound is audible only when an object on
 * the Player layer is within 7 units.
 */
using UnityEngine;
using System.Collections;

public class SleepingDragon : MonoBehaviour {
	private SpriteRenderer spriteRenderer;
	public Sprite idle;
	public Sprite blow;
	private bool isBlowing;
	public GameObject flame;
	public AudioClip clip;
	private AudioSource source;

	void Start () {
		source = GetComponent<AudioSource>();
		isBlowing = false;
		spriteRenderer = GetComponent<SpriteRenderer>();
		spriteRenderer.sprite = idle;
		flame.SetActive(false);
	}

	void Update () {
		bool proximity = Physics2D.OverlapCircle(transform.position, 7f, LayerMask.GetMask("Player"));

		if(proximity)
		{
			source.volume = 1f;
		}
		else
		{
			source.volume = 0f;
		}

		// Flame visibility follows the sprite, so it changes on the frame after Blow swaps the
		// sprite.
		if(spriteRenderer.sprite == idle)
		{
			flame.SetActive(false);
		}
		else
		{
			flame.SetActive(true);
		}

		// isBlowing stays true through both waits, so a new cycle starts only after the previous
		// one ends.
		if(!isBlowing)
		{
			StartCoroutine("Blow");
			isBlowing = true;
		}
	}

	IEnumerator Blow () {
		source.PlayOneShot(clip);
		spriteRenderer.sprite = blow;
		yield return new WaitForSeconds(2f);
		spriteRenderer.sprite = idle;
		yield return new WaitForSeconds(2f);
		isBlowing = false;
	}
}
