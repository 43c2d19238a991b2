/*
 * Forwards a button click to the shared AdsManager instance to show a video ad.
 */
using UnityEngine;
using UnityEngine.UI;
using TalroDor.Ads;

namespace TalroDor.UI {
    public class ButtonWatchAd : MonoBehaviour
    {
                
        public string VerySimpleAdsURL = "http://u3d.as/oWD";
        
        public void OnClickedWatchAd()
        {
            AdsManager.instance.ShowVideoAds();
        }
    }
}
