/*
 * Forwards to Unity Ads through the Singleton base, so callers reach it as AdsManager.instance.
 * ShowInterstitial does no readiness check of its own, so callers use IsReadyInterstitial first.
 */
using UnityEngine.Advertisements;

namespace TalroDor.Ads
{
    /// <summary>
    /// Interstitials on the "video" placement, video ads on "rewardedVideo".
    /// </summary>
    public class AdsManager : Singleton<AdsManager>
    {
        public bool IsReadyInterstitial()
        {
            return Advertisement.IsReady("video");
        }

        public void ShowInterstitial()
        {
            Advertisement.Show("video");
        }

        public void ShowVideoAds()
        {
            if (Advertisement.IsReady("rewardedVideo"))
            {
                Advertisement.Show("rewardedVideo");
            }
        }
    }
}
