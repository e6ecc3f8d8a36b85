/*
 * Toggles sound fully on or off through AudioListener.volume, while Update keeps the button's
 * normal and pressed sprites in step with the volume.
 */
using UnityEngine;
using UnityEngine.UI;
public class SoundButton : MonoBehaviour
{
    bool soundOn;
    public Sprite soundOnSprite;
    public Sprite soundOffSprite;
    public Sprite soundOnPressed;
    public Sprite soundOffPressed;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        SpriteState spriteState = GetComponent<Button>().spriteState;

        // Only a volume of exactly 0 or 1 changes the sprites; any other value leaves them as they
        // were.
        if (AudioListener.volume == 0)
        {
            GetComponent<Image>().sprite = soundOffSprite;
            spriteState.pressedSprite = soundOffPressed;
        }
        else if (AudioListener.volume == 1)
        {
            GetComponent<Image>().sprite = soundOnSprite;
            spriteState.pressedSprite = soundOnPressed;
        }

        // SpriteState is a struct, so the edited copy must be assigned back.
        GetComponent<Button>().spriteState = spriteState;
    }
    public void Sound()
    {
        // Decides from the current sprite rather than the volume, so it does nothing until Update
        // has set one of the two sprites.
        if (GetComponent<Image>().sprite == soundOffSprite)
        {
            AudioListener.volume = 1;
        }
        else if (GetComponent<Image>().sprite == soundOnSprite)
        {

            AudioListener.volume = 0;
        } 

    }
}
