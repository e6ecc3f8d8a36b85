/*
 * Flies a projectile in a straight line toward where the player was at spawn, at 4 units per
 * second, and removes it when it hits the player or after about 3 seconds.
 */
using UnityEngine;

public class Spell : MonoBehaviour {
	Vector3 normalizeDir;
	GameObject target;
	float speed = 4.0f;

	void Start () {
		target = GameObject.FindGameObjectWithTag("Player");
		normalizeDir = (target.transform.position - this.transform.position).normalized;
	}

	void Update () {
		this.transform.position += normalizeDir * speed * Time.deltaTime;
		// Each call schedules destruction 3 seconds out, so the first scheduled call takes effect
		// first.
		Destroy(gameObject, 3f);
	}

	void OnTriggerEnter2D (Collider2D other) {
		if(other.gameObject.tag == "Player")
		{
			Destroy(gameObject);
		}
	}
}
