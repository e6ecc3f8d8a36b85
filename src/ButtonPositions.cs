/*
 * Moves the on-screen control buttons to wherever the pointer is, with one public method per
 * button. Each method converts the current mouse position to world space through the main camera
 * and stores it in a shared static field. It then places its button there on the z = 0 plane and
 * clears ButtonPrefs.saved, so the settings screen treats the layout as changed and warns before
 * leaving.
 */
using UnityEngine;

public class ButtonPositions : MonoBehaviour
{
    [Header("Game Buttons")]
    public GameObject leftDir;
    public GameObject rightDir, upDir, swap, jump, hit;
    /// <summary>
    /// Static, so the last placed positions are shared by every instance and readable without a
    /// reference; unlike the button transforms, they keep the z value that came from the camera
    /// conversion.
    /// </summary>
    public static Vector3 leftDirPos, rightDirPos, upDirPos, swapPos, jumpPos, hitPos;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void LeftDirPos()
    {
        // Input.mousePosition has z 0, so the converted point sits at the camera's own depth; the
        // next line drops that z so the button stays on the z = 0 plane.
        leftDirPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        leftDir.transform.position = new Vector3(leftDirPos.x, leftDirPos.y, 0f);
        ButtonPrefs.saved = false;
    }

    public void RightDirPos()
    {
        rightDirPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        rightDir.transform.position = new Vector3(rightDirPos.x, rightDirPos.y, 0f);
        ButtonPrefs.saved = false;
    }

    public void UpDirPos()
    {
        upDirPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        upDir.transform.position = new Vector3(upDirPos.x, upDirPos.y, 0f);
        ButtonPrefs.saved = false;
    }

    public void SwapPos()
    {
        swapPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        swap.transform.position = new Vector3(swapPos.x, swapPos.y, 0f);
        ButtonPrefs.saved = false;
    }

    public void JumpPos()
    {
        jumpPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        jump.transform.position = new Vector3(jumpPos.x, jumpPos.y, 0f);
        ButtonPrefs.saved = false;
    }

    public void HitPos()
    {
        hitPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        hit.transform.position = new Vector3(hitPos.x, hitPos.y, 0f);
        ButtonPrefs.saved = false;
    }
}
