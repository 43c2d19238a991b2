/*
 * Fills one leaderboard row. Each setter writes a single value into its UI element, and the rank
 * setter also shows a position box for the top three.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardEntry : MonoBehaviour
{

    public Image PictureImage;
    public Text NameText;
    public Text ScoreText;
    public Text LevelText;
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
        ScoreText.text = "Score " + userScore.ToString();

        // Level is floor(score / 100) + 1, so a score of 250 gives level 3 and 99 gives level 1.
        LevelText.text = "Level " + (Mathf.FloorToInt(userScore * 1f / 100f) + 1).ToString();
    }

    public void SetUserRank(int userRank)
    {
        RankText.text = userRank.ToString();

        // Ranks other than 1 to 3 show no box. Indexes 0, 1 and 2 must exist in userPositionBox.
        switch (userRank)
        {
            case 1:
                userPositionBox[0].gameObject.SetActive(true);
                break;
            case 2:
                userPositionBox[1].gameObject.SetActive(true);
                break;
            case 3:
                userPositionBox[2].gameObject.SetActive(true);
                break;
        }
    }

}
