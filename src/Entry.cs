/*
 * Runs the main menu. Start removes a leftover object named "SoundManager", clears any pause
 * state, and hides the menu buttons with their animators frozen. TapToStart plays a staggered
 * reveal of the header and buttons, and it shows the continue button only when the saved game has
 * a non-zero level and lives left. The allowClick flag, set at the end of the reveal, gates every
 * action. Each action runs its button's animator for one second, shows the fade screen, then after
 * one more second loads a scene or quits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Entry : MonoBehaviour
{
    public GameObject header;
    public GameObject tapToStart, fadeScreen;
    /// <summary>
    /// Code order: 0 continue, 1 new game, 2 settings, 3 exit.
    /// </summary>
    public GameObject[] mainButtons;
    public GameObject newGameWarning;
    /// <summary>
    /// False until the whole reveal has finished, so clicks during the animation are ignored.
    /// </summary>
    bool allowClick;

    void Start()
    {
        if (GameObject.Find("SoundManager"))
        {
            Destroy(GameObject.Find("SoundManager"));
        }
        PausePlay.paused = false;
        // WaitForSeconds uses scaled time, so a time scale left at 0 by a paused game would stop
        // every menu coroutine here from resuming.
        Time.timeScale = 1;
        AudioListener.pause = false;
        allowClick = false;
        fadeScreen.SetActive(false);
        newGameWarning.SetActive(false);
        header.GetComponent<Animator>().enabled = false;
        for (int i = 0; i < mainButtons.Length; i++)
        {
            mainButtons[i].SetActive(false);
            mainButtons[i].GetComponent<Animator>().enabled = false;
        }
    }

    private void Update()
    {
    }

    public void TapToStart()
    {
        StartCoroutine("StartDelay");
    }

    IEnumerator StartDelay()
    {
        // Speeds up the tap prompt's child animation eightfold during the one-second pause before
        // the prompt is hidden.
        tapToStart.transform.GetChild(0).GetComponent<Animator>().speed = 8;
        yield return new WaitForSeconds(1f);
        header.GetComponent<Animator>().enabled = true;
        tapToStart.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        // Example: a save with levelNo 3 and lifeCount 0 gets no continue button, and then New
        // Game skips the warning.
        if (SaveData.LoadGame().levelNo != 0 && SaveData.LoadGame().lifeCount > 0)
        {
            mainButtons[0].SetActive(true);
        }
        yield return new WaitForSeconds(0.2f);
        mainButtons[1].SetActive(true);
        yield return new WaitForSeconds(0.2f);
        mainButtons[2].SetActive(true);
        yield return new WaitForSeconds(0.2f);
        mainButtons[3].SetActive(true);
        allowClick = true;
    }

    public void NewGame()
    {
        if (allowClick)
        {
            // With no continue button there is no progress to lose, so the game starts at once;
            // otherwise the player must confirm through the warning.
            if (!mainButtons[0].activeInHierarchy)
            {
                // Both starting paths clear the same two dialogue keys and call
                // SaveManager.NewGame on this object before loading scene "1".
                PlayerPrefs.DeleteKey("dialogueNo1");
                PlayerPrefs.DeleteKey("dialogueNo2");
                GetComponent<SaveManager>().NewGame();
                StartCoroutine("NewGameDelay");
            }
            else
            {
                newGameWarning.SetActive(true);
            }
        }
    }

    public void NoNewGame()
    {
        newGameWarning.SetActive(false);
    }

    public void YesNewGame()
    {
        newGameWarning.SetActive(false);
        PlayerPrefs.DeleteKey("dialogueNo1");
        PlayerPrefs.DeleteKey("dialogueNo2");
        GetComponent<SaveManager>().NewGame();
        StartCoroutine("NewGameDelay");
    }

    IEnumerator NewGameDelay()
    {
        mainButtons[1].GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(1f);
        mainButtons[1].GetComponent<Animator>().enabled = false;
        fadeScreen.SetActive(true);
        yield return new WaitForSeconds(1f);
        SceneManager.LoadSceneAsync("1");
    }

    public void Continue()
    {
        if (allowClick)
        {
            StartCoroutine("ContinueDelay");
        }
    }

    IEnumerator ContinueDelay()
    {
        mainButtons[0].GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(1f);
        mainButtons[0].GetComponent<Animator>().enabled = false;
        fadeScreen.SetActive(true);
        yield return new WaitForSeconds(1f);
        // A save at level 1 returns to scene "1"; any other level goes to "Map".
        if (SaveData.LoadGame().levelNo == 1)
        {
            SceneManager.LoadSceneAsync("1");
        }
        else
        {
            SceneManager.LoadSceneAsync("Map");
        }
    }

    public void Settings()
    {
        if (allowClick)
        {
            StartCoroutine("SettingsDelay");
        }
    }

    IEnumerator SettingsDelay()
    {
        mainButtons[2].GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(1f);
        mainButtons[2].GetComponent<Animator>().enabled = false;
        fadeScreen.SetActive(true);
        yield return new WaitForSeconds(1f);
        SceneManager.LoadSceneAsync("Settings");
    }

    public void Exit()
    {
        if (allowClick)
        {
            StartCoroutine("ExitDelay");
        }
    }

    IEnumerator ExitDelay()
    {
        mainButtons[3].GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(1f);
        mainButtons[3].GetComponent<Animator>().enabled = false;
        Application.Quit();
    }
}
