/*
 * Moves the object along a looping list of waypoint transforms at the EnemyController speed, and
 * mirrors its sprite when it sits on one of two chosen waypoints.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyController))]
public class Piranha2 : MonoBehaviour {
	private EnemyController controller;
	[SerializeField] private Transform[] target;
	private int current;
	public int swapLeft;
	public int swapRight;

	void Start() {
		controller = GetComponent<EnemyController>();
	}

	void Update() {
		// MoveTowards never overshoots, so the object lands on the waypoint and the index advances
		// on the next frame; with three targets, index 2 wraps to (2+1)%3 = 0.
		if (transform.position != target[current].transform.position)
		{
			transform.position = Vector3.MoveTowards(transform.position, target[current].position, controller.speed * Time.deltaTime);
		}
		else current = (current + 1) % target.Length;
		
        // swapLeft and swapRight index into target, so each must be below target.Length.
        if (transform.position == target[swapLeft].position)
		{
			transform.localScale = new Vector3(-1f, 1f, 1f);
		}
		else if (transform.position == target[swapRight].position)
		{
			transform.localScale = new Vector3(1f, 1f, 1f);
		}
	}
}
