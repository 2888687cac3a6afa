/*
 * Checks the ad layer only through its logged calls and the agent objects it puts in the scene:
 * first the manager's session start and banner hiding, then each adapter on its own. The adapters
 * are built directly, with no kernel and no Start, so only their own agents take part. Assertions
 * on Log only check that a call was written at some point, not how often or in what order.
 */
using Planet.Ads;
using UnityEngine;
using Xunit;

public class AdsTests : Game
{
    [Fact]
    public void ManagerStartsBothAgentsOnceAndHidesBothBanners()
    {
        AdsManager.StartSession(true);
        // The second call must not add a second agent: once the agent found below is destroyed,
        // Find has to return null, which would fail if a duplicate existed.
        AdsManager.StartSession(true);
        var flurry = GameObject.Find("FlurryAdAgent").GetComponent<FlurryAdAgent>();
        Assert.Equal("PLNT-video", flurry.adSpaceFullScreenAndroid);
        // Passing true to StartSession is expected to put the agent in test mode.
        Assert.True(flurry.testMode);
        Assert.Equal("YOUR_MMEDIA_BANNER_APID", GameObject.Find("MmediaAdAgent").GetComponent<MmediaAdAgent>().bannerApIdAndroid);
        Object.Destroy(flurry.gameObject);
        Assert.Null(GameObject.Find("FlurryAdAgent"));
        // Enabling is logged when the session starts, so the entry stays in Log after the agent's
        // object is gone.
        Assert.Contains("FlurryAd.EnableAd", Log);
        // The two systems hide banners differently: one logs HideBannerAd, the other
        // DestroyBannerAd.
        AdsManager.HideAllBannerAds();
        Assert.Contains("FlurryAd.HideBannerAd", Log);
        Assert.Contains("MmediaAd.DestroyBannerAd", Log);
    }

    [Fact]
    public void FlurryAdapterDrivesItsAgent()
    {
        var flurry = new FlurryAdapter();
        var shown = "";
        flurry.FullscreenAdDisplayed += () => shown += "displayed ";
        flurry.FullscreenAdDismissed += () => shown += "dismissed";
        // An id set before StartSession must reach the agent that call creates, and a later change
        // must go straight to the existing agent.
        flurry.BannerAdId = "early";
        flurry.StartSession(false);
        var agent = GameObject.Find("FlurryAdAgent").GetComponent<FlurryAdAgent>();
        Assert.Equal("early", agent.adSpaceTopBannerAndroid);
        flurry.BannerAdId = "late";
        Assert.Equal("late", agent.adSpaceTopBannerAndroid);
        // With 10 nothing is loaded at all; with 0 a normal banner attached at the bottom is
        // loaded.
        flurry.DisplayBannerAds(10);
        Assert.DoesNotContain("LoadBannerAd", Log);
        flurry.DisplayBannerAds(0);
        Assert.Contains("FlurryAd.LoadBannerAd FlurryBannerAdTypeNormal BottomAttached", Log);
        flurry.PreloadFullscreenAds();
        Assert.True(flurry.IsFullscreenAdsReady);
        flurry.DisplayFullscreenAds();
        // Both events fire inside DisplayFullscreenAds, in this order, since shown is checked
        // right after the call.
        Assert.Equal("displayed dismissed", shown);
        Assert.True(flurry.IsFullscreenAdsReady);
        Object.Destroy(agent.gameObject);
        // With the agent's object destroyed, preloading cannot make the adapter ready, so
        // readiness depends on the agent existing.
        flurry.PreloadFullscreenAds();
        Assert.False(flurry.IsFullscreenAdsReady);
        flurry.EndSession();
        // EndSession still logs DisableAd after the agent's object was destroyed.
        Assert.Contains("FlurryAd.DisableAd", Log);
    }

    [Fact]
    public void MmediaAdapterDrivesItsAgent()
    {
        var mmedia = new MmediaAdapter();
        var banners = 0;
        mmedia.BannerAdDisplayed += () => banners++;
        mmedia.StartSession(false);
        // Offset 0 gives a bottom banner and 40 a centred one carrying 40 as its last number; each
        // call raises BannerAdDisplayed once, hence 2.
        mmedia.DisplayBannerAds(0);
        mmedia.DisplayBannerAds(40);
        Assert.Contains("MmediaAd.LoadBannerAd MmediaBannerAdTypeNormal Bottom 0 0", Log);
        Assert.Contains("MmediaAd.LoadBannerAd MmediaBannerAdTypeNormal Center 0 40", Log);
        Assert.Equal(2, banners);
        mmedia.RefreshBannerAds();
        Assert.Contains("MmediaAd.RefreshBannerAd", Log);
        mmedia.PreloadFullscreenAds();
        // A second preload while an ad is queued logs a notice instead of fetching again.
        mmedia.PreloadFullscreenAds();
        Assert.Contains("Previously fetched ad exists in the playback queue", Log);
        Assert.True(mmedia.IsFullscreenAdsReady);
        mmedia.DisplayFullscreenAds();
        Assert.Contains("MmediaAd.ShowInterstitialAd", Log);
        Assert.True(mmedia.IsFullscreenAdsReady);
        mmedia.EndSession();
        // Here EndSession itself removes the agent object.
        Assert.Null(GameObject.Find("MmediaAdAgent"));
        mmedia.PreloadFullscreenAds();
        Assert.False(mmedia.IsFullscreenAdsReady);
        // An id set between sessions is used by the agent the next StartSession creates.
        mmedia.FullscreenAdId = "next";
        mmedia.StartSession(false);
        Assert.Equal("next", GameObject.Find("MmediaAdAgent").GetComponent<MmediaAdAgent>().interstitialApIdAndroid);
    }
}
