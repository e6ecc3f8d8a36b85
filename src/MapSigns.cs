/*
 * Shows a sign's sprite only for finished levels: the object's name is read as a level number and
 * compared with the saved level.
 */
using UnityEngine;

public class MapSigns : MonoBehaviour
{
    private SpriteRenderer rend;

    void Start()
    {
        rend = GetComponent<SpriteRenderer>();

        // With the object named "3", a saved levelNo of 4 shows the sign and 3 hides it; a name
        // that is not a number makes int.Parse throw.
        if (SaveData.LoadGame().levelNo > int.Parse(gameObject.name))
            rend.enabled = true;
        else
            rend.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
