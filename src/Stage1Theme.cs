/*
 * Waits until no object named "DialogueSound" exists, then enables the intro source once. From
 * then on, each frame enables the theme source only while the intro source is not playing.
 */
using UnityEngine;

public class Stage1Theme : MonoBehaviour
{
    public AudioSource introSource, themeSource;
    /// <summary>
    /// Set once and never cleared, so the intro source is enabled only a single time.
    /// </summary>
    bool introPlaying;

    void Start()
    {
        introPlaying = false;
        introSource.enabled = false;
        themeSource.enabled = false;

    }
    void Update()
    {
        if (GameObject.Find("DialogueSound") == null && !introPlaying)
        {
            introSource.enabled = true;
            introPlaying = true;
        }
        if (introPlaying)
        {
            if (!introSource.isPlaying)
            {
                themeSource.enabled = true;
            }
            else if (introSource.isPlaying)
            {
                themeSource.enabled = false;
            }
        }
    }
}
