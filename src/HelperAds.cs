using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Unity Ads' rewarded video, tried when AdMob has no ad.
/// </summary>
public class HelperAds : MonoBehaviour
{
    public static HelperAds g;
    public string gameId;
    public string placementId = "rewardedVideo";

    private void Awake()
    {
        g = this;
        Advertisement.Initialize(gameId);
    }

    // Calls back true when the video was watched to the end; false when none is ready.
    public bool ShowRewardedAd(Action<bool> onReward)
    {
        if (!Advertisement.IsReady(placementId))
            return false;

        Advertisement.Show(placementId, new ShowOptions
        {
            resultCallback = (result) => onReward(result == ShowResult.Finished)
        });
        return true;
    }
}
