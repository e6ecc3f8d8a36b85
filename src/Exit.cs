/*
 * Ends a level when the player touches this trigger: it saves lives, stars and levelNo, stops the
 * player, and loads sceneToLoad after a fade. A jewel exit waits longer, enables its own sound,
 * hides its sprite and destroys the SoundManager first. It also sets the static levelCleared flag
 * to true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Exit : MonoBehaviour
{
    public GameObject screenFade;
    public string sceneToLoad;

    [SerializeField] private int levelNo;

    public bool isJewel;

    public static bool levelCleared;

    private void Start()
    {
        // A jewel's AudioSource stays off until the player reaches it.
        if (isJewel)
        {
            GetComponent < AudioSource > ().enabled = false;
        }
    }

    private void Update()
    {

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            levelCleared = true;

            SaveManager save = GameObject.Find("PlayerManager").GetComponent < SaveManager > ();
            save.lifeCount = Controller2D.lifeCount;
            save.starCount = Controller2D.starCount;
            save.levelNo = levelNo;
            SaveData.SaveGame(save);

            // Disables the animator and whichever controller the player has, so the character
            // stops during the fade.
            collision.gameObject.GetComponent < Animator > ().enabled = false;
            if (collision.gameObject.GetComponent<Fred>())
            {
                collision.gameObject.GetComponent < Fred > ().enabled = false;
            }
            else if (collision.gameObject.GetComponent < Barney > ())
            {
                collision.gameObject.GetComponent < Barney > ().enabled = false;
            }
            else if (collision.gameObject.GetComponent < BirdController > ())
            {
                collision.gameObject.GetComponent < BirdController > ().enabled = false;
            }

            if (isJewel)
            {
                GetComponent < AudioSource > ().enabled = true;
                if (GetComponent < SpriteRenderer > () != null)
                {
                    GetComponent < SpriteRenderer > ().enabled = false;
                }

                // Destroying the SoundManager keeps the level music from playing during the 5 s
                // wait.
                StartCoroutine("LoadScene2");
                if (GameObject.FindGameObjectWithTag("SoundManager"))
                {
                    Destroy(GameObject.FindGameObjectWithTag("SoundManager"));
                }
            }
            else
            {
                StartCoroutine("LoadScene");
            }


        }
    }

    private IEnumerator LoadScene()
    {
        screenFade.SetActive(true);
        yield
        return new WaitForSeconds(1f);
        SceneManager.LoadSceneAsync(sceneToLoad);
    }

    /// <summary>
    /// On the jewel path there is a 5 s pause before the 1 s fade, so the scene loads about 6 s
    /// after pickup, against 1 s in LoadScene.
    /// </summary>
    private IEnumerator LoadScene2()
    {
        yield
        return new WaitForSeconds(5f);
        screenFade.SetActive(true);
        yield
        return new WaitForSeconds(1f);
        SceneManager.LoadSceneAsync(sceneToLoad);
    }
}
