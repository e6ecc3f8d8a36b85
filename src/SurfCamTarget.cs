/*
 * Pushes this camera target right at 5 units per second until the player dies, then freezes it,
 * and keeps col at the screen's bottom-left world point.
 */
using UnityEngine;

public class SurfCamTarget : MonoBehaviour
{
    public GameObject col;

    private void Start()
    {

    }

    private void Update()
    {
        if (!Controller2D.isDead)
        {
            GetComponent < Rigidbody2D > ().velocity = new Vector3(5f, 0);
        }
        else
        {
            GetComponent < Rigidbody2D > ().constraints = RigidbodyConstraints2D.FreezeAll;
        }
        Vector3 screenPoint = Camera.main.ScreenToWorldPoint(Vector3.zero);
        col.transform.position = new Vector3(screenPoint.x, screenPoint.y);
    }
}
