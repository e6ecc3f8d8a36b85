/*
 * Projectile that flies at 5 units per second along the direction to the player, fixed when it
 * spawns, and is destroyed within 5 seconds. A Hit trigger reverses only its horizontal direction.
 */
using UnityEngine;

public class MonkeyCoconut : MonoBehaviour
{
    private GameObject target;
    private Vector3 normalizeDir;

    private bool changeDir;

    public GameObject hitEffect;

    public AudioClip deathClip;
    // Start is called before the first frame update
    void Start()
    {
        changeDir = false;
        target = GameObject.FindGameObjectWithTag("Player");
        normalizeDir = (target.transform.position - transform.position).normalized;
    }

    // Update is called once per frame
    void Update()
    {
        if (!changeDir)
        {
            transform.position += normalizeDir * 5f * Time.deltaTime;
        }
        else
        {
            // Example: a direction of (-0.8, -0.6) becomes (0.8, -0.6), keeping the downward part.
            transform.position += new Vector3(-normalizeDir.x, normalizeDir.y) * 5f * Time.deltaTime;
        }
        

        // Called every frame; the schedule made on the first frame decides when it is removed.
        Destroy(gameObject, 5f);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Hit")
        {
            GetComponent<AudioSource>().PlayOneShot(deathClip);
            changeDir = true;

            GameObject tempHit = Instantiate(hitEffect, transform.position, Quaternion.identity);
            Destroy(tempHit, 0.3f); 
        }
    }
}
