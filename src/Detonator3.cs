/*
 * On a "Hit", swaps to the detonated sprite and sets disableChange. After 0.2 seconds it sets the
 * static canPush flag, so Update drags dino toward target at 7 units per second. When the tagged
 * player stands exactly on finalTarget, its Fred script and animator are re-enabled and canPush is
 * cleared, which ends the push. canPush and disableChange are static and shared by every instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Detonator3 : MonoBehaviour
{
    public GameObject dino, target, finalTarget;
    GameObject player;
    public static bool canPush, disableChange;
    public Sprite idle;
    public Sprite detonated;

    // Start is called before the first frame update
    void Start()
    {
        disableChange = false;
        GetComponent<SpriteRenderer>().sprite = idle;
    }

    // Update is called once per frame
    void Update()
    {
        if (canPush == true)
        {
            dino.transform.position = Vector3.MoveTowards(dino.transform.position, target.transform.position, 7f * Time.deltaTime);
        }

        // player control after it reaches stone device
        if(GameObject.FindGameObjectWithTag("Player"))
        {
            player = GameObject.FindGameObjectWithTag("Player");
            if (player.transform.position == finalTarget.transform.position)
            {
                player.GetComponent<Fred>().enabled = true;
                player.GetComponent<Animator>().enabled = true;
                canPush = false;
            }
        }
    }

    // hit
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Hit")
        {
            GetComponent<SpriteRenderer>().sprite = detonated;
            StartCoroutine("Push");
            disableChange = true;
        }
    }

    // push dino with little delay
    IEnumerator Push()
    {
        yield return new WaitForSeconds(0.2f);
        canPush = true;
    }
}
