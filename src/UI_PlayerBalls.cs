/*
 * Shows the player's ball count on a UI Text, a TextMeshPro label, or both. The count is refreshed
 * when the component is enabled and every frame after that.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_PlayerBalls : MonoBehaviour
{
    public Text txt_balls;
    public TextMeshPro tm_balls;

    void OnEnable()
    {
        // Each target is optional; Unity's object check skips a field that is left empty or
        // destroyed.
        if(txt_balls)
        {
            txt_balls.text = TalroDor.ColorBallZ.Player._instance.Balls.ToString();
        }

        if(tm_balls)
        {
            tm_balls.text = TalroDor.ColorBallZ.Player._instance.Balls.ToString();
        }
    }

    void Update()
    {
        if (txt_balls)
        {
            txt_balls.text = TalroDor.ColorBallZ.Player._instance.Balls.ToString();
        }

        if (tm_balls)
        {
            tm_balls.text = TalroDor.ColorBallZ.Player._instance.Balls.ToString();
        }
    }
}
