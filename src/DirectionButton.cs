/*
 * On-screen arrows: UI pointer events call the Enter and Exit methods, which hold static flags and
 * swap the pressed sprite. Fred and SurfBoard read those flags each frame.
 */
using UnityEngine;
using UnityEngine.UI;

//This is the UI button for the direction button
public class DirectionButton : MonoBehaviour
{
    public static bool dirLeft;
    public static bool dirRight;
    public static bool dirUp;

    public Sprite dirLeftNormal;
    public Sprite dirLeftPressed;
    public Sprite dirRightNormal;
    public Sprite dirRightPressed;
    /// <summary>
    /// Element 0 is the left arrow image and element 1 the right; the up arrow has no sprite swap.
    /// </summary>
    public Image[] buttons;
	
    // Use this for initialization
    void Start()
    {
        // Cleared on start because static flags survive scene loads.
        dirUp = dirRight = dirLeft = false;
        buttons[0].sprite = dirLeftNormal;
        buttons[1].sprite = dirRightNormal;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void DirLeftEnter()
    {
        dirLeft = true;
        buttons[0].sprite = dirLeftPressed;
    }

    public void DirLeftExit()
    {
        dirLeft = false;
        buttons[0].sprite = dirLeftNormal;
    }

    public void DirRightEnter()
    {
        dirRight = true;
        buttons[1].sprite = dirRightPressed;
    }

    public void DirRightExit()
    {
        dirRight = false;
        buttons[1].sprite = dirRightNormal;
    }

    public void DirUpEnter()
    {
        dirUp = true;
    }

    public void DirUpExit()
    {
        dirUp = false;
    }
}
