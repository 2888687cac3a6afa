// Stand-in for the Flurry analytics and ad SDKs: prints each call and raises the agent's callbacks
// (a load is received while the agent object is in the scene); no real ads, no network.
using System;
using UnityEngine;

public static class Flurry
{
    public static void StartSession()
    {
        Debug.Log("Flurry.StartSession");
    }
}

public class FlurryAd
{
    public enum BannerAdType
    {
        FlurryBannerAdTypeNormal
    }

    public enum AdLayout
    {
        BottomAttached
    }

    private static readonly FlurryAd _instance = new FlurryAd();

    public static FlurryAd Instance()
    {
        return _instance;
    }

    public void EnableAd()
    {
        Debug.Log("FlurryAd.EnableAd");
    }

    public void DisableAd()
    {
        Debug.Log("FlurryAd.DisableAd");
    }

    public void LoadBannerAd(BannerAdType type, AdLayout layout, bool show)
    {
        Debug.Log("FlurryAd.LoadBannerAd " + type + " " + layout);
    }

    public void HideBannerAd()
    {
        Debug.Log("FlurryAd.HideBannerAd");
    }

    /// <summary>
    /// The load result is raised inside this call, whereas the Flurry SDK fetches ads over the
    /// network and reports back later.
    /// </summary>
    public void LoadInterstitialAd(bool show)
    {
        Debug.Log("FlurryAd.LoadInterstitialAd");
        FlurryAdAgent.InterstitialLoaded();
    }

    public void ShowInterstitialAd()
    {
        Debug.Log("FlurryAd.ShowInterstitialAd");
        FlurryAdAgent.InterstitialShown();
    }
}

public class FlurryAdAgent : MonoBehaviour
{
    public string adSpaceTopBannerAndroid;
    public string adSpaceFullScreenAndroid;
    public string apiKeyAndroid;
    public bool testMode;

    public static event Action<string> OnFailedToReceiveAdInterstitial;
    public static event Action OnReceiveAdInterstitial;
    public static event Action OnPresentScreenInterstitial;
    public static event Action OnDismissScreenInterstitial;

    internal static void InterstitialLoaded()
    {
        if (GameObject.Find("FlurryAdAgent") == null)
        {
            if (OnFailedToReceiveAdInterstitial != null)
                OnFailedToReceiveAdInterstitial("No ad agent in the scene");
        }
        else if (OnReceiveAdInterstitial != null)
            OnReceiveAdInterstitial();
    }

    internal static void InterstitialShown()
    {
        if (OnPresentScreenInterstitial != null)
            OnPresentScreenInterstitial();
        if (OnDismissScreenInterstitial != null)
            OnDismissScreenInterstitial();
    }
}
