/*
 * Shows this icon while heartCount is at least the number in its object name; the name must parse
 * as an integer.
 */
using UnityEngine;
using UnityEngine.UI;

//this file manages the hearticon UI
public class HeartIcon : MonoBehaviour {
	Image image;

	void Start () {
		image = GetComponent<Image>();	
	}
	
	// Update is called once per frame
	void Update () {
		if (PlayerManager.heartCount >= int.Parse(gameObject.name)) {
			image.enabled = true;
		} else {
			image.enabled = false;
		}
	}
}
