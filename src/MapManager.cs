/*
 * On entering the map, destroys any object named SoundManager and clears the surfing flags on Fred
 * and Barney.
 */
using UnityEngine;

public class MapManager : MonoBehaviour
{
    void Start()
    {
        if (GameObject.Find("SoundManager"))
            Destroy(GameObject.Find("SoundManager"));

        Fred.surfing = Barney.surfing = false;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
