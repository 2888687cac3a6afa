/*
 * Adapts the MmediaAdAgent and MmediaAd components to the AbstractAdsProvider contract. The id
 * setters store the banner and interstitial ids and push them into a live agent. StartSession
 * creates the agent from Resources when the scene has none, then attaches handlers for both banner
 * and interstitial events. Interstitial events drive the ready flag and the displayed and
 * dismissed notifications, while banner events are mostly logged and only the ad-shown event
 * reports a displayed banner. EndSession destroys the agent object, so the next StartSession
 * creates a new one from the stored ids.
 */
using Planet.Tools;
using UnityEngine;

namespace Planet.Ads
{
    public class MmediaAdapter : AbstractAdsProvider
    {
        public MmediaAdapter()
        {
            BannerId = "YOUR_MMEDIA_BANNER_APID";
            FullscreenId = "YOUR_MMEDIA_INTERSTITIAL_APID";
        }

        public override string BannerAdId
        {
            set
            {
                BannerId = value;
                // If the agent is absent, the id is only kept, and StartSession applies it when it
                // creates the agent.
                if (GameObject.Find("MmediaAdAgent") != null)
                {
                    GameObject.Find("MmediaAdAgent").GetComponent<MmediaAdAgent>().bannerApIdAndroid = BannerId;
                }
            }
        }

        public override string FullscreenAdId
        {
            set
            {
                FullscreenId = value;
                if (GameObject.Find("MmediaAdAgent") != null)
                {
                    GameObject.Find("MmediaAdAgent").GetComponent<MmediaAdAgent>().interstitialApIdAndroid = FullscreenId;
                }
            }
        }


        public override void StartSession(bool isTestMode)
        {
            // Banners count as ready from the start, while interstitials wait for
            // MmediaAdAgentOnOnReceiveAdInterstitial or a queued-ad failure message.
            IsBannerAdsReady = true;
            IsFullscreenAdsReady = false;
            if (GameObject.Find("MmediaAdAgent") == null)
            {
                var mmediaAdAgent = (GameObject) Object.Instantiate(Resources.Load("MmediaAdAgent"));
                mmediaAdAgent.GetComponent<MmediaAdAgent>().bannerApIdAndroid = BannerId;
                mmediaAdAgent.GetComponent<MmediaAdAgent>().interstitialApIdAndroid = FullscreenId;
            }

            // All nine handlers are first detached and then attached, so repeated StartSession
            // calls never stack duplicate subscriptions.
            MmediaAdAgent.OnReceiveAdInterstitial -= MmediaAdAgentOnOnReceiveAdInterstitial;
            MmediaAdAgent.OnFailedToReceiveAdInterstitial -= MmediaAdAgentOnOnFailedToReceiveAdInterstitial;
            MmediaAdAgent.OnPresentScreenInterstitial -= MmediaAdAgentOnShowFullscreenAds;
            MmediaAdAgent.OnDismissScreenInterstitial -= MmediaAdAgentOnHideFullscreenAds;
            MmediaAdAgent.OnAdShown -= MmediaAdAgentOnAdShown;
            MmediaAdAgent.OnReceiveAd -= MmediaAdAgentOnReceiveAd;
            MmediaAdAgent.OnFailedToReceiveAd -= MmediaAdAgentOnFailedToReceiveAd;
            MmediaAdAgent.OnPresentScreen -= MmediaAdAgentOnPresentScreen;
            MmediaAdAgent.OnDismissScreen -= MmediaAdAgentOnDismissScreen;
            MmediaAdAgent.OnReceiveAdInterstitial += MmediaAdAgentOnOnReceiveAdInterstitial;
            MmediaAdAgent.OnFailedToReceiveAdInterstitial += MmediaAdAgentOnOnFailedToReceiveAdInterstitial;
            MmediaAdAgent.OnPresentScreenInterstitial += MmediaAdAgentOnShowFullscreenAds;
            MmediaAdAgent.OnDismissScreenInterstitial += MmediaAdAgentOnHideFullscreenAds;
            MmediaAdAgent.OnAdShown += MmediaAdAgentOnAdShown;
            MmediaAdAgent.OnReceiveAd += MmediaAdAgentOnReceiveAd;
            MmediaAdAgent.OnFailedToReceiveAd += MmediaAdAgentOnFailedToReceiveAd;
            MmediaAdAgent.OnPresentScreen += MmediaAdAgentOnPresentScreen;
            MmediaAdAgent.OnDismissScreen += MmediaAdAgentOnDismissScreen;
        }

