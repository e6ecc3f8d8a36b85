/*
 * The entry to a boss arena. On the hero's first entry into this trigger it turns the main
 * camera's CinemachineBrain off and moves the camera onto this object, keeping its z, as BonusStage
 * does for the bonus room, so the camera stays on the arena. It then sets startFight, which the
 * boss reads once and clears to begin the fight. Start clears the static for each new scene.
 */
using Cinemachine;
using UnityEngine;

public class LockCamera : MonoBehaviour
{
    public static bool startFight;

    // Set on the first entry, so walking out and back in does not restart the fight.
    private bool locked;

    void Start()
    {
        startFight = false;
        locked = false;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player" && !locked)
        {
            locked = true;
            Camera.main.GetComponent<CinemachineBrain>().enabled = false;
            Camera.main.transform.position = new Vector3(transform.position.x, transform.position.y, Camera.main.transform.position.z);
            startFight = true;
        }
    }
}
