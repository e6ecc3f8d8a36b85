using UnityEngine;

public class Stage5Theme : MonoBehaviour
{
    public AudioSource introSource, themeSource;

    void Start()
    {
        introSource.enabled = true;
        themeSource.enabled = false;
        GameObject[] musicCount = GameObject.FindGameObjectsWithTag("SoundManager");
        if (musicCount.Length > 1)
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this.gameObject);
    }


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
