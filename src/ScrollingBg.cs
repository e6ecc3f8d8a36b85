/*
 * Scrolls a background tile left and, once it reaches its target past the left screen edge, spawns
 * the next tile at its right edge and destroys itself. It also sets the static finish flag when no
 * Weapon-tagged object remains, and stops scrolling when SoundManager is gone.
 */
using UnityEngine;

public class ScrollingBg : MonoBehaviour
{
    private BoxCollider2D col;
    private bool isCreated;
    public GameObject background;

    private float speed;

    public static bool finish;

    private void Start()
    {
        finish = false;
        speed = 5;
        col = GetComponent < BoxCollider2D > ();
        isCreated = false;
    }

    private void LateUpdate()
    {
        float leftScreenPointXAsWorld = Camera.main.ScreenToWorldPoint(Vector3.zero).x;

        // The target is the left screen edge minus the tile width: with the edge at x = -10 and a
        // width of 20, the tile moves toward -30 at 5 units per second.
        float newXPos = leftScreenPointXAsWorld - (col.bounds.max.x - col.bounds.min.x);
        transform.position = Vector3.MoveTowards(transform.position, new Vector3(newXPos, transform.position.y), speed * Time.smoothDeltaTime);
        if (transform.position == new Vector3(newXPos, transform.position.y) && !isCreated)
        {
            GameObject bg = Instantiate(background, new Vector3(col.bounds.max.x, col.bounds.min.y), Quaternion.identity);
            bg.name = "Background";
            isCreated = true;
            Destroy(gameObject);
        }
        if(GameObject.FindGameObjectWithTag("Weapon") == null)
        {
            finish = true;
        }
        if(GameObject.Find("SoundManager") == null)
        {
            speed = 0;
        }
    }
}
