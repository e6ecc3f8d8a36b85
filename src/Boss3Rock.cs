/*
 * Drives a falling rock that shatters on Ground contact and, when struck by a Hit collider, flies
 * horizontally away from the striker.
 */
using UnityEngine;

public class Boss3Rock : MonoBehaviour
{
    Rigidbody2D rb;
    SpriteRenderer rend;
    public Sprite idle, crushed;
    // Start is called before the first frame update
    void Start()
    {
        rend = GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();
        rend.sprite = idle;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if(other.gameObject.tag == "Ground")
        {
            // With its own and its child's colliders off, the crushed rock no longer collides or
            // triggers, and it is removed after half a second.
            rb.constraints = RigidbodyConstraints2D.FreezeAll;
            GetComponent<CircleCollider2D>().enabled = false;
            transform.GetChild(0).GetComponent<CircleCollider2D>().enabled = false;
            rend.sprite = crushed;
            Destroy(gameObject, 0.5f);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag == "Hit")
        {
            // Without gravity the rock keeps a nearly level course at 10 units per second, moving
            // away from the hitter's x position.
            rb.gravityScale = 0;
            if(other.gameObject.transform.position.x < transform.position.x)
            {
                rb.velocity = new Vector3(10, -1, 0);
            }
            else
            {
                rb.velocity = new Vector3(-10, -1, 0);
            }
        }
    }
}
