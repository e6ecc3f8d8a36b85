/*
 * Lava that is drawn behind other sprites until an upward 20-unit raycast, cast from 1 unit left
 * of it, finds the player. It then moves to the front and rises toward upPos at 1.2 units per
 * second.
 */
using UnityEngine;

public class LavaRise : MonoBehaviour
{
    private bool canMove;
    public GameObject upPos;

    // Start is called before the first frame update
    void Start()
    {
        canMove = false;

        for (int i = 0; i < transform.childCount; i++)
        {
            // Each child needs a SpriteRenderer; an order of -10 keeps them drawn behind.
            transform.GetChild(i).GetComponent<SpriteRenderer>().sortingOrder = -10;
        }
    }

    // Update is called once per frame
    void Update()
    {
        bool visible = Physics2D.Raycast(new Vector3(transform.position.x - 1f, transform.position.y), Vector3.up, 20, LayerMask.GetMask("Player"));

        if (visible)
        {
            // Latched: once the player is seen, it keeps rising after the player leaves the ray,
            // and it stops at upPos.
            canMove = true;
        }

        if (canMove)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).GetComponent<SpriteRenderer>().sortingOrder = 4;
            }
            transform.position = Vector3.MoveTowards(transform.position, upPos.transform.position, 1.2f * Time.deltaTime);
        }
    }
}
