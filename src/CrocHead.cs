/*
 * Shows an open jaw for one second after the player leaves the trigger, then closes it. Entering
 * again stops the pending coroutine and shows the closed sprite at once. Update re-enables the box
 * collider whenever it has been switched off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrocHead : MonoBehaviour
{
    public Sprite close, open;

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<SpriteRenderer>().sprite = close;
    }

    // Update is called once per frame
    void Update()
    {
        if(GetComponent<BoxCollider2D>().enabled == false)
        {
            GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            GetComponent<SpriteRenderer>().sprite = close;
            // StopCoroutine with a name only stops coroutines started by that name, which matches
            // StartCoroutine("Close").
            StopCoroutine("Close");
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            StartCoroutine("Close");
        }
    }

    IEnumerator Close()
    {
        GetComponent<SpriteRenderer>().sprite = open;
        yield return new WaitForSeconds(1f);
        GetComponent<SpriteRenderer>().sprite = close;
    }
}
