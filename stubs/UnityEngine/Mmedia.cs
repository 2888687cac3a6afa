// Stand-in for the Millennial Media ad SDK: prints each call and raises the agent's callbacks (a
// load is received while the agent object is in the scene, and a second interstitial waits for a
// show); no real ads, no network.
using System;
using UnityEngine;

public class MmediaAd
{
    public enum BannerAdType
    {
        MmediaBannerAdTypeNormal
    }

    public enum AdLayout
    {
        Bottom,
        Center
    }

    private static readonly MmediaAd _instance = new MmediaAd();

    public static MmediaAd Instance()
    {
        return _instance;
    }

    public void LoadBannerAd(BannerAdType type, AdLayout layout, bool show)
    {
        LoadBannerAd(type, layout, 0, 0, show);
    }

    /// <summary>
    /// Both overloads raise the banner callbacks inside the call, whereas the SDK fetches ads over
    /// the network and reports back later.
    /// </summary>
    public void LoadBannerAd(BannerAdType type, AdLayout layout, int x, int y, bool show)
    {
        Debug.Log(string.Format("MmediaAd.LoadBannerAd {0} {1} {2} {3}", type, layout, x, y));
        MmediaAdAgent.BannerLoaded(GameObject.Find("MmediaAdAgent"));
    }

    public void DestroyBannerAd()
    {
        Debug.Log("MmediaAd.DestroyBannerAd");
    }

    public void RefreshBannerAd()
    {
        Debug.Log("MmediaAd.RefreshBannerAd");
    }

    /// <summary>
    /// The interstitial result here is likewise raised synchronously, with no network fetch.
    /// </summary>
    public void LoadInterstitialAd(bool show)
    {
        Debug.Log("MmediaAd.LoadInterstitialAd");
        MmediaAdAgent.InterstitialLoaded(GameObject.Find("MmediaAdAgent"));
    }

    public void ShowInterstitialAd()
    {
        Debug.Log("MmediaAd.ShowInterstitialAd");
        MmediaAdAgent.InterstitialShown(GameObject.Find("MmediaAdAgent"));
    }
}

public class MmediaAdAgent : MonoBehaviour
{
    public string bannerApIdAndroid;
    public string interstitialApIdAndroid;
    private bool _interstitialFetched;

    public static event Action OnReceiveAdInterstitial;
    public static event Action<string> OnFailedToReceiveAdInterstitial;
    public static event Action OnPresentScreenInterstitial;
    public static event Action OnDismissScreenInterstitial;
    public static event Action OnAdShown;
    public static event Action OnReceiveAd;
    public static event Action<string> OnFailedToReceiveAd;
    public static event Action OnPresentScreen;
    public static event Action OnDismissScreen;

    internal static void BannerLoaded(GameObject agent)
    {
        if (agent == null)
        {
            if (OnFailedToReceiveAd != null)
                OnFailedToReceiveAd("No ad agent in the scene");
            return;
        }
        if (OnReceiveAd != null)
            OnReceiveAd();
        if (OnAdShown != null)
            OnAdShown();
    }

    internal static void InterstitialLoaded(GameObject agent)
    {
        string error = null;
        if (agent == null)
            error = "No ad agent in the scene";
        else if (agent.GetComponent<MmediaAdAgent>()._interstitialFetched)
            error = "Previously fetched ad exists in the playback queue";
        else
            agent.GetComponent<MmediaAdAgent>()._interstitialFetched = true;
        if (error != null)
        {
            if (OnFailedToReceiveAdInterstitial != null)
                OnFailedToReceiveAdInterstitial(error);
        }
        else if (OnReceiveAdInterstitial != null)
            OnReceiveAdInterstitial();
    }

    internal static void InterstitialShown(GameObject agent)
    {
        if (agent != null)
            agent.GetComponent<MmediaAdAgent>()._interstitialFetched = false;
        if (OnPresentScreenInterstitial != null)
            OnPresentScreenInterstitial();
        if (OnDismissScreenInterstitial != null)
            OnDismissScreenInterstitial();
    }
}
