/*
 * Lets the UI clear the sharing system's icon-visible flag, raising no event.
 */
using UnityEngine;
using TalroDor.SharingSystem;

namespace TalroDor.UI
{
    public class UIController : MonoBehaviour
    {
        public void HideVerySimpleShare()
        {
            VSSHARE.DOHideScreenshotIcon();
        }
    }
}
