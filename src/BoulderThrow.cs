/*
 * Runs as a boulder thrower when creator is set, or as a thrown boulder when it is not. A creator
 * waits two seconds, then throws one random boulder at a time, leftward and upward, and is
 * destroyed after 60 seconds. A boulder hit by a projectile spawns every prefab in its array and
 * removes itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoulderThrow : MonoBehaviour
{
    public bool creator;
    public Rigidbody2D[] boulder;
    private bool isCreated;

    private bool canStart;

    public AudioClip clip;

    private void Start()
    {
        canStart = false;
        // Starting true blocks throws until StartDelay clears it two seconds later.
        isCreated = true;
        
        StartCoroutine("StartDelay");

        if (creator)
        {
            Destroy(gameObject, 60);
        }
    }

    private void Update()
    {
        if (creator && canStart && !isCreated)
        {
            StartCoroutine("Throw");
            // Stops a new Throw every frame; Throw clears it at its end, so throws run one after
            // another.
            isCreated = true;
        }
    }

    // Start boulder throwing 
    private IEnumerator StartDelay()
    {
        yield return new WaitForSeconds(2);
        canStart = true;
        isCreated = false;
    }

    // Throw boulder with random wait time
    private IEnumerator Throw()
    {
        yield return new WaitForSeconds(Random.Range(1, 10));
        // Integer Random.Range excludes its upper bound, so this picks boulder[0] or boulder[1],
        // and the wait above is 1 to 9 seconds.
        Rigidbody2D shootObject = Instantiate(boulder[Random.Range(0, 2)], transform.position, Quaternion.identity);
        shootObject.AddForce(new Vector2(Random.Range(-450, -250), Random.Range(300, 500)));
        Destroy(shootObject.gameObject, 2);
        isCreated = false;
    }

    // Destroy boulder and create new ones if the boulder is hit by a projectile
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(!creator && collision.gameObject.tag == "Projectile")
        {
            for (int i = 0; i < boulder.Length; i++)
            {
                Instantiate(boulder[i], transform.position, Quaternion.identity);
            }

            Destroy(collision.gameObject);
            GetComponent<AudioSource>().PlayOneShot(clip);
            GetComponent<Collider2D>().enabled = false;
            GetComponent<SpriteRenderer>().enabled = false;
            // The delay leaves time for the clip to play after the boulder is hidden.
            Destroy(gameObject, 0.5f);
        }
    }
}
