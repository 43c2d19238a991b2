using UnityEngine;

namespace TalroDor.ColorBallZ
{
    /// <summary>
    /// Raises OnTouchScreen once for each touch or click.
    /// </summary>
    public class InputTouch : MonoBehaviour
    {
        public delegate void TouchScreen();
        public static event TouchScreen OnTouchScreen;

        void Update()
        {
            if (Input.GetMouseButtonDown(0) && OnTouchScreen != null)
            {
                OnTouchScreen();
            }
        }
    }
}
