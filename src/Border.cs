using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Border : MonoBehaviour
{
    public GameObject screenFade;
    public static bool isDead;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Player" && !Controller2D.isDead)
        {
            isDead = true;
            Controller2D.lifeCount--;
            SaveManager save = GameObject.Find("PlayerManager").GetComponent<SaveManager>();
            save.lifeCount = Controller2D.lifeCount;
            SaveData.SaveGame(save);
            StartCoroutine("Restart");
        }
    }
    // load scene after 2 sec
    IEnumerator Restart()
    {
        yield return new WaitForSeconds(1f);
        screenFade.SetActive(true);
        yield return new WaitForSeconds(1f);
        // adding this because it just dash into lifeCount=0 before script reset level
        // Game over if there is no life left
        if (SaveData.LoadGame().lifeCount > 0)
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        else
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("GameOver");
    }
}
