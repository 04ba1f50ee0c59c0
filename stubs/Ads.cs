// Stand-in for the Unity Ads and Google Mobile Ads plug-ins: no ad is served here; showing one prints a line.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        static bool initialized;

        public static void Initialize(string gameId, bool testMode) => initialized = true;
        /// <summary>
        /// Ready once initialized; Unity Ads waits for a loaded ad.
        /// </summary>
        public static bool isReady() => initialized;
        public static void Show() => Console.WriteLine("Unity ad shown");
    }
}

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        public void Show() => Console.WriteLine("interstitial shown");
    }
}

public class GoogleMobileAdsDemoScript : UnityEngine.MonoBehaviour
{
    readonly GoogleMobileAds.Api.InterstitialAd interstitial = new();

    public void ShowInterstitial() => interstitial.Show();
}
