/*
 * When hit, shows the detonated sprite and makes the holder's body dynamic so it falls. A second
 * later it starts the wheel's animator and sets StoneWheel moving down and right. Each frame, rays
 * from the first two children look for objects named "wheelDir" to redirect the wheel. The first
 * sets level rolling at 3, and the second launches the wheel at (5, 5) and then lowers move.y by
 * 2.5 per second. While the wheel rolls, a player on it has velocity.x forced to 5. Once the
 * player's left edge passes the wheel's right edge less 0.1, both characters' onWheel flags and
 * the wheel colliders are cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Detonator1 : MonoBehaviour
{
    public GameObject wheel, holder;
    public Sprite idle, detonated;

    bool decreaseSpeed, wheelRolling;

    // Start is called before the first frame update
    void Start()
    {
        wheelRolling = false;
        decreaseSpeed = false;
        GetComponent<SpriteRenderer>().sprite = idle;
        wheel.GetComponent<Animator>().enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        // stop the wheel when it reaches the holder
        if (GameObject.FindGameObjectWithTag("Player") != null)
        {
            // wheelRolling gates this, so nothing is cleared before the wheel is released.
            if (GameObject.FindGameObjectWithTag("Player").GetComponent<BoxCollider2D>().bounds.min.x >= wheel.GetComponent<BoxCollider2D>().bounds.max.x - 0.1f && wheelRolling == true)
            {
                wheel.GetComponent<BoxCollider2D>().enabled = false;
                Fred.onWheel = false;
                Barney.onWheel = false;
                wheel.transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = false;
                wheel.GetComponent<StoneWheel>().passengerMask = 0;
            }
        }

        // wheel direction change
        RaycastHit2D hit1 = Physics2D.Raycast(transform.GetChild(0).transform.position, Vector3.up, 1f);

        if (hit1.collider != null)
        {
            if (hit1.collider.name == "wheelDir")
            {
                wheel.GetComponent<StoneWheel>().move = new Vector3(3f, 0);
            }
        }

        RaycastHit2D hit2 = Physics2D.Raycast(transform.GetChild(1).transform.position, Vector3.up, 1f);

        if (hit2.collider != null)
        {
            if (hit2.collider.name == "wheelDir")
            {
                wheel.GetComponent<StoneWheel>().move = new Vector3(5f, 5f);
                decreaseSpeed = true;
            }
        }

        if (decreaseSpeed == true)
        {
            // Starting from move.y 5 at 2.5 per second, vertical speed reaches zero after 2
            // seconds and keeps falling, with no lower limit here.
            wheel.GetComponent<StoneWheel>().move.y -= 2.5f * Time.deltaTime;
        }

        if(wheelRolling == true && Fred.onWheel == true)
        {
            Fred.velocity.x = 5f;
            Fred.moveSpeed = 0.1f;
        }
        if (wheelRolling == true && Barney.onWheel == true)
        {
            Barney.velocity.x = 5f;
            Barney.moveSpeed = 0.1f;
        }
    }

    // hit to stone detoonator ,make wheel rolling with delay
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Hit" && !wheelRolling)
        {
            GetComponent<SpriteRenderer>().sprite = detonated;
            holder.GetComponent<Rigidbody2D>().isKinematic = false;
            StartCoroutine("ReleaseWheel");
        }
    }

    IEnumerator ReleaseWheel()
    {
        yield return new WaitForSeconds(1f);
        wheel.GetComponent<Animator>().enabled = true;
        wheel.GetComponent<StoneWheel>().move = new Vector3(3f, -3f);
        wheelRolling = true;
    }
}
