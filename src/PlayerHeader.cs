using UnityEngine;
using UnityEngine.UI;
public class PlayerHeader : MonoBehaviour
{
    public Sprite fred;
    public Sprite barney;
    public Sprite bird;
    Image image;
    // Start is called before the first frame update
    void Start()
    {
        image = GetComponent<Image>();
        image.sprite = fred;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameObject.Find("Fred"))
        {
            image.sprite = fred;
        }
        else if (GameObject.Find("Barney"))
        {
            image.sprite = barney;
        }
        else if (GameObject.Find("TheBird"))
        {
            image.sprite = bird;
        }
    }
}
