/*
 * Copies a leaderboard entry's name, score, level and picture from the first set of fields to the
 * second each time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_LeaderboardPlayerInfo : MonoBehaviour
{
    public Text txt_playerName1;
    public Text txt_playerName2;
    public Image img_playerPic1;
    public Image img_playerPic2;

    public Text txt_score1;
    public Text txt_score2;

    public Text txt_level1;
    public Text txt_level2;

    void OnEnable()
    {
        // The copy happens only here, so later changes to the first set are not mirrored until the
        // next enable.
        txt_playerName2.text = txt_playerName1.text;
        txt_score2.text = txt_score1.text;
        txt_level2.text = txt_level1.text;
        img_playerPic2.sprite = img_playerPic1.sprite;
    }
}
