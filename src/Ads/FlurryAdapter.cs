/*
 * Adapts the FlurryAdAgent and FlurryAd components to the AbstractAdsProvider contract.
 * StartSession creates the agent object from Resources if the scene has none, copies the stored ad
 * ids into it, enables ads and attaches the interstitial handlers. Those handlers turn agent
 * callbacks into the provider's ready flag and its displayed and dismissed notifications. The
 * Display, Hide and Preload methods call the FlurryAd singleton directly. The id setters keep the
 * stored ids and any live agent in step, so ids set before StartSession are applied when the agent
 * is created.
 */
using Planet.Tools;
using UnityEngine;

namespace Planet.Ads
{
    public class FlurryAdapter : AbstractAdsProvider
    {
        /// <summary>
        /// These default ids stay in use unless the BannerAdId or FullscreenAdId setters replace
        /// them, before or after StartSession.
        /// </summary>
        public FlurryAdapter()
        {
            BannerId = "PLNT-banner";
            FullscreenId = "PLNT-video";
        }

        public override string BannerAdId
        {
            set
            {
                BannerId = value;
                // When no agent exists yet, the id is only stored, and StartSession copies it into
                // the agent it creates.
                if (GameObject.Find("FlurryAdAgent") != null)
                {
                    GameObject.Find("FlurryAdAgent").GetComponent<FlurryAdAgent>().adSpaceTopBannerAndroid = BannerId;
                }
            }
        }

        public override string FullscreenAdId
        {
            set
            {
                FullscreenId = value;
                if (GameObject.Find("FlurryAdAgent") != null)
                {
                    GameObject.Find("FlurryAdAgent").GetComponent<FlurryAdAgent>().adSpaceFullScreenAndroid = FullscreenId;
                }
            }
        }

        public override void StartSession(bool isTestMode)
        {
            // Interstitials start as not ready and become ready only when the agent reports a
            // received interstitial.
            IsBannerAdsReady = true;
            IsFullscreenAdsReady = false;
            if (GameObject.Find("FlurryAdAgent") == null)
            {
                var flurryAdAgent = (GameObject) Object.Instantiate(Resources.Load("FlurryAdAgent"));
                flurryAdAgent.GetComponent<FlurryAdAgent>().adSpaceTopBannerAndroid = BannerId;
                flurryAdAgent.GetComponent<FlurryAdAgent>().adSpaceFullScreenAndroid = FullscreenId;
                //For Android
                flurryAdAgent.GetComponent<FlurryAdAgent>().apiKeyAndroid = "YOUR_FLURRY_API_KEY";
                flurryAdAgent.GetComponent<FlurryAdAgent>().testMode = isTestMode;
            }

            FlurryAd.Instance().EnableAd();
            // Each handler is removed before it is added, so calling StartSession again leaves
            // exactly one subscription per event; removing a handler that is not attached does
            // nothing.
            FlurryAdAgent.OnFailedToReceiveAdInterstitial -= FlurryAdAgentOnFailedToReceiveAdInterstitial;
            FlurryAdAgent.OnReceiveAdInterstitial -= FlurryAdAgentOnReceiveAdInterstitial;
            FlurryAdAgent.OnPresentScreenInterstitial -= FlurryAdAgentOnPresentScreenInterstitial;
            FlurryAdAgent.OnDismissScreenInterstitial -= FlurryAdAgentOnDismissScreenInterstitial;
            FlurryAdAgent.OnFailedToReceiveAdInterstitial += FlurryAdAgentOnFailedToReceiveAdInterstitial;
            FlurryAdAgent.OnReceiveAdInterstitial += FlurryAdAgentOnReceiveAdInterstitial;
            FlurryAdAgent.OnPresentScreenInterstitial += FlurryAdAgentOnPresentScreenInterstitial;
            FlurryAdAgent.OnDismissScreenInterstitial += FlurryAdAgentOnDismissScreenInterstitial;
        }

        private void FlurryAdAgentOnDismissScreenInterstitial()
        {
            OnFullscreenAdDismissed();
        }

        private void FlurryAdAgentOnPresentScreenInterstitial()
        {
            OnFullscreenAdDisplayed();
        }

        private void FlurryAdAgentOnReceiveAdInterstitial()
        {
            Logger.Log(Logger.LogComponents.Ads, "FlurryAdAgent - Received Ad Interstitial");
            IsFullscreenAdsReady = true;
        }

        private void FlurryAdAgentOnFailedToReceiveAdInterstitial(string err)
        {
            Logger.Log(Logger.LogComponents.Ads, "FlurryAdAgent - Failed To Receive Ad Interstitial: " + err);
            IsFullscreenAdsReady = false;
        }

        public override void DisplayBannerAds(int verticalOffset)
        {
            // Only an offset of 0 loads a banner, attached to the bottom; any other offset makes
            // this call do nothing.
            if(verticalOffset == 0)
                FlurryAd.Instance().LoadBannerAd(FlurryAd.BannerAdType.FlurryBannerAdTypeNormal, FlurryAd.AdLayout.BottomAttached, false);
        }

        public override void HideBannerAds()
        {
            FlurryAd.Instance().HideBannerAd();
            base.HideBannerAds();
        }


        public override void RefreshBannerAds()
        {
        }

        public override void PreloadFullscreenAds()
        {
            Logger.Log(Logger.LogComponents.Ads, "Flurry - PreloadFullscreenAds");
            // The flag is cleared here and set again only by FlurryAdAgentOnReceiveAdInterstitial,
            // so callers see not-ready while a load is pending.
            IsFullscreenAdsReady = false;
            FlurryAd.Instance().LoadInterstitialAd(true);
        }

        public override void DisplayFullscreenAds()
        {
            Logger.Log(Logger.LogComponents.Ads, "Showing Flurry fullscreen ads");
            FlurryAd.Instance().ShowInterstitialAd();
            // The next interstitial is requested right after showing one, so the ready flag reads
            // false until that load succeeds.
            PreloadFullscreenAds();
        }

        public override void EndSession()
        {
            FlurryAd.Instance().DisableAd();
        }
    }
}
