/*
 * Opens a store page for rating. The URL starts as the Android store link and is replaced by
 * amazonRateURL when isAmazon is set, and the result is passed to Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.UI
{
    public class ButtonRate : MonoBehaviour
    {
        /// <summary>
        /// OnClick in the Rate Button, launch the matching appstore !
        /// </summary>
        public bool isAmazon;

        string iosRateURL = "https://itunes.apple.com/us/app/example-game/id0000000000?mt=8";
        string androidRateURL = "https://play.google.com/store/apps/details?id=com.example.game";
        public string amazonRateURL = "https://www.facebook.com/studiopage";

        public void OnClickedRate()
        {
            string rateUrl = string.Empty;

            rateUrl = androidRateURL;


            if (isAmazon)
            {
                rateUrl = amazonRateURL;
            }

            Application.OpenURL(rateUrl);
        }
    }
}
