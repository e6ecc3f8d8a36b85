/*
 * Keeps this object across scene loads, and destroys it when more than one object tagged
 * SoundManager exists.
 */
using UnityEngine;

public class Stage5Theme : MonoBehaviour
{
    public AudioSource introSource, themeSource;

    void Start()
    {
        introSource.enabled = true;
        themeSource.enabled = false;
        if (GameObject.FindGameObjectsWithTag("SoundManager").Length > 1)
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this.gameObject);
    }


    /// <summary>
    /// Checked every frame: the theme source is enabled only once the intro source has stopped
    /// playing.
    /// </summary>
    void Update()
    {
        if (!introSource.isPlaying)
        { 
            themeSource.enabled = true;
        }
        else
        {
            themeSource.enabled = false;
        }
    }
}
