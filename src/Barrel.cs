/*
 * Breaks the barrel when a trigger tagged "Hit" or "Projectile" enters. It spawns a hit effect
 * that is removed after 0.3 seconds, hides the barrel's collider and sprite, plays the clip,
 * spawns obj in its place and destroys the barrel after one second. Projectiles are also destroyed
 * on contact.
 */
using UnityEngine;

public class Barrel : MonoBehaviour
{
    public GameObject obj;
    public GameObject hitEffect;
    public AudioClip clip;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // when hit is enter into barrel area ,, destroy the barrel , play audio clip , play hit animation effect and create the object
        if (collision.gameObject.tag == "Hit" || collision.gameObject.tag == "Projectile")
        {
            GameObject _hitEffect = Instantiate(hitEffect, transform.position, Quaternion.identity);
            Destroy(_hitEffect, 0.3f);
            // hide the barrel
            GetComponent<BoxCollider2D>().enabled = false;
            GetComponent<SpriteRenderer>().enabled = false;

            // The barrel is hidden rather than destroyed at once, so its AudioSource lives on for
            // the one-second delay while the clip plays.
            GetComponent<AudioSource>().PlayOneShot(clip);
            // create the object
            Instantiate(obj, transform.position, Quaternion.identity);
            Destroy(gameObject, 1f);
        }

        if (collision.gameObject.tag == "Projectile")
        {
            Destroy(collision.gameObject);
        }
    }
}
