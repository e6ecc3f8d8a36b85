/*
 * At start, places this object at the negated world position of the camera's top-right viewport
 * corner.
 */
using UnityEngine;

public class ScaleWithCamera : MonoBehaviour
{
    private void Start()
    {
        Vector3 topRightCorner = new Vector3(1, 1, Camera.main.nearClipPlane);
        Vector3 topRightCornerVector = Camera.main.ViewportToWorldPoint(topRightCorner);
        transform.position = new Vector3(-topRightCornerVector.x, -topRightCornerVector.y, 0);
    }

    private void Update()
    {

    }
}
