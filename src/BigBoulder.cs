/*
 * Keeps a boulder idle until a downward probe 4 units to its right finds the player. It then rolls
 * at 3 units per second in its facing direction and falls while no ground lies under its trailing
 * corner. Wall probes flip its facing. Once it sinks to y = -6 it is locked there for good, with
 * animation off, drawn behind, and retagged and re-layered as ground. tempCol is shown for 2
 * seconds the first time rolling starts on the ground.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BigBoulder : MonoBehaviour
{
    private bool grounded;
    private bool wallFoundRight;
    private bool wallFoundLeft;
    private BoxCollider2D col;
    private Animator anim;
    private SpriteRenderer renderer;
    private float speed;
    public GameObject tempCol;
    private bool tempColShown;
    private bool lockBoulder;

    // Start is called before the first frame update
    void Start()
    {
        lockBoulder = false;
        speed = 0f;
        tempColShown = false;
        tempCol.SetActive(false);
        anim = GetComponent<Animator>();
        col = GetComponent<BoxCollider2D>();
        renderer = GetComponent<SpriteRenderer>();
        anim.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {  
        // Raycast check which direction to go
        bool right = Physics2D.Raycast(new Vector3(transform.position.x + 4f, transform.position.y), Vector2.down, 5f, LayerMask.GetMask("Player"));
        // The probe starts 4 units right of the pivot and casts 5 units down. Nothing resets speed
        // to 0 except the lock, so one detection starts the boulder for good.
        if (right && !lockBoulder)
            speed = 3f;

        // Check if on ground
        if (transform.localScale.x == 1f)
            grounded = Physics2D.Raycast(new Vector3(col.bounds.min.x, col.bounds.min.y), Vector2.down, 0.01f, LayerMask.GetMask("Ground"));
        else
            grounded = Physics2D.Raycast(new Vector3(col.bounds.max.x, col.bounds.min.y), Vector2.down, 0.01f, LayerMask.GetMask("Ground"));
        // Ground is probed under the trailing bottom corner, the left one when facing right, so
        // the boulder rolls on until that corner leaves the edge. Walls are probed 0.01 units out
        // from each side at mid-height.
        wallFoundRight = Physics2D.Raycast(new Vector2(col.bounds.max.x, col.bounds.center.y), Vector2.right, 0.01f, LayerMask.GetMask("Ground"));
        wallFoundLeft = Physics2D.Raycast(new Vector2(col.bounds.min.x, col.bounds.center.y), Vector2.left, 0.01f, LayerMask.GetMask("Ground"));
       
        // A wall on the right turns the boulder left, and a wall on the left turns it right.
        if(wallFoundRight)
            transform.localScale = new Vector3(-1f, 1f, 1f);
        if(wallFoundLeft)
            transform.localScale = new Vector3(1f, 1f, 1f);

        // Falling uses speed too, so before the trigger (speed 0) the boulder hangs in place even
        // with no ground under it.
        if (!grounded)
        {
            transform.Translate(Vector2.down * speed * Time.deltaTime);            
        }
        else if(grounded)
        {
            // Only the first grounded frame after triggering starts EnableCol; later frames just
            // keep the animator on.
            if(speed ==3f && !lockBoulder)
            {
                anim.enabled = true;
                if (!tempColShown)
                {
                    StartCoroutine("EnableCol");
                    tempColShown = true;
                }
            }
            

            // A scale of exactly 1 rolls right. Any other value, including the -1 set by a right
            // wall, rolls left.
            if(transform.localScale.x == 1f)
                transform.Translate(Vector2.right * speed * Time.deltaTime);
            
            
            else
                transform.Translate(Vector2.left * speed * Time.deltaTime);
        }
        // Once y reaches -6 or lower the lock is permanent.
        if (transform.position.y <= -6)
            lockBoulder = true;
        // While locked, each frame zeroes speed, snaps y to -6 and z to 0, stops the animation,
        // sorts the sprite behind at -10, and sets layer 8 with the Ground tag.
        if(lockBoulder)
        {
            speed = 0f;
            transform.position = new Vector3(transform.position.x, -6f, 0f);
            anim.enabled = false;
            renderer.sortingOrder = -10;
            gameObject.layer = 8;
            gameObject.tag = "Ground";
        }
    }

    IEnumerator EnableCol()
    {
        tempCol.SetActive(true);
        yield return new WaitForSeconds(2f);
        tempCol.SetActive(false);
    }
}
