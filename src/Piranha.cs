using UnityEngine;

[RequireComponent(typeof(EnemyController))]
public class Piranha : MonoBehaviour
{
	private EnemyController controller;
	private bool jumped;

	public float jumpX;
	public float jumpY;

	// Start is called before the first frame update
	void Start()
	{
		jumped = false;
		controller = GetComponent<EnemyController>();
	}

	// Update is called once per frame
	void Update()
	{
		if (controller.allowMovement && !jumped)
		{
			GetComponent<Rigidbody2D>().isKinematic = false;
			GetComponent<Rigidbody2D>().AddForce(new Vector2(jumpX, jumpY));
			jumped = true;
		}
	}
}
