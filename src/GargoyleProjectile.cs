using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GargoyleProjectile : MonoBehaviour
{
	private SpriteRenderer rend;
	private CircleCollider2D col;
	private float speed; // Avoid launching prematurely. Added Coroutine
	private GameObject target;
	private Vector3 normalizeDir;

	void Awake()
	{
		speed = 0f;
		rend = GetComponent<SpriteRenderer>();
		col = GetComponent<CircleCollider2D>();
	}

	// Start is called before the first frame update
	void Start()
	{
		rend.enabled = false;
		col.enabled = false;

		target = GameObject.FindGameObjectWithTag("Player");
		normalizeDir = (target.transform.position - transform.position).normalized;

		StartCoroutine("Move");
	}

	// Update is called once per frame
	void Update()
	{
		transform.position += normalizeDir * speed * Time.deltaTime;
		Destroy(gameObject, 4f);
	}

	IEnumerator Move()
	{
		yield return new WaitForSeconds(1f);
		col.enabled = true;
		rend.enabled = true;
		speed = 3f;
	}
}
