/*
 * Runs a resettable wheel trap on the first child, which carries StoneWheel2. Until hit, Update
 * holds the wheel still with the idle sprite, its animator off, its colliders on and passengerMask
 * set to the Player layer. After a "Hit", the wheel drops at 5 units per second until grounded.
 * RollDelay then waits half a second and rolls it right at 3. Riders have velocity.x pinned to 5,
 * and the ride ends once the player's left edge passes the wheel's right edge less 0.1. When
 * theWheel falls below y -8, it is moved back to its start position and the device returns to
 * idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Detonator4 : MonoBehaviour
{
    public Sprite idle;
    public Sprite detonated;

    Vector3 wheelStartPos;
    bool isDetonated, allowRoll;

    bool wheelRolling;
    StoneWheel2 wheel;

    public GameObject theWheel;

    // Start is called before the first frame update
    void Start()
    {
        wheelRolling = false;
        allowRoll = false;
        isDetonated = false;
        // Recorded once so the reset below can put theWheel back where it started.
        wheelStartPos = transform.GetChild(0).transform.position;
        wheel = transform.GetChild(0).GetComponent<StoneWheel2>();
    }

    // Update is called once per frame
    void Update()
    {
        if(isDetonated == false)
        {
            GetComponent<SpriteRenderer>().sprite = idle;
            wheel.move = Vector3.zero;
            allowRoll = false;
            wheelRolling = false;
            transform.GetChild(0).GetComponent<Animator>().enabled = false;
            transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = true;
            theWheel.transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = true;
            wheel.passengerMask = LayerMask.GetMask("Player");
        }
        else if(isDetonated == true)
        {
            GetComponent<SpriteRenderer>().sprite = detonated;
            if (wheel.grounded == false)
            {
                transform.GetChild(0).GetComponent<Animator>().enabled = false;
                wheel.move = new Vector3(0f, -5f, 0f);
            }
            else if (wheel.grounded == true && allowRoll == false)
            {
                // allowRoll stops RollDelay from starting again on later grounded frames; the idle
                // branch clears it for the next cycle.
                StartCoroutine("RollDelay");
                allowRoll = true;
            }
        }

        if (wheelRolling == true && Fred.onWheel == true)
        {
            Fred.velocity.x = 5f;
            Fred.moveSpeed = 0.1f;
        }
        if (wheelRolling == true && Barney.onWheel == true)
        {
            Barney.velocity.x = 5f;
            Barney.moveSpeed = 0.1f;
        }

        if (GameObject.FindGameObjectWithTag("Player") != null && GameObject.FindGameObjectWithTag("Player").GetComponent<BoxCollider2D>().bounds.min.x > transform.GetChild(0).GetComponent<BoxCollider2D>().bounds.max.x - 0.1f && wheelRolling == true)
        {
            transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = false;
            Fred.onWheel = false;
            Barney.onWheel = false;
            theWheel.transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = false;
            wheel.passengerMask = 0;
        }

        if (wheelRolling == true)
        {
            if (theWheel.transform.position.y < -8f)
            {
                // Clearing isDetonated sends the next frame through the idle branch, which
                // restores the sprite, colliders and passengerMask so the device can be hit again.
                isDetonated = false;
                theWheel.transform.position = wheelStartPos;
                wheelRolling = false;
            }
        }
    }

    // detonated the device
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Hit")
        {
            isDetonated = true;
        }
    }

    IEnumerator RollDelay()
    {
        // Holds the wheel still during the half-second pause after it lands.
        wheel.move = Vector3.zero;
        yield return new WaitForSeconds(0.5f);
        wheelRolling = true;
        transform.GetChild(0).GetComponent<Animator>().enabled = true;
        wheel.move = new Vector3(3f, 0f, 0f);
    }
}
