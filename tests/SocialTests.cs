/*
 * Exercises the social sign-in and leaderboard screens. SignIn sets the name the login reports
 * through an environment variable, opens the leaderboard canvas when it is hidden and presses a
 * login button. Rows gathers the text of every row field with a given object name. Tests press
 * save and show buttons on the main screen or the numbered second screen, then compare names,
 * scores, levels, row badges and logged messages. Host.Reset plus a logout between two sign-ins
 * lets a second person's score join the same leaderboard.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SocialTests : GameTest
{
    /// <summary>Opens the leaderboard canvas and signs in as the person named.</summary>
    static void SignIn(string person, string login = "Login")
    {
        // The name is set before the press so the login picks it up; a null value makes the login
        // cancel, as a later test relies on.
        Environment.SetEnvironmentVariable("FB_USER_NAME", person);
        // The canvas is opened only when hidden, so a repeated sign-in in the same scene skips the
        // Leaderboard press.
        if (!LeaderboardCanvasSingleton.instance.gameObject.activeSelf)
        {
            Press("Leaderboard");
            Wait(0.3f);
        }
        Press(login);
        Wait(0.2f);
    }

    static string[] Rows(string field)
    {
        // Values come back in the order FindObjectsOfType returns them, which the leaderboard
        // tests compare directly against the ranked order.
        return UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.name == field).Select(t => t.text).ToArray();
    }

    [Fact]
    public void LoginShowsNameScoreAndLevelAndLogoutResetsTheScreen()
    {
        Load();
        SignIn("Ann Lee");
        Assert.Equal("Ann Lee", Text("UserName"));
        Assert.Equal("Score\n0", Text("HighScore"));
        Assert.Equal("Level\n1", Text("PlayerLevel"));
        Assert.Equal("Logout", Text("LoginLabel"));
        // The profile picture arrives as a texture 100 pixels wide.
        Assert.Equal(100, YourScript.instance.profilePicture.sprite.texture.width);
        Assert.False(Active("panel_loginLoading"));

        // While the button reads Logout, the same Login press signs out and brings back the
        // prompt.
        Press("Login");
        Assert.Equal("You're not signed into Facebook", Text("UserName"));
        Assert.Equal("Login", Text("LoginLabel"));
        Assert.True(Active("panel_loginPrompt"));
        Assert.False(Active("panel_playerInfo"));

        // A cancelled login takes the loading panel down again.
        Environment.SetEnvironmentVariable("FB_USER_NAME", null);
        Press("Login");
        Wait(0.1f);
        Assert.False(Active("panel_loginLoading"));
        Assert.True(Active("panel_loginPrompt"));
        AssertNoError();
    }

    [Fact]
    public void TheLeaderboardRanksTwoPeopleByScore()
    {
        Load();
        PlayerPrefs.SetInt("BEST_SCORE", 50);
        SignIn("Ann Lee");
        Press("ShowLeaderboard");
        Press("SaveScore");
        Wait(0.1f);
        // The reset and logout clear the first sign-in, while the first saved score remains on the
        // leaderboard for the second person.
        Host.Reset();
        Facebook.Unity.FB.LogOut();
        Load();
        PlayerPrefs.SetInt("BEST_SCORE", 120);
        SignIn("Bob");
        Press("ShowLeaderboard");
        Press("SaveScore");
        Wait(0.1f);

        // The higher score ranks first, so 120 sits above 50, with level 2 against level 1. The
        // first row turns on position box 0 and the second row box 1.
        Assert.Equal(new[] { "1", "2" }, Rows("RowRank"));
        Assert.Equal(new[] { "Bob", "Ann Lee" }, Rows("RowName"));
        Assert.Equal(new[] { "Score 120", "Score 50" }, Rows("RowScore"));
        Assert.Equal(new[] { "Level 2", "Level 1" }, Rows("RowLevel"));
        var rows = UnityEngine.Object.FindObjectsOfType<LeaderboardEntry>();
        Assert.Equal(100, rows[1].PictureImage.sprite.rect.width);
        Assert.True(rows[0].userPositionBox[0].gameObject.activeSelf);
        Assert.True(rows[1].userPositionBox[1].gameObject.activeSelf);
        Assert.False(rows[1].userPositionBox[0].gameObject.activeSelf);
        Assert.Equal("Bob", Text("InfoName"));
    }

    [Fact]
    public void SavingKeepsTheHigherStoredScore()
    {
        Load();
        PlayerPrefs.SetInt("BEST_SCORE", 80);
        SignIn("Ann Lee");
        Press("ShowLeaderboard");
        Press("SaveScore");
        Wait(0.1f);
        // The stored high score keeps 80 when 40 is saved later, while the leaderboard row shows
        // the score just submitted.
        Assert.Equal("80", PlayfabFacebook_Controller.SharedInstance.PlayerHighScore);
        PlayerPrefs.SetInt("BEST_SCORE", 40);
        Press("SaveScore");
        Wait(0.1f);
        Assert.Equal("80", PlayfabFacebook_Controller.SharedInstance.PlayerHighScore);
        Assert.Equal("Score\n80", YourScript.instance.playerHighScore.text);
        Assert.Equal(new[] { "Score 40" }, Rows("RowScore"));
    }

    [Fact]
    public void TheSimpleScreenSavesATypedScoreAndColoursTheTopRows()
    {
        Load();
        SignIn("Ann Lee", "Login2");
        Assert.Equal("Logout of FB", Text("LoginLabel2"));
        Assert.Equal("Ann Lee", Text("UserName2"));
        Assert.Equal("no games played", Text("HighScore2"));
        // The typed score is saved on the second screen, and the single row, as top entry, gets
        // the Gold rank colour.
        Program.Run("type Score2 75");
        Press("SaveScore2");
        Wait(0.1f);
        Assert.Equal("75", Text("HighScore2"));
        Press("ShowLeaderboard2");
        var row = UnityEngine.Object.FindObjectOfType<LeaderboardEntry2>();
        Assert.Equal("75", row.ScoreText.text);
        Assert.Equal(row.Gold, row.Rankimage.color);
    }

    [Fact]
    public void CheckedMistakesAreLoggedAndChangeNothing()
    {
        Load();
        // Pressing ShowLeaderboard2 in place of a login leaves the user logged out, so both show
        // and save only log refusals.
        SignIn("Ann Lee", "ShowLeaderboard2");
        Press("SaveScore2");
        Assert.Contains("Cannot Show Leaderboard because you are NOT logged on to Facebook", Output);
        Assert.Contains("Cannot save score because you are NOT logged on to Facebook", Output);

        // Clearing the title id makes the login log an error and leaves the login flag false.
        PlayfabFacebook_Controller.SharedInstance.playFabTitleId = "";
        Press("Login");
        Assert.Contains("Error: PlayFab Title Id is null", Output);
        Assert.False(PlayfabFacebook_Controller.SharedInstance._IsLoginToFacebook);

        // With a title id restored and a login done, saving an empty score field only logs a
        // message, and the high score stays null.
        PlayfabFacebook_Controller.SharedInstance.playFabTitleId = "C0B1A";
        Press("Login2");
        Wait(0.1f);
        Press("SaveScore2");
        Assert.Contains("Score field is Empty - enter some numbers and try it again.", Output);
        Assert.Null(PlayfabFacebook_Controller.SharedInstance.PlayerHighScore);
    }
}
