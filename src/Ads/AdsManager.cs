/*
 * Holds one instance of each concrete provider, created on first use of the class, and forwards
 * each call to both, the _flurryAdapter field first.
 */
namespace Planet.Ads
{
    public static class AdsManager
    {
        private static readonly AbstractAdsProvider _flurryAdapter = new FlurryAdapter();
        private static readonly AbstractAdsProvider _mmediaAdapter = new MmediaAdapter();

        public static void StartSession(bool isTestMode)
        {
            _flurryAdapter.StartSession(isTestMode);
            _mmediaAdapter.StartSession(isTestMode);
        }

        public static void HideAllBannerAds()
        {
            _flurryAdapter.HideBannerAds();
            _mmediaAdapter.HideBannerAds();
        }
    }
}
