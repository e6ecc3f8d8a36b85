/*
 * Stand-in for the Google Mobile Ads Unity plug-in, written for the game scripts in src/. It is not
 * the plug-in's code and uses no network: an ad loads as soon as it is asked for unless the host
 * withholds loading, and showing an ad only records it and raises the plug-in's events at once.
 */
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    // Named by the game's IAdLoaderClient.
    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    // Named by the game's IAdLoaderClient.
    public class CustomNativeEventArgs : EventArgs
    {
    }

    // What both ad kinds share: loading through the host, and showing a loaded ad once.
    public abstract class AdBase
    {
        internal string unitId;
        internal bool loaded;

        public event EventHandler<EventArgs> OnAdClosed;

        internal void RequestLoad(string unit)
        {
            unitId = unit;
            loaded = false;
            AdHost.requested.Add(unit);
            AdHost.pending.Remove(this);
            if (AdHost.withholdLoading) AdHost.pending.Add(this);
            else loaded = true;
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            AdHost.shown.Add(unitId);
            WhileShown();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        internal virtual void WhileShown() { }
    }

    public class InterstitialAd : AdBase
    {
        public InterstitialAd(string adUnitId) { unitId = adUnitId; }
        public void LoadAd(AdRequest request) { RequestLoad(unitId); }
        public void Destroy() { loaded = false; AdHost.pending.Remove(this); }
    }

    public class RewardBasedVideoAd : AdBase
    {
        internal static RewardBasedVideoAd instance = new RewardBasedVideoAd();
        public static RewardBasedVideoAd Instance { get { return instance; } }

        internal RewardBasedVideoAd() { }

        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId) { RequestLoad(adUnitId); }

        internal override void WhileShown()
        {
            OnAdRewarded?.Invoke(this, AdHost.RewardFor(unitId));
        }
    }

    // host side: drives and records the ads for tests.
    public static class AdHost
    {
        public static bool withholdLoading;                          // while true, LoadAd leaves the ad pending
        public static List<string> requested = new List<string>();   // unit id of every LoadAd, in order
        public static List<string> shown = new List<string>();       // unit id of every ad shown, in order
        internal static List<AdBase> pending = new List<AdBase>();
        static readonly Dictionary<string, Reward> rewards = new Dictionary<string, Reward>();

        // Completes every withheld load.
        public static void LoadPending()
        {
            foreach (AdBase ad in pending) ad.loaded = true;
            pending.Clear();
        }

        // The reward a rewarded video with this unit id grants; ("coins", 1) unless set.
        public static void SetReward(string unitId, string type, double amount) { rewards[unitId] = new Reward { Type = type, Amount = amount }; }
        internal static Reward RewardFor(string unitId)
        {
            return rewards.TryGetValue(unitId ?? "", out Reward r) ? new Reward { Type = r.Type, Amount = r.Amount } : new Reward { Type = "coins", Amount = 1 };
        }

        // Clears all host state and replaces the rewarded-video singleton (dropping its handlers).
        public static void Reset()
        {
            withholdLoading = false;
            requested.Clear(); shown.Clear(); pending.Clear(); rewards.Clear();
            RewardBasedVideoAd.instance = new RewardBasedVideoAd();
        }
    }
}
