// Stand-in for the ad SDKs: Unity Ads (UnityEngine.Advertisements) and AdMob's rewarded ad
// (GoogleMobileAds.Api), written from what HelperAds and HelperAdMob call. There is no ad network
// here: no ad is ever ready unless a test's own call makes one ready; a shown ad is watched to the end.
namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public System.Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool ready;

        // For tests only.
        public static void SetTestAdReady(bool value) => ready = value;

        public static void Initialize(string gameId) { }
        public static bool IsReady(string placementId) => ready;

        public static void Show(string placementId, ShowOptions options)
        {
            ready = false;
            options.resultCallback(ShowResult.Finished);
        }
    }
}

namespace GoogleMobileAds.Api
{
    public class AdRequest { }

    public class Reward { }

    public class RewardedAd
    {
        static bool ready;
        bool loaded;

        // For tests only: the next load gets an ad.
        public static void SetTestAdReady(bool value) => ready = value;

        public RewardedAd(string adUnitId) { }

        public event System.EventHandler<Reward> OnUserEarnedReward;
        public void LoadAd(AdRequest request) => loaded = ready;
        public bool IsLoaded() => loaded;

        public void Show()
        {
            loaded = ready = false;
            OnUserEarnedReward?.Invoke(this, new Reward());
        }
    }
}
