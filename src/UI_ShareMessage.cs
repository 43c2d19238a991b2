using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Share card. Its wording depends on whether the level was completed, and it is tinted with the
/// background's top colour.
/// </summary>
public class UI_ShareMessage : MonoBehaviour
{
    public Image img_top;
    public Image img_bottom;

    public Text txt_intro;
    public Text txt_level;

    void OnEnable()
    {
        if(TalroDor.ColorBallZ.GameManager._instance.LevelCompleted)
        {
            txt_intro.text = "I beat";
        }
        else
        {
            txt_intro.text = "I'm on";
        }
        img_top.color = TalroDor.ColorBallZ.Background._instance.sr_top.color;
        img_bottom.color = img_top.color;
        txt_level.color = img_bottom.color;
        // Only the level number is white. The "Level" label keeps the tint.
        txt_level.text = "Level <color=white>" + TalroDor.ColorBallZ.GameManager._instance.Level + "</color>";
    }
}
