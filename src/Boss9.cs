using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss9 : MonoBehaviour
{
    private Rigidbody2D rb;
    private Animator anim;
    private Animator camAnim;
    private SpriteRenderer rend;
    private Collider2D col;
    public Rigidbody2D projectile;

    public GameObject lavaPlatform;

    private int jumpCount;
    private int randomShootCount;
    private int currentShootCount;
    private float lavaPlatformStartPosY;

    private bool shuffled;

    public GameObject[] upPos;

    private bool goUp;

    public GameObject hitEffect;
    private bool damaged;
    private int life;

    public static bool isDead;

    public GameObject leftWall;
    public GameObject rightWall;

    public AudioSource themeSource;
    public AudioSource clipSource;
    public AudioClip shootClip;
    public AudioClip damagedClip;
    public AudioClip shakeClip;

    private void Start()
    {
        isDead = false;
        col = GetComponent<Collider2D>();
        rend = GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        camAnim = Camera.main.GetComponent<Animator>();
        camAnim.enabled = false;
        life = 20;
        lavaPlatform.SetActive(false);
        jumpCount = 0;
        currentShootCount = 0;
        randomShootCount = Random.Range(1, 4);
        goUp = false;
        shuffled = false;
        damaged = false;
        lavaPlatformStartPosY = lavaPlatform.transform.position.y;
        themeSource.enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Destry main theme because otherwise it will overlap with final boss music
        if(GameObject.Find("SoundManager"))
        {
            Destroy(GameObject.Find("SoundManager"));
        }

        // If player dies, stop playing boss music
        if (Controller2D.isDead)
        {
            themeSource.enabled = false;
        }

        // Create walls on left and right side of level
        Vector3 leftBottom = Camera.main.ScreenToWorldPoint(Vector3.zero);
        Vector3 rightTop = Camera.main.ViewportToWorldPoint
            (new Vector3(1, 1, Camera.main.nearClipPlane));

        leftWall.transform.position = leftBottom;
        rightWall.transform.position = rightTop;

        // Disable collider if the boss was damaged (so it can't hit the player)
        col.enabled = !damaged;
        
        // Face player if boss isn't dead
        if (GameObject.FindGameObjectWithTag("Player") && life > 0)
        {

            GameObject player = GameObject.FindGameObjectWithTag("Player");
            float offsetX = transform.position.x - player.transform.position.x;
            transform.localScale = new Vector3(offsetX / Mathf.Abs(offsetX) * 1, 1, 1);
        }

        // When the boss goes up, create the flaming bottom under him
        if (goUp)
        {
            rb.gravityScale = 0;
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x,
                upPos[0].transform.position.y), 3 * Time.deltaTime);
            if(transform.position.y == upPos[0].transform.position.y)
            {
                // Make lava platform go where the boss is to show the player where he is
                lavaPlatform.transform.position = Vector3.MoveTowards(lavaPlatform.transform.position,
                    new Vector3(transform.position.x, lavaPlatformStartPosY), 3 * Time.deltaTime);

                // Wait for lava platform to go into situation
                if(!shuffled)
                {
                    StartCoroutine("Shuffle");
                    shuffled = true;
                }
            }

            if(lavaPlatform.transform.position.y < lavaPlatformStartPosY)
            {
                lavaPlatform.SetActive(false);
            }
        }

        if(life <= 0)
        {
            themeSource.enabled = false;
            StopAllCoroutines();
            rend.enabled = true;
            col.enabled = false;
            goUp = false;
            isDead = true;
            anim.SetTrigger("death");
            rb.gravityScale = 1;
            lavaPlatform.SetActive(false);
        }
    }

    // Boss has jumped and collided with a ground object
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.tag == "Ground")
        {
            // The lava platform is at the boss's former position, reset
            lavaPlatform.transform.position = new Vector3(lavaPlatform.transform.position.x, lavaPlatformStartPosY);
            shuffled = false;

            // Shake camera
            if(camAnim.enabled)
            {
                clipSource.PlayOneShot(shakeClip);
                camAnim.SetTrigger("shake");
            }

            // Start jumping or shooting
            anim.SetBool("grounded", true);
 
            if(jumpCount < 2)
            {
                StartCoroutine("JumpDelay");
            }
            else
            {
                StartCoroutine("Shoot");
            }
        }
    }

    // Start jumping with random wait time
    private IEnumerator JumpDelay()
    {
        yield return new WaitForSeconds(Random.Range(1, 3));
        rb.AddForce(Vector2.up * 250);
        jumpCount += 1;
        anim.SetBool("grounded", false);
        camAnim.enabled = true;
    }

    // Start shooting fireball and give it force depending on direction, and after a random number of shots go up
    private IEnumerator Shoot()
    {
        yield return new WaitForSeconds(1);

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        clipSource.PlayOneShot(shootClip);
        Rigidbody2D shootObject = Instantiate(projectile, transform.GetChild(0).transform.position,
            Quaternion.identity);
        anim.SetBool("shooting", true);
        Destroy(shootObject.gameObject, 2);
        currentShootCount += 1;

        float shootDirX = transform.position.x - player.transform.position.x;
        float shootDirY = transform.position.y - player.transform.position.y;

        if (shootDirY > 0)
        {
            shootObject.velocity = new Vector3(shootDirX / Mathf.Abs(shootDirX) * -1, 0) * 5;
        }
        else
        {
            shootObject.velocity = new Vector3(shootDirX / Mathf.Abs(shootDirX) * -1, 0.15f) * 5;
        }

        yield return new WaitForSeconds(0.2f);
        anim.SetBool("shooting", false);
        yield return new WaitForSeconds(1);

        if (currentShootCount <= randomShootCount)
        {
            StartCoroutine("Shoot");
        }
        else
        {
            yield return new WaitForSeconds(1);
            currentShootCount = 0;
            randomShootCount = Random.Range(1, 4);
            jumpCount = 0;
            goUp = true;
            lavaPlatform.SetActive(true);
        }
    }

    // Shuffle boss after it jumped on one of the four platforms
    private IEnumerator Shuffle()
    {
        yield return new WaitForSeconds(2);
        transform.position = upPos[Random.Range(0, 4)].transform.position;
        goUp = false;
        yield return new WaitForSeconds(1);
        anim.SetBool("grounded", false);
        rb.gravityScale = 1;
    }

    // Hit boss if it hasn't been hit yet
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Projectile" && !damaged)
        {
            life -= 1;
            StartCoroutine("Damage");

            // Calculate position of bullet hit
            Vector3 posDiff = collision.transform.position - transform.position;
            Vector3 hitPos = transform.position + posDiff;
            GameObject hitObject = Instantiate(hitEffect, hitPos, Quaternion.identity);

            Destroy(hitObject, 0.3f);
            damaged = true;
        }

        if(collision.gameObject.tag == "Hit" && !damaged)
        {
            life -= 2;
            StartCoroutine("Damage");
            GameObject hitObject = Instantiate(hitEffect, transform.GetChild(0).transform.position, Quaternion.identity);
            Destroy(hitObject, 0.3f);
            damaged = true;
        }
    }

    // Damage animation
    private IEnumerator Damage()
    {
        anim.SetBool("damaged", true);
        yield return new WaitForSeconds(0.2f);
        anim.SetBool("damaged", false);
        StartCoroutine(DoBlinks(0.5f, 0.03f));
    }

    // Blinking sprite
    private IEnumerator DoBlinks(float duration, float blinkTime)
    {
        while (duration > 0f)
        {
            duration -= blinkTime;

            rend.enabled = !rend.enabled;
            yield return new WaitForSeconds(blinkTime);
        }
        rend.enabled = true;
        damaged = false;
    }
}
