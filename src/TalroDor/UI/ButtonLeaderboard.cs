using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.UI {
    public class ButtonLeaderboard : MonoBehaviour
    {
        /// <summary>
        /// OnClick in the Leaderboard Button, warns that the leaderboard works only on mobile.
        /// </summary>

        public void OnClickedOpenLeaderboard()
        {
            // This only logs a warning. Clicking opens nothing on any platform.
            Debug.LogWarning("OnClickedOpenLeaderboard : works only on mobile (iOS & Android), with Very Simple Leaderboard : http://u3d.as/qxf");
        }
    }
}
