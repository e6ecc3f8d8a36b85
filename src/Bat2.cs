/*
 * Raises the enemy 2.5 units above its spawn point, locks a straight-line heading toward the
 * Player-tagged object, and then dives along that heading at double speed. The object is destroyed
 * about 3 seconds after the dive begins.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyController))]
public class Bat2 : MonoBehaviour
{
    private EnemyController controller;
    private Vector3 upPos;
    private bool moveUp;
    private Vector3 normalizeDir;
    private GameObject player;
    public bool left;

    // Start is called before the first frame update
    void Start()
    {
        controller = GetComponent<EnemyController>();
        upPos = new Vector3(transform.position.x, transform.position.y + 2.5f, transform.position.z);
        moveUp = true;
        // A positive x scale faces the sprite one way and -1 mirrors it; `left` picks between them
        // once, at start.
        if (left)
            transform.localScale = new Vector3(1f, 1f, 1f);
        else
            transform.localScale = new Vector3(-1f, 1f, 1f);
    }

    // Update is called once per frame
    void Update()
    {
        if(GameObject.FindGameObjectWithTag("Player"))
        {
            player = GameObject.FindGameObjectWithTag("Player");
        }
        if (moveUp)
            transform.position = Vector3.MoveTowards(transform.position, upPos, controller.speed * Time.deltaTime);
        else if(!moveUp)
        {
            // The heading was fixed when the climb ended, so the dive is straight and does not
            // track a moving player.
            transform.position += normalizeDir * controller.speed * 2f * Time.deltaTime;
            // Destroy is called on every dive frame. The first call, made as the dive starts, sets
            // the object to go about 3 seconds later.
            Destroy(this.gameObject, 3f);
        }          

        // Exact equality can succeed because MoveTowards lands exactly on the target once the
        // remaining distance is within one step. Without a player the bat hovers at upPos.
        if (transform.position == upPos && player != null)
        {
            normalizeDir = (player.transform.position - transform.position).normalized;
            moveUp = false;
        }
    }
}
