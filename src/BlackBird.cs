/*
 * Moves the enemy toward a point 0.5 units right of and 0.5 units above its start, re-aiming at
 * the Player-tagged object on every frame. On reaching that point it dives along the last heading
 * at triple speed and is destroyed about 5 seconds later.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyController))]
public class BlackBird : MonoBehaviour
{
    private EnemyController controller;
    private Animator anim;
    private bool canDive;
    private Vector3 startPos;
    private Vector3 risePos;
    private Vector3 normalizeDir;
    private GameObject target;

    // Start is called before the first frame update
    void Start()
    {
        canDive = false;
        controller = GetComponent<EnemyController>();
        anim = GetComponent<Animator>();
        startPos = transform.position;
        // The two-argument constructor sets z to 0. For example, a start of (2, 1) gives a rise
        // point of (2.5, 1.5, 0).
        risePos = new Vector3(startPos.x + 0.5f, startPos.y + 0.5f);

    }

    // Update is called once per frame
    void Update()
    {
        if (controller.allowMovement)
        {
            anim.SetTrigger("fly");
            if (!canDive)
            {
                // The heading is refreshed on every climbing frame, so the dive follows where the
                // player was on the last frame before arrival.
                target = GameObject.FindGameObjectWithTag("Player");
                normalizeDir = (target.transform.position - transform.position).normalized;
                transform.position = Vector3.MoveTowards(transform.position, risePos, controller.speed * Time.deltaTime);
            }
            else if (canDive)
            {
                transform.position += normalizeDir * controller.speed * 3f * Time.deltaTime;
                Destroy(this.gameObject, 5f);
            }

            // MoveTowards lands exactly on risePos, so this equality holds on the arrival frame
            // and switches the bird to diving for good.
            if (transform.position == risePos)
                canDive = true;
        }      
    }
}
