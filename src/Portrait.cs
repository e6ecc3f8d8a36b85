/*
 * Swaps a portrait object between two anchor positions every 1.5 seconds, showing the normal
 * sprite at the up anchor and the empty sprite at the down anchor.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Portrait : MonoBehaviour {
	bool changed;
	public GameObject portait;
	public GameObject upPos;
	public GameObject downPos;
	private SpriteRenderer renderer;
	public Sprite normal;
	public Sprite empty;

	void Start () {
		changed = false;
		renderer = portait.GetComponent<SpriteRenderer>();		
	}

	void Update () {
		// changed stays true while the coroutine waits, so only one Change runs at a time.
		if(!changed)
		{
			StartCoroutine("Change");
			changed = true;
		}
	}

	IEnumerator Change () {
		yield return new WaitForSeconds(1.5f);
		// If the portrait is at neither anchor, nothing moves and the cycle simply repeats.
		if(portait.transform.position == upPos.transform.position)
		{
			renderer.sprite = empty;
			portait.transform.position = downPos.transform.position;
		}
		else if(portait.transform.position == downPos.transform.position)
		{
			renderer.sprite = normal;
			portait.transform.position = upPos.transform.position;
		}
		changed = false;
	}
}
