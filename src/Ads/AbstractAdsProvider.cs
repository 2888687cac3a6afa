/*
 * Defines the contract every ad network adapter follows. Subclasses implement the session, banner
 * and fullscreen operations. They report results by setting the readiness flags and calling the
 * protected On helpers, which raise the public events.
 */
using System;
using Planet.Tools;

namespace Planet.Ads
{
    public abstract class AbstractAdsProvider
    {
        public event Action BannerAdDisplayed;
        public event Action FullscreenAdDisplayed;
        public event Action FullscreenAdDismissed;

        public string BannerId { get; protected set; }

        public string FullscreenId { get; protected set; }

        /// <summary>
        /// The setter is write-only, so each subclass decides how an assigned ID is stored;
        /// BannerId and FullscreenId expose it for reading.
        /// </summary>
        public abstract string BannerAdId { set; }

        public abstract string FullscreenAdId { set; }

        public bool IsBannerAdsReady { get; protected set; }

        public bool IsFullscreenAdsReady { get; protected set; }

        public abstract void StartSession(bool isTestMode);

        public abstract void DisplayBannerAds(int verticalOffset);

        public abstract void RefreshBannerAds();

        public abstract void PreloadFullscreenAds();

        public abstract void DisplayFullscreenAds();

        public abstract void EndSession();

        /// <summary>
        /// The default only logs, and Logger.Log prints only in debug builds, so overrides must do
        /// the actual hiding.
        /// </summary>
        public virtual void HideBannerAds()
        {
            Logger.Log(Logger.LogComponents.Ads, GetType().Name + " - banner ads hidden");
        }

        protected void OnBannerAdDisplayed()
        {
            // The null check skips raising the event when nobody has subscribed.
            if (BannerAdDisplayed != null)
                BannerAdDisplayed();
        }

        protected void OnFullscreenAdDisplayed()
        {
            if (FullscreenAdDisplayed != null)
                FullscreenAdDisplayed();
        }

        protected void OnFullscreenAdDismissed()
        {
            if (FullscreenAdDismissed != null)
                FullscreenAdDismissed();
        }
    }
}
