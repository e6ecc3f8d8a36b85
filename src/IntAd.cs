/*
 * Shows one interstitial ad after the player dies or clears a level, waiting until the ad has
 * loaded, and loads a new ad each time one is closed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class IntAd : MonoBehaviour
{
    private InterstitialAd adObj;
    private bool canShowAd;

    // Start is called before the first frame update
    void Start()
    {
        canShowAd = true;
        MobileAds.Initialize("YOUR_ADMOB_APP_ID");
        // The nulls fill the event-handler signature, so the same method serves both startup and
        // OnAdClosed.
        GetNewAd(null, null);
    }

    // Update is called once per frame
    void Update()
    {
        if (Controller2D.isDead || Exit.levelCleared || Border.isDead)
        {
            if (canShowAd)
            {
                StartCoroutine("ShowAd");
                // This flag is never reset, so each component shows at most one ad.
                canShowAd = false;
            }
        }
    }

    IEnumerator ShowAd()
    {
        // Waits 1.5 seconds, then checks every frame until the ad has loaded.
        yield return new WaitForSeconds(1.5f);
        while (!adObj.IsLoaded())
        {
            yield return null;
        }
        adObj.Show();
    }

    public void GetNewAd(object sender, EventArgs args)
    {
        if(adObj != null)
        {
            // Releases the previous ad before replacing it.
            adObj.Destroy();
        }
        adObj = new InterstitialAd("YOUR_INTERSTITIAL_AD_UNIT_ID");
        adObj.OnAdClosed += GetNewAd;
        AdRequest request = new AdRequest.Builder().Build();
        adObj.LoadAd(request);
    }
}
