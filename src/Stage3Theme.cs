using UnityEngine;
using UnityEngine.SceneManagement;

public class Stage3Theme : MonoBehaviour
{
    void Start()
    {
        GameObject[] musicCount = GameObject.FindGameObjectsWithTag("SoundManager");
        if (musicCount.Length > 1)
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this.gameObject);
    }


    void Update()
    {
    }
}
