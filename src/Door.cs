/*
 * A door the hero can climb through. inDoor is true while the hero (tag "Player") is inside this
 * trigger and false once he leaves; ControllerManager shows the climb button while it is set. It is
 * static, so Start clears it for each new scene.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
    public static bool inDoor;

    void Start()
    {
        inDoor = false;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            inDoor = true;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            inDoor = false;
        }
    }
}