        private void MmediaAdAgentOnDismissScreen()
        {
            Logger.Log(Logger.LogComponents.Ads, "Mmedia - Banner ad Dismissed");
        }

        private void MmediaAdAgentOnPresentScreen()
        {
            Logger.Log(Logger.LogComponents.Ads, "Mmedia - Banner ad Displayed");
        }

        private void MmediaAdAgentOnHideFullscreenAds()
        {
            OnFullscreenAdDismissed();
        }

        private void MmediaAdAgentOnShowFullscreenAds()
        {
            OnFullscreenAdDisplayed();
        }

        private void MmediaAdAgentOnOnFailedToReceiveAdInterstitial(string err)
        {
            Logger.Log(Logger.LogComponents.Ads, "MmediaAdAgent - Failed To Receive Ad Interstitial: " + err);
            // A failure whose message contains the queued-ad phrase means an earlier interstitial
            // is still waiting to play, so the flag is set to true; any other message sets it to
            // false.
            IsFullscreenAdsReady = err.Contains("Previously fetched ad exists in the playback queue");
        }

        private void MmediaAdAgentOnOnReceiveAdInterstitial()
        {
            Logger.Log(Logger.LogComponents.Ads, "MmediaAdAgent - Received Ad Interstitial");
            IsFullscreenAdsReady = true;
        }

        public override void DisplayBannerAds(int verticalOffset)
        {
            Logger.Log(Logger.LogComponents.Ads, "Showing Mmedia banner ads");
            try
            {
                // An offset of 0 puts the banner at the bottom. A non-zero offset uses the
                // centered layout and passes 0 and verticalOffset as the extra placement
                // arguments, so an offset of 50 passes 0 and 50.
                if (verticalOffset == 0)
                    MmediaAd.Instance().LoadBannerAd(MmediaAd.BannerAdType.MmediaBannerAdTypeNormal, MmediaAd.AdLayout.Bottom, false);
                else
                    MmediaAd.Instance().LoadBannerAd(MmediaAd.BannerAdType.MmediaBannerAdTypeNormal, MmediaAd.AdLayout.Center, 0, verticalOffset, false);
            }
            catch (System.Exception e)
            {
                // Any exception from the banner call is logged and swallowed, so a failed banner
                // load does not reach the caller.
                Debug.LogError(e);
            }
        }

        public override void HideBannerAds()
        {
            // The banner is destroyed rather than hidden, so a later DisplayBannerAds loads a new
            // one.
            MmediaAd.Instance().DestroyBannerAd();
            base.HideBannerAds();
        }

        public override void RefreshBannerAds()
        {
            MmediaAd.Instance().RefreshBannerAd();
        }

        public override void PreloadFullscreenAds()
        {
            // The flag stays cleared until the agent reports a received interstitial, or a failure
            // whose message says one is already queued.
            IsFullscreenAdsReady = false;
            MmediaAd.Instance().LoadInterstitialAd(true);
        }

        public override void DisplayFullscreenAds()
        {
            Logger.Log(Logger.LogComponents.Ads, "Showing Mmedia interstitial ads");
            MmediaAd.Instance().ShowInterstitialAd();
            // The shown interstitial is followed at once by a fresh load, so the flag reads false
            // until that load arrives.
            PreloadFullscreenAds();
        }

        public override void EndSession()
        {
            // The static event subscriptions are left in place here; StartSession re-attaches them
            // without duplicates and recreates the agent.
            if (GameObject.Find("MmediaAdAgent") != null)
            {
                Object.Destroy(GameObject.Find("MmediaAdAgent"));
            }
        }

        private void MmediaAdAgentOnFailedToReceiveAd(string err)
        {
            Logger.Log(Logger.LogComponents.Ads, "Mmedia - failed to load banner. Error: " + err);
        }

        private void MmediaAdAgentOnReceiveAd()
        {
            Logger.Log(Logger.LogComponents.Ads, "Mmedia - Received banner ad");
        }

        private void MmediaAdAgentOnAdShown()
        {
            Logger.Log(Logger.LogComponents.Ads, "Mmedia - MmediaAdAgentOnAdShown");
            // This is the only banner callback forwarded to the base provider; the other banner
            // callbacks just log.
            OnBannerAdDisplayed();
        }
    }
}
