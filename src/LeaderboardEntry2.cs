/*
 * Fills one leaderboard row like LeaderboardEntry, but shows the raw score and no level. For ranks
 * 1 to 3 it also tints Rankimage with the Gold, Silver or Bronze color, besides showing the
 * matching position box.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardEntry2 : MonoBehaviour
{

    public Image PictureImage;
    public Text NameText;
    public Text ScoreText;
    public Image Rankimage;
    public Color Gold, Silver, Bronze;
    public Text RankText;

    [Header("We will use these images for the top 3 players")]
    public Image[] userPositionBox;

    public void SetUserPicture(Sprite userPicture)
    {
        PictureImage.sprite = userPicture;
    }

    public void SetUserName(string userName)
    {
        NameText.text = userName;
    }

    public void SetUserScore(int userScore)
    {
        ScoreText.text = userScore.ToString();
    }

    public void SetUserRank(int userRank)
    {
        RankText.text = userRank.ToString();

        // Any other rank shows no box and leaves Rankimage's existing color. Indexes 0, 1 and 2 of
        // userPositionBox match ranks 1, 2 and 3.
        switch (userRank)
        {
            case 1:
                userPositionBox[0].gameObject.SetActive(true);
                Rankimage.color = Gold;
                break;
            case 2:
                userPositionBox[1].gameObject.SetActive(true);
                Rankimage.color = Silver;
                break;
            case 3:
                userPositionBox[2].gameObject.SetActive(true);
                Rankimage.color = Bronze;
                break;
        }
    }

}
