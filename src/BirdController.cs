/*
 * Controls the player in a flying stage with a gravity-free Rigidbody2D. While hearts remain, its
 * velocity is input times speed. Once ScrollingBg.finish is set, it instead flies right at 5
 * units/s with the child collider off. Shots are single projectiles tracked by the GameObject name
 * "Projectile". Enemy triggers cost a heart and run a damage-then-blink cycle. When hearts reach
 * zero, a one-time death branch saves the reduced life count, drops the bird and reloads the scene
 * after a fade. Each frame the edge objects leftCol and rightCol are moved to the camera's
 * corners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BirdController : MonoBehaviour
{
    
    private float speed;
    public GameObject leftCol;
    public GameObject rightCol;
    public GameObject fadeScreen;
    
    private Rigidbody2D rb;
    public Rigidbody2D projectile;
    private Rigidbody2D obj;
    public Sprite idle;
    public Sprite shoot;
    public Sprite damage;
    private SpriteRenderer rend;
    private SpriteRenderer childRend;
    private bool damaged;
    private BoxCollider2D col;
    public Joystick joystick;
    public AudioClip hitClip;
    public AudioClip damagedClip;
    private AudioSource source;
    private Vector2 input;
    /// <summary>
    /// Guards the death branch so the life loss, save and Death coroutine happen only once.
    /// </summary>
    private bool isDead;

    // Start is called before the first frame update
    void Start()
    {
        fadeScreen.SetActive(false);
        isDead = false;
        source = GetComponent<AudioSource>();
        HitButton.hitting = false;
        damaged = false;
        speed = 2;
        rend = GetComponent<SpriteRenderer>();
        // Child 1 carries the second sprite and a BoxCollider2D; child 0 serves as the shot spawn
        // point.
        childRend = transform.GetChild(1).GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();
        col = GetComponent<BoxCollider2D>();
        col.enabled = true;
        rb.gravityScale = 0f;
        rend.sprite = idle;
    }

    // Update is called once per frame
    void Update()
    {
        if (PlayerManager.heartCount > 0)
        {
            input = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));

            //On screen control overwriting keyboard control
            if (joystick.Horizontal > 0.2f)
            {
                input.x = 1;
            }
            if (joystick.Horizontal < -0.2f)
            {
                input.x = -1;
            }
            if (joystick.Vertical > 0.2f)
            {
                input.y = 1;
            }
            if (joystick.Vertical < -0.2f)
            {
                input.y = -1;
            }
        }

        if (PlayerManager.heartCount > 0)
        {
            if (!ScrollingBg.finish)
            {
                rb.velocity = input * speed;
            }
            else if (ScrollingBg.finish)
            {
                transform.GetChild(1).GetComponent<BoxCollider2D>().enabled = false;
                rb.velocity = Vector2.right * 5f;
            }
        }
        else if (!isDead)
        {
          
            // Runs once per death. It takes a life, writes it to SaveManager, saves, disables the
            // child collider and pushes the bird down-right at (2, -4).
            StartCoroutine("Death");
            
            SaveManager saveManager = GameObject.Find("PlayerManager").GetComponent<SaveManager>();
            Controller2D.lifeCount -= 1;          

            saveManager.lifeCount = Controller2D.lifeCount;
            SaveData.SaveGame(saveManager);

            transform.GetChild(1).GetComponent<BoxCollider2D>().enabled = false;
           
            rb.velocity = new Vector2(2, -4f);
            isDead = true;
        }

        if (Input.GetKeyDown(KeyCode.Z) || HitButton.hitting)
        {
            if (!damaged)
            {
                 // Naming the clone "Projectile" is what lets GameObject.Find enforce one shot at
                 // a time and remove it later.
                 if (GameObject.Find("Projectile") == null)
                 {
                    source.PlayOneShot(hitClip);
                    StartCoroutine("ShootDelay");

                    Rigidbody2D shot = Instantiate(projectile, transform.GetChild(0).transform.position, Quaternion.identity);

                    shot.gameObject.name = "Projectile";
                    shot.velocity = Vector3.right * 7;
                 }
                // Clears the on-screen button flag so one press fires once.
                HitButton.hitting = false;
            }
        }

        // Bottom-left (from screen space) and top-right (from viewport space) of the view in world
        // coordinates.
        Vector3 min = Camera.main.ScreenToWorldPoint(Vector3.zero);
        Vector3 max = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, Camera.main.nearClipPlane));
        leftCol.transform.position = min;
        rightCol.transform.position = max;

        if (GameObject.Find("Projectile"))
        {
            // A shot is destroyed once it passes the right edge of the view.
            if (GameObject.Find("Projectile").transform.position.x >= rightCol.transform.position.x)
            {
                Destroy(GameObject.Find("Projectile"));
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Enemy")
        {
            PlayerManager.heartCount -= 1;
            source.PlayOneShot(damagedClip);
            StartCoroutine("DamageCycle");

        }
    }

    /// <summary>
    /// Shows the damage sprite with the main collider off for 0.5 s. The collider stays off through
    /// the blinking, so no further hits land until DoBlinks ends.
    /// </summary>
    IEnumerator DamageCycle()
    {
        damaged = true;
        rend.sprite = damage;
        col.enabled = false;
        yield return new WaitForSeconds(0.5f);
        rend.sprite = idle;
        damaged = false;
        StartCoroutine(DoBlinks(0.5f, 0.03f));

    }

    IEnumerator ShootDelay()
    {
        rend.sprite = shoot;
        yield return new WaitForSeconds(0.3f);
        rend.sprite = idle;
    }

    /// <summary>
    /// Subtracts blinkTime per step. With 0.5 and 0.03, the loop runs 17 times (0.5 - 16*0.03 =
    /// 0.02 is still positive), toggling both renderers, then restores the collider and visibility.
    /// </summary>
    IEnumerator DoBlinks(float duration, float blinkTime)
    {
        while (duration > 0f)
        {
            duration -= blinkTime;

            rend.enabled = !rend.enabled;
            childRend.enabled = !childRend.enabled;
            yield return new WaitForSeconds(blinkTime);
        }
        col.enabled = true;
        rend.enabled = true;
        childRend.enabled = true;
    }

    /// <summary>
    /// Waits 1.5 s, shows the fade screen, waits 1 s more, then reloads the active scene by name.
    /// </summary>
    IEnumerator Death()
    {
        yield return new WaitForSeconds(1.5f);
        fadeScreen.SetActive(true);
        yield return new WaitForSeconds(1f);
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
    }
}
