/*
 * Flies the enemy left at the controller's speed until a Player-layer collider comes within 2
 * units. It then takes the direction to the Player-tagged object once and dives that way at triple
 * speed from then on.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyController))]
public class Bee : MonoBehaviour
{
    private EnemyController controller;
    private bool playerClose;
    private bool dirCalculated;
    private bool dive;
    private Vector3 normalizeDir;

    // Start is called before the first frame update
    void Start()
    {
        dive = false;
        dirCalculated = false;
        playerClose = false;
        controller = GetComponent<EnemyController>();
    }

    // Update is called once per frame
    void Update()
    {
        // Checks for any Player-layer collider inside a radius-2 circle around the pivot.
        playerClose = Physics2D.OverlapCircle(transform.position, 2f, LayerMask.GetMask("Player"));
        // Once diving, allowMovement is no longer checked, and the bee keeps moving until
        // something else removes it.
        if(!dive)
        {
            if (controller.allowMovement && !playerClose)
            {
                transform.Translate(Vector2.left * controller.speed * Time.deltaTime);
            }
            else if (controller.allowMovement && playerClose)
            {
                // The heading is read once, so the dive is a straight line from where the player
                // stood at that moment.
                if (!dirCalculated)
                {
                    GameObject player = GameObject.FindGameObjectWithTag("Player");
                    normalizeDir = (player.transform.position - transform.position).normalized;
                    dirCalculated = true;
                }
                dive = true; 
            }
        }
        else
            transform.position += normalizeDir * controller.speed * 3f * Time.deltaTime;

    }
}
