/*
 * Keeps this object across scene loads, and destroys it when more than one object tagged
 * SoundManager exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Stage3Theme : MonoBehaviour
{
    void Start()
    {
        if (GameObject.FindGameObjectsWithTag("SoundManager").Length > 1)
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this.gameObject);
    }


    void Update()
    {
    }
}
