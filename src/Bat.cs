/*
 * Moves the enemy sideways at the controller's speed while movement is allowed, left by default or
 * right when `right` is set. Its vertical component starts at -1 and grows by 1.5 per second, so
 * the bat dips first and then climbs.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyController))]
public class Bat : MonoBehaviour
{
    private EnemyController controller;
    private float direction;
    public bool right;
    // Start is called before the first frame update
    void Start()
    {
        controller = GetComponent<EnemyController>();
        direction = -1f;
    }

    // Update is called once per frame
    void Update()
    {
        if(controller.allowMovement)
        {
            GetComponent<Animator>().SetTrigger("fly");
            if (!right)
            {
                transform.Translate(new Vector3(-1f, direction) * controller.speed * Time.deltaTime);
                // Direction grows only on frames with movement allowed. After about 0.67 seconds
                // of flight it reaches 0, the bat flies level, and after that it climbs.
                direction += 1.5f * Time.deltaTime;
            }
            else if(right)
            {
                transform.Translate(new Vector3(1f, direction) * controller.speed * Time.deltaTime);
                direction += 1.5f * Time.deltaTime;
            }
        }
    }
}
