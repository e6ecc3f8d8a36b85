/*
 * Copies PlayerManager's height onto this object every frame and keeps the object's own x.
 */
using UnityEngine;

public class VerticalFollowTarget : MonoBehaviour
{
    private GameObject target;

    // Start is called before the first frame update
    void Start()
    {
        target = GameObject.Find("PlayerManager");
    }

    // Update is called once per frame
    void Update()
    {
        // The two-argument Vector3 constructor sets z to 0.
        transform.position = new Vector3(transform.position.x, target.transform.position.y);
    }
}
