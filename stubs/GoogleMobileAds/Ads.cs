// Stand-in for the Google Mobile Ads Unity plug-in, written for the game scripts in src/. It is not
// the plug-in's code and uses no network: an ad loads as soon as it is asked for unless the host
// withholds loading, and showing an ad only records it and raises the plug-in's events at once.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { AdHost.initializedAppId = appId; }
    }

    public class AdRequest
    {
        public List<string> TestDevices { get; private set; }
        public List<string> Keywords { get; private set; }

        AdRequest(Builder b) { TestDevices = new List<string>(b.testDevices); Keywords = new List<string>(b.keywords); }

        public class Builder
        {
            internal readonly List<string> testDevices = new List<string>();
            internal readonly List<string> keywords = new List<string>();
            public Builder AddTestDevice(string deviceId) { testDevices.Add(deviceId); return this; }
            public Builder AddKeyword(string keyword) { keywords.Add(keyword); return this; }
            public AdRequest Build() { return new AdRequest(this); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    // Kept minimal: a loaded custom native ad knows only its template id.
    public class CustomNativeTemplateAd
    {
        readonly string templateId;
        public CustomNativeTemplateAd(string templateId) { this.templateId = templateId; }
        public string GetCustomTemplateId() { return templateId; }
    }

    public class CustomNativeEventArgs : EventArgs
    {
        public CustomNativeTemplateAd nativeAd { get; set; }
    }

    // What both ad kinds share: loading through the host, and showing a loaded ad once.
    public abstract class AdBase
    {
        internal string unitId;
        internal bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        internal void RequestLoad(string unit)
        {
            unitId = unit;
            loaded = false;
            AdHost.requested.Add(unit);
            AdHost.pending.Remove(this);
            if (AdHost.withholdLoading) AdHost.pending.Add(this);
            else CompleteLoad();
        }

        internal void CompleteLoad() { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); }
        internal void FailLoad(string message) { loaded = false; OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = message }); }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            AdHost.shown.Add(unitId);
            OnAdOpening?.Invoke(this, EventArgs.Empty);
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

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdCompleted;

        public void LoadAd(AdRequest request, string adUnitId) { RequestLoad(adUnitId); }

        internal override void WhileShown()
        {
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdCompleted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, AdHost.RewardFor(unitId));
        }
    }

    // host side: drives and records the ads for tests.
    public static class AdHost
    {
        public static bool withholdLoading;                          // while true, LoadAd leaves the ad pending
        public static string initializedAppId;                       // the app id given to MobileAds.Initialize
        public static List<string> requested = new List<string>();   // unit id of every LoadAd, in order
        public static List<string> shown = new List<string>();       // unit id of every ad shown, in order
        internal static List<AdBase> pending = new List<AdBase>();
        static readonly Dictionary<string, Reward> rewards = new Dictionary<string, Reward>();

        public static int PendingCount { get { return pending.Count; } }

        // Completes every withheld load (raising OnAdLoaded).
        public static void LoadPending()
        {
            var ads = new List<AdBase>(pending); pending.Clear();
            foreach (var ad in ads) ad.CompleteLoad();
        }

        // Fails every withheld load (raising OnAdFailedToLoad with the message).
        public static void FailPending(string message)
        {
            var ads = new List<AdBase>(pending); pending.Clear();
            foreach (var ad in ads) ad.FailLoad(message);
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
            withholdLoading = false; initializedAppId = null;
            requested.Clear(); shown.Clear(); pending.Clear(); rewards.Clear();
            RewardBasedVideoAd.instance = new RewardBasedVideoAd();
        }
    }
}
