/*
 * Handles the on-screen jump button. Pressing swaps its sprite, plays a jump sound suited to the
 * current ground and character, and raises the static scaleJump flag; releasing clears the flag
 * and cuts a rising jump short. The static canJump flag limits each press to a single jump signal
 * until the button is released.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JumpButton : MonoBehaviour
{
    public Sprite normal;
    public Sprite pressed;
    public static bool scaleJump;
    public static bool canJump;
    public AudioClip jumpClip;
    public AudioClip jumpHighClip;
    // Start is called before the first frame update
    void Start()
    {
        canJump = true;
        scaleJump = false;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void EnterJump()
    {
        GetComponent<Image>().sprite = pressed;
        // canJump is true at start and after every release. DisableJump clears it shortly after a
        // press, so holding the button does not re-trigger.
        if (canJump)
        {
            // Without a SurfBoard object, the sound plays only when the player's Controller2D
            // reports ground below; with one, it depends on SurfBoard.grounded.
            if(GameObject.Find("SurfBoard") == null)
            {
                if (GameObject.FindGameObjectWithTag("Player").GetComponent<Controller2D>().collisions.below)
                {
                    if (GameObject.Find("Fred"))
                    {
                        if(!Fred.canJumpHigh)
                        {
                            GetComponent<AudioSource>().PlayOneShot(jumpClip);
                        }
                        else
                        {
                            GetComponent<AudioSource>().PlayOneShot(jumpHighClip);
                        }
                        
                    }
                    else if (GameObject.Find("Barney"))
                    {
                        if (!Barney.canJumpHigh)
                        {
                            GetComponent<AudioSource>().PlayOneShot(jumpClip);
                        }
                        else
                        {
                            GetComponent<AudioSource>().PlayOneShot(jumpHighClip);
                        }
                    }
                    
                }
            }
            else if (GameObject.Find("SurfBoard") && SurfBoard.grounded)
            {
                GetComponent<AudioSource>().PlayOneShot(jumpClip);
            }
            scaleJump = true;
            StartCoroutine("DisableJump");
        }
        // A press while in water and falling plays the jump clip even when canJump is false.
        if(GameObject.Find("Fred") && Fred.inWater && Fred.velocity.y < 0)
        {
            GetComponent<AudioSource>().PlayOneShot(jumpClip);
        }
        if (GameObject.Find("Barney") && Barney.inWater && Barney.velocity.y < 0)
        {
            GetComponent<AudioSource>().PlayOneShot(jumpClip);
        }
    }
    public void ExitJump()
    {
        GetComponent<Image>().sprite = normal;
        scaleJump = false;
        canJump = true;
        Fred.hang = false;
        Barney.hang = false;
        // Caps an upward velocity at minJumpVelocity to give a shorter jump; for example, 12
        // becomes 5 if minJumpVelocity is 5. Barney is checked only when Fred's velocity is not
        // above Fred's minimum.
        if (Fred.velocity.y > Fred.minJumpVelocity)
        {
            Fred.velocity.y = Fred.minJumpVelocity;

        }
        else if (Barney.velocity.y > Barney.minJumpVelocity)
        {
            Barney.velocity.y = Barney.minJumpVelocity;
        }

    }

    IEnumerator DisableJump()
    {
        
        // The short wait defers clearing canJump until at least the next frame.
        yield return new WaitForSeconds(0.001f);
        canJump = false;
    }
}
