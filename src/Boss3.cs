/*
 * Runs a stationary boss that, every four seconds, shakes the camera and drops two rocks from
 * random spawn points. A vertical ray along its striking child collider bats back rocks and
 * destroys projectiles that reach it. Damage pauses the cycle through DamageSettings. Update
 * starts Cycle again whenever cycled is false and canStart is set. Rocks touching the boss's
 * trigger hurt it like melee hits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss3 : MonoBehaviour
{
    public GameObject cam;
    public GameObject rock1;
    public GameObject rock2;
    public GameObject hitEffect;
    public GameObject[] rockPos;
    private bool cycled;
    private float minX;
    private float maxY;
    private float minY;
    private Animator anim;
    private bool canBeDamaged;
    private bool damaged;
    private int life;
    private bool canStart;
    private bool deadPlayed;
    public Sprite deathSprite;
    public GameObject jewel;
    public GameObject colBlock;
    public AudioSource themeSource;
    public AudioSource clipSource;
    public AudioClip shakeClip;
    public AudioClip damagedClip;
    public AudioClip deathClip;
    public int[] pickNumber;
    public int odd;

    // Start is called before the first frame update
    void Start()
    {
        // Life starts at 12: Rock and Hit cost 2 and Projectile 1. The child collider's left edge
        // and vertical span are read once here, so the ray in Update stays where the boss started.
        themeSource.enabled = true;
        jewel.SetActive(false);
        deadPlayed = false;
        canStart = false;
        life = 12;
        damaged = false;
        canBeDamaged = true;
        cycled = false;
        anim = GetComponent<Animator>();
        cam.GetComponent<Animator>().enabled = false;
        minX = transform.GetChild(0).GetComponent<BoxCollider2D>().bounds.min.x;
        minY = transform.GetChild(0).GetComponent<BoxCollider2D>().bounds.min.y;
        maxY = transform.GetChild(0).GetComponent<BoxCollider2D>().bounds.max.y;

        StartCoroutine("StartCycle");

  
        if (GameObject.Find("SoundManager") != null)
        {
            Destroy(GameObject.Find("SoundManager"));
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Controller2D.isDead)
        {
            themeSource.enabled = false;
        }

        // Keeps colBlock pinned to the camera's top-right corner every frame.
        colBlock.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(1,1, Camera.main.nearClipPlane));
        // The child's striking collider is enabled only while the current sprite is Boss2_1.
        if (GetComponent<SpriteRenderer>().sprite.name == "Boss2_1")
        {
           
            transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = true;
        }
        else
        {
            transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = false;
        }

        // Cycle and DamageSettings clear cycled when the next round may begin, and this starts
        // exactly one Cycle per clearing.
        if (!cycled && canStart)
        {
            StartCoroutine("Cycle");
            cycled = true;
        }

        Debug.DrawRay(new Vector3(minX, minY), Vector3.up * (maxY - minY), Color.red);
        // Both rays run up the left edge of the child's box from bottom to top, one on the Rock
        // layer and one on Default.
        RaycastHit2D rockHit = Physics2D.Raycast(new Vector3(minX, minY), Vector3.up, (maxY - minY), LayerMask.GetMask("Rock"));
        RaycastHit2D projectileHit = Physics2D.Raycast(new Vector3(minX, minY), Vector3.up, (maxY - minY), LayerMask.GetMask("Default"));
        if (rockHit.collider != null)
        {
            // A rock is sent left at speed 10 only on rounds where Cycle picked an odd value of 1.
            if (rockHit.collider.tag == "Rock" && odd == 1)
            {
                rockHit.collider.transform.gameObject.GetComponent<Rigidbody2D>().gravityScale = 0;
                rockHit.collider.transform.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector3(-10, -1, 0);
                StartCoroutine("CounterHit");
            }
        }

        if(projectileHit.collider != null)
        {
            if(projectileHit.collider.tag == "Projectile")
            {

                Destroy(projectileHit.collider.transform.gameObject);
                StartCoroutine("CounterHit");
                GameObject effect = Instantiate(hitEffect, projectileHit.point, Quaternion.identity);
                Destroy(effect, 0.3f);
            }
        }
        // A Player-layer collider within one unit drives rapidHit, which keeps its last value
        // while damaged.
        if (!damaged)
        {
            bool rapid = Physics2D.OverlapCircle(transform.position, 1f, LayerMask.GetMask("Player"));
            anim.SetBool("rapidHit", rapid);
        }
        anim.SetBool("damaged", damaged);
        // deadPlayed makes this run once. Setting cycled to true and canStart to false stops
        // Update from starting another round, and the camera returns to its rest position in case
        // a shake had moved it.
        if(life <= 0 && deadPlayed == false)
        {
            cycled = true;
            canStart = false;
            themeSource.enabled = false;
            clipSource.PlayOneShot(deathClip);
            GetComponent<SpriteRenderer>().sprite = deathSprite;
            cam.GetComponent<Animator>().enabled = false;
            cam.transform.position = new Vector3(0, 0, -10f);

            anim.enabled = false;
            GetComponent<Rigidbody2D>().isKinematic = false;
            GetComponent<Rigidbody2D>().AddForce(new Vector2(100, 200));
            transform.localScale = new Vector3(1, -1, 1);

            StopCoroutine("Cycle");
            StopCoroutine("CounterHit");
            StopCoroutine("DamageSettings");

            StartCoroutine("EnableJewel");

            deadPlayed = true;
        }
    }

    IEnumerator Cycle()
    {
        // Integer Random.Range excludes its upper bound. So odd comes from pickNumber[0] or [1],
        // rock1 spawns at rockPos 0 to 2 and rock2 at 3 to 6, meaning rockPos needs at least seven
        // entries.
        odd = pickNumber[Random.Range(0, 2)];
        anim.SetBool("hitting", true);
        clipSource.PlayOneShot(shakeClip);
        cam.GetComponent<Animator>().enabled = true;

        Instantiate(rock1, rockPos[Random.Range(0,3)].transform.position, Quaternion.identity);
        Instantiate(rock2, rockPos[Random.Range(3,7)].transform.position, Quaternion.identity);
        yield return new WaitForSeconds(1.5f);

        anim.SetBool("hitting", false);
        cam.GetComponent<Animator>().enabled = false;
        cam.transform.position = new Vector3(0, 0, -10f);
        // With the 1.5 s attack, this makes a four-second round before Update starts the next one.
        yield return new WaitForSeconds(2.5f);
        cycled = false;
    }

    IEnumerator CounterHit()
    {
        anim.SetBool("hitting", true);
        yield return new WaitForSeconds(0.1f);
        anim.SetBool("hitting", false);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag == "Rock" || other.gameObject.tag == "Hit")
        {
            // Clearing canBeDamaged gives three seconds of immunity, restored at the end of
            // DamageSettings.
            if (canBeDamaged)
            {
                clipSource.PlayOneShot(damagedClip);
                life -= 2;
                StartCoroutine("DamageSettings");
                canBeDamaged = false;
            }
        }

        if (other.gameObject.tag == "Projectile")
        {
            if (canBeDamaged)
            {
                clipSource.PlayOneShot(damagedClip);
                life -= 1;
                StartCoroutine("DamageSettings");
                canBeDamaged = false;
            }
        }
    }

    IEnumerator DamageSettings()
    {
        // Cancels any shake and attack in progress. cycled stays true for two seconds so no round
        // starts during the damaged animation, then another second passes before hits count again.
        cam.GetComponent<Animator>().enabled = false;
        cam.transform.position = new Vector3(0, 0, -10f);
        anim.SetBool("hitting", false);
        damaged = true;
        StopCoroutine("Cycle");
        StopCoroutine("CounterHit");
        cycled = true;
        yield return new WaitForSeconds(2);
        damaged = false;
        cycled = false;
        yield return new WaitForSeconds(1);
        canBeDamaged = true;
    }

    IEnumerator StartCycle()
    {
        yield return new WaitForSeconds(1.5f);
        canStart = true;
    }

    IEnumerator EnableJewel()
    {
        yield return new WaitForSeconds(1f);
        jewel.SetActive(true);
    }

}
