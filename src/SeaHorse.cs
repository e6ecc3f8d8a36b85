/*
 * Adds an upward force of 200 on every collision the enemy enters, so it bounces off whatever it
 * touches.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyController))]
public class SeaHorse : MonoBehaviour {
	private Rigidbody2D rb;
	private EnemyController controller;

	void Start () {
		controller = GetComponent<EnemyController>();
		rb = GetComponent<Rigidbody2D>();
	}

	void Update () {
	
	}

	void OnCollisionEnter2D (Collision2D collision) {
		rb.AddForce(Vector2.up * 200f);
	}
}
