using System;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// AdMob's rewarded ad, for the retry after a lost stage.
/// </summary>
public class HelperAdMob : MonoBehaviour
{
    public static HelperAdMob g;
    public string adUnitId;
    RewardedAd rewardedAd;
    Action<bool> onReward;

    private void Awake()
    {
        g = this;
        rewardedAd = new RewardedAd(adUnitId);
        rewardedAd.OnUserEarnedReward += (sender, reward) => onReward(true);
        rewardedAd.LoadAd(new AdRequest());
    }

    // Calls back true once the reward is earned; false when no ad is loaded.
    public bool rewardShow(Action<bool> onReward)
    {
        if (!rewardedAd.IsLoaded())
            return false;

        this.onReward = onReward;
        rewardedAd.Show();
        // Each ad shows once.
        rewardedAd.LoadAd(new AdRequest());
        return true;
    }
}
