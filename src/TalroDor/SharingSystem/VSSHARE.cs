using UnityEngine;

namespace TalroDor.SharingSystem
{
    /// <summary>
    /// Takes a screenshot, shows the share icon and hands the screenshot to the system's share
    /// sheet.
    /// </summary>
    public static class VSSHARE
    {
        public delegate void ScreenshotTaken(Texture2D screenShot);
        public delegate void ButtonShareEvent();
        public static event ScreenshotTaken OnScreenshotTaken;
        public static event ButtonShareEvent OnButtonShareisIcon;
        public static event ButtonShareEvent OnButtonShareIsClosed;

        static Texture2D screenshot;

        public static bool IsIconVisible { get; private set; }

        /// <summary>
        /// Nothing is drawn here, so the picture of the screen's size is blank.
        /// </summary>
        public static void DOTakeScreenShot()
        {
            screenshot = new Texture2D(Screen.width, Screen.height);
            if (OnScreenshotTaken != null)
            {
                OnScreenshotTaken(screenshot);
            }
        }

        public static void DOOpenScreenshotButton()
        {
            IsIconVisible = true;
            if (OnButtonShareisIcon != null)
            {
                OnButtonShareisIcon();
            }
        }

        public static void DOOnclickedOnIconScreenshot()
        {
            Device.ShareSheet.Share(screenshot, () =>
            {
                if (OnButtonShareIsClosed != null)
                {
                    OnButtonShareIsClosed();
                }
            });
        }

        public static void DOHideScreenshotIcon()
        {
            IsIconVisible = false;
        }
    }
}
