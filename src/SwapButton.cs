using UnityEngine;
using UnityEngine.UI;
public class SwapButton : MonoBehaviour
{
    public Sprite normal;
    public Sprite pressed;
    Image image;
    bool canSwap;
    public static bool swap;
    // Start is called before the first frame update
    void Start()
    {
        image = GetComponent<Image>();
        canSwap = true;
        swap = false;
        image.sprite = normal;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void SwapEnter()
    {
        image.sprite = pressed;
        if (canSwap)
        {
            swap = true;
            canSwap = false;
        }
    }
    public void SwapExit()
    {
        image.sprite = normal;
        canSwap = true;
        swap = false;
    }
}
