/*
 * Opens the configured profile link, then opens the web address when the level clock shows no more
 * than one second passed between the readings before and after the first call.
 */
using TalroDor.Ads;
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.UI
{
    public class ButtonLike : MonoBehaviour
    {
        /// <summary>
        /// OnClick in the Like Button, launch the matching Facebook Profil !
        /// </summary>
        public string facebookApp = "fb://profile/000000000000000";
        public string facebookAddress = "https://www.facebook.com/studiopage";

        public void OnClickedFacebookLikeButton()
        {
            float timeSincePause = Time.timeSinceLevelLoad;
            Application.OpenURL(facebookApp);
            if (Time.timeSinceLevelLoad - timeSincePause <= 1)
            {
                Application.OpenURL(facebookAddress);
            }
        }
    }
}
