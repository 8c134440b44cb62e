// Stand-in for the AdMob plugin (namespace admob): only the members that the project calls.
// Nothing is fetched or drawn: banners and interstitials are logged, and a load or close reports
// its event after the frame in which it was asked for, as the plugin's callbacks come later.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace admob
{
    public static class AdPosition
    {
        public const int TOP_LEFT = 0, TOP_CENTER = 1, TOP_RIGHT = 2, BOTTOM_LEFT = 3, BOTTOM_CENTER = 4, BOTTOM_RIGHT = 5;
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public static class AdmobEvent
    {
        public const string onAdLoaded = "onAdLoaded", onAdFailedToLoad = "onAdFailedToLoad", onAdClosed = "onAdClosed";
    }

    public delegate void AdmobEventHandler(string eventName, string msg);

    public class Admob
    {
        private static Admob instance;
        private readonly Queue<string> events = new Queue<string>();
        private string interstitialId;
        private bool isLoaded;
        /// <summary>The banners on screen: name to position.</summary>
        public readonly Dictionary<string, int> banners = new Dictionary<string, int>();
        public event AdmobEventHandler interstitialEventHandler;

        static Admob()
        {
            Engine.frameEnded += () => instance?.Deliver();
            Engine.unloaded += () => instance = null;
        }

        public static Admob Instance() => instance ?? (instance = new Admob());

        public void initAdmob(string bannerId, string interstitialId) => this.interstitialId = interstitialId;
        public void loadInterstitial() => events.Enqueue(string.IsNullOrEmpty(interstitialId) ? AdmobEvent.onAdFailedToLoad : AdmobEvent.onAdLoaded);
        public bool isInterstitialReady() => isLoaded;

        public void showInterstitial()
        {
            if (!isLoaded) return;
            isLoaded = false;
            Debug.Log("AdMob: interstitial " + interstitialId + " shown");
            events.Enqueue(AdmobEvent.onAdClosed);
        }

        public void showBannerRelative(AdSize size, int position, int marginY, string instanceName)
        {
            banners[instanceName] = position;
            Debug.Log("AdMob: banner " + instanceName + " shown at position " + position);
        }

        public void removeBanner(string instanceName)
        {
            banners.Remove(instanceName);
            Debug.Log("AdMob: banner " + instanceName + " removed");
        }

        private void Deliver()
        {
            while (events.Count > 0)
            {
                string eventName = events.Dequeue();
                if (eventName != AdmobEvent.onAdClosed)
                    isLoaded = eventName == AdmobEvent.onAdLoaded;
                interstitialEventHandler?.Invoke(eventName, eventName == AdmobEvent.onAdFailedToLoad ? "no interstitial id" : "");
            }
        }
    }
}
