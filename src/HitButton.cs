/*
 * On-screen attack button: a press raises the static hitting flag that Fred consumes, and canHit
 * stops a held press from raising it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class HitButton : MonoBehaviour {

	public Sprite normal;
	public Sprite pressed;

    public static bool canHit;
	public static bool hitting;

	// Use this for initialization
	void Start () {
		canHit = true;
		hitting = false;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void EnterHit()
    {
		GetComponent<Image>().sprite = pressed;

        if (canHit)
        {
			hitting = true;
			canHit = false;
		}
	}

	public void ExitHit() 
	{
		GetComponent<Image>().sprite = normal;
        // Release re-arms the button and drops any press Fred has not consumed.
        canHit = true;
		hitting = false;
    }

}
