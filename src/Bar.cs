/*
 * Switches a hanging bar between a bar state and a walkable platform state, driven by Barney's
 * static hanging and climbing flags. The child's box colliders are enabled only while Barney
 * hangs. Climbing sets the static changeTag and retags the bar "Platform" on layer 8. Once Barney
 * neither hangs nor climbs, Delay restores the "Bar" tag and layer 11 after half a second and
 * clears Barney.onTopOfBar. While changeTag is false, the bar is forced back to "Bar" on layer 11
 * every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bar : MonoBehaviour
{
    BoxCollider2D[] cols;
    bool groundDelay;
    public static bool changeTag;

    // Start is called before the first frame update
    void Start()
    {
        changeTag = false;
        groundDelay = false;
        // Collects every BoxCollider2D on the first child only; the toggling below acts on these.
        cols = transform.GetChild(0).GetComponents<BoxCollider2D>();
    }

    // Update is called once per frame
    void Update()
    {
        if(Barney.hanging == false)
        {
            foreach(BoxCollider2D col in cols)
            {
                col.enabled = false;
            }       
        }
        else if(Barney.hanging == true)
        {
            foreach (BoxCollider2D col in cols)
            {
                col.enabled = true;
            }
        }

        if(Barney.climbing == true)
        {
            changeTag = true;
            transform.gameObject.tag = "Platform";
            gameObject.layer = 8;
        }

        if (Barney.climbing != true && Barney.hanging != true)
        {
            // groundDelay starts Delay only once per release. Hanging or climbing again stops the
            // running delay and clears it, so the next release starts a fresh delay.
            if (!groundDelay)
            {
                StartCoroutine("Delay");
                groundDelay = true;
            }
        }
        else
        {
            StopCoroutine("Delay");
            groundDelay = false;
        }

        if(changeTag == false)
        {
            StopCoroutine("Delay");
            transform.gameObject.tag = "Bar";
            gameObject.layer = 11;
        }
    }

    IEnumerator Delay()
    {
        yield return new WaitForSeconds(0.5f);        
        // change the tag and layer of bar game object
        Barney.onTopOfBar = false;
        transform.gameObject.tag = "Bar";
        gameObject.layer = 11;
    }
}
