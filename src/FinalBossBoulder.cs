/*
 * When touched by a "Weapon" collider, the boulder hides itself and disables its collider. It
 * launches two flames up and to either side, each destroyed after 3 s, and removes itself after 4
 * s.
 */
using UnityEngine;

public class FinalBossBoulder : MonoBehaviour
{
    public Rigidbody2D flame;

    private void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    // Create two flames if hit
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Weapon")
        {
            GetComponent<SpriteRenderer>().enabled = false;
            // Disabling the collider stops later weapon contacts from spawning more flames before
            // destruction.
            GetComponent<Collider2D>().enabled = false;
            Rigidbody2D leftFlame = Instantiate(flame, transform.position, Quaternion.identity);
            leftFlame.AddForce(new Vector2(-70, 350));
            Destroy(leftFlame.gameObject, 3);
            Rigidbody2D rightFlame = Instantiate(flame, transform.position, Quaternion.identity);
            rightFlame.AddForce(new Vector2(70, 350));
            Destroy(rightFlame.gameObject, 3);
            Destroy(gameObject, 4);
        }
    }
}
