/*
 * Drives a rewarded-video screen. Start hides all the panels, shows the watch button after 2
 * seconds, initialises the mobile ads library, requests an ad, and subscribes to the singleton's
 * close and reward events. ShowAd shows a "no connection" panel, or a "no video" panel when no ad
 * is loaded, or else plays the ad. Closing an ad requests a new one. A reward writes the new life
 * count to the save file and loads either scene "1" or "Map" depending on the saved level.
 * OnDestroy unsubscribes because the singleton outlives this object.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System.Collections;
using System;

public class RewardAd : MonoBehaviour
{
    public GameObject watch;
    public GameObject noConnection;
    public GameObject noVideo;
    public GameObject videoReady;
    public SaveManager save;
    /// <summary>
    /// Set when the player asked for a video before one was loaded. From then on Update shows the
    /// ready panel as soon as an ad has loaded; the flag is never cleared.
    /// </summary>
    private bool checkVideo;
    

    // Start is called before the first frame update
    void Start()
    {
        checkVideo = false;
        watch.SetActive(false);
        videoReady.SetActive(false);
        noConnection.SetActive(false);
        noVideo.SetActive(false);
        StartCoroutine("EnableWatch");
        MobileAds.Initialize("ca-app-pub-0000000000000000~0000000000");
        GetNewAd(null, null);

        // Get singleton reward based video ad reference.
        RewardBasedVideoAd rewardBasedVideo = RewardBasedVideoAd.Instance;
        // Removing before adding keeps this instance subscribed at most once to each event.
        rewardBasedVideo.OnAdClosed -= new EventHandler<EventArgs>(GetNewAd);
        rewardBasedVideo.OnAdClosed += new EventHandler<EventArgs>(GetNewAd);

        rewardBasedVideo.OnAdRewarded -= new EventHandler<Reward>(RewardPlayer);
        rewardBasedVideo.OnAdRewarded += new EventHandler<Reward>(RewardPlayer);
    }

    // The video is a singleton that outlives the scene, so this instance's handlers leave with it.
    void OnDestroy()
    {
        RewardBasedVideoAd rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdClosed -= new EventHandler<EventArgs>(GetNewAd);
        rewardBasedVideo.OnAdRewarded -= new EventHandler<Reward>(RewardPlayer);
    }
    IEnumerator EnableWatch()
    {
        yield return new WaitForSeconds(2f);
        watch.SetActive(true);
    }
    // Update is called once per frame
    void Update()
    {
        if (checkVideo)
        {
            if (RewardBasedVideoAd.Instance.IsLoaded())
            {
                videoReady.SetActive(true);
                noVideo.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The EventHandler signature lets this method serve as the close handler. Start also calls it
    /// directly with nulls to make the first request.
    /// </summary>
    public void GetNewAd(System.Object sender, System.EventArgs args)
    {
        string adUnitId = "ca-app-pub-0000000000000000/0000000000";
        RewardBasedVideoAd rewardBasedVideo = RewardBasedVideoAd.Instance;
        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, adUnitId);
    }

    void RewardPlayer(System.Object sender, Reward life)
    {
        // The reward amount replaces the life count rather than adding to it, and the cast
        // truncates, so 2.0 becomes 2 lives.
        save.lifeCount = (int)life.Amount;
        SaveData.SaveGame(save);
        // The save file was just written, so LoadGame reads it back. A saved level below 2
        // restarts at scene "1", and anything else opens "Map".
        if(SaveData.LoadGame().levelNo < 2)
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("1");
        else
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Map");
    }

    public void ShowAd()
    {
        // Connectivity is checked first. A not-loaded ad only shows the waiting panel and hands
        // over to Update's polling.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            StartCoroutine("NoConnectionShow");
        }
        else if(!RewardBasedVideoAd.Instance.IsLoaded())
        {
            checkVideo = true;
            noVideo.SetActive(true);
        }
        else
            RewardBasedVideoAd.Instance.Show();
    }

    /// <summary>
    /// Declining returns to the "Entry" scene without changing the save.
    /// </summary>
    public void No()
    {
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Entry");
    }

    IEnumerator NoConnectionShow()
    {
        noConnection.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        noConnection.SetActive(false);
    }
}
