/*
 * Holds the game's pause state in the static paused flag. Update turns that flag each frame into a
 * timeScale of 0 or 1, paused or unpaused audio, a shown or hidden pause screen, and a disabled or
 * enabled pause button. MainMenu shows a confirmation warning and locks pauseButtons until No
 * restores them or Yes loads the Entry scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PausePlay : MonoBehaviour
{
    [SerializeField]
    private GameObject pauseScreen;
    public Button[] pauseButtons;
    public static bool paused;
    public GameObject warning;
    // Start is called before the first frame update
    void Start()
    {
        warning.SetActive(false);
        paused = false;
        pauseScreen.SetActive(false);
        for(int i = 0; i < pauseButtons.Length; i++)
        {
            pauseButtons[i].interactable = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // These effects are applied every frame, so Pause and Resume only need to set the flag.
        pauseScreen.SetActive(paused);
        if (paused)
        {
            Time.timeScale = 0;
            AudioListener.pause = true;
        }
        else
        {
            Time.timeScale = 1;
            AudioListener.pause = false;
        }
        if (paused == false)
        {
            GetComponent<Button>().interactable = true;
        }
        else
        {
            GetComponent<Button>().interactable = false;
        }
    }
    public void Pause()
    {
        paused = true;
    }
    public void Resume()
    {
        paused = false;
    }
    public void MainMenu()
    {

        for (int i = 0; i < pauseButtons.Length; i++)
        {
            pauseButtons[i].interactable = false;
        }
        warning.SetActive(true);
    }
    public void Yes()
    {
        SceneManager.LoadSceneAsync("Entry");
        
    }
    public void No()
    {
        warning.SetActive(false);
        for (int i = 0; i < pauseButtons.Length; i++)
        {
            pauseButtons[i].interactable = true;
        }

    }
}
