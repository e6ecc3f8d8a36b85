/*
 * Follows targetX horizontally, never scrolling left, and follows target vertically, so that the
 * camera view stays inside the right edge of refObj's collider.
 */
using UnityEngine;

public class SurfCam : MonoBehaviour
{
    public GameObject target, targetX, refObj;
    public float yMax;
    public static float xMax;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 camUpperRight = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, Camera.main.nearClipPlane));
        // The collider's right edge minus the view's half-width is the farthest x at which the
        // view's right edge still sits on the collider.
        xMax = refObj.GetComponent<BoxCollider2D>().bounds.max.x - (camUpperRight.x - transform.position.x);
        // The current x is the minimum, so the camera never moves left: with the target at 8 and
        // the camera at 10, the camera stays at 10.
        transform.position = new Vector3(Mathf.Clamp(targetX.transform.position.x, transform.position.x, xMax), Mathf.Clamp(target.transform.position.y, 0, yMax), transform.position.z);       
    }
}
