/*
 * Drives the main menu through the shared test host: each test loads the scene, presses named
 * buttons and advances simulated time with Wait. It then checks objects, colours or logged output.
 * The leaderboard canvas is checked across a level reload. The link buttons are checked by the
 * exact sequence of lines they log. The background is checked by whether its blinking sprite keeps
 * changing colour, and a mobile-only switch by flipping the platform flag and rebuilding the host.
 */
using TalroDor.ColorBallZ;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void TheLeaderboardCanvasFadesInAndOutBeforeAndAfterAReload()
    {
        Load();
        // Two passes with a level reload between them show the fade still works after the scene
        // reloads, which is why the singleton is fetched again on each pass.
        for (int load = 0; load < 2; load++)
        {
            var canvas = LeaderboardCanvasSingleton.instance.GetComponent<CanvasGroup>();
            Assert.False(canvas.gameObject.activeSelf);
            Press("Leaderboard");
            Assert.True(canvas.gameObject.activeSelf);
            // Right after the press the canvas is shown but not yet interactable; 0.3 s later the
            // fade-in has finished and input is enabled.
            Assert.False(canvas.interactable);
            Wait(0.3f);
            Assert.True(canvas.alpha >= 1 && canvas.interactable);
            Press("Close");
            Wait(0.1f);
            // 0.1 s into the fade-out, alpha must sit strictly between the two ends; 0.3 s later
            // the canvas is switched off.
            Assert.InRange(canvas.alpha, 0.01f, 0.99f);
            Wait(0.3f);
            Assert.False(canvas.gameObject.activeSelf);
            Util.ReloadLevel();
            Host.Frame();
        }
        AssertNoError();
    }

    [Fact]
    public void LinksOpenTheirAddressesAndWatchAdShowsAVideo()
    {
        Load();
        Press("MoreGames");
        Press("Like");
        Press("Website");
        Press("Rate");
        Press("Scores");
        Press("WatchAd");
        // Everything logged before the first link line is cut off and carriage returns are
        // removed, so the comparison holds whatever newline style the host writes. Off mobile, the
        // Scores button only logs a warning instead of opening a page.
        Assert.Equal(string.Join("\n",
            "Open URL: http://assets.example/more-games",
            "Open URL: fb://profile/000000000000000",
            "Open URL: https://www.facebook.com/studiopage",
            "Open URL: http://studio.example",
            "Open URL: https://play.google.com/store/apps/details?id=com.example.game",
            "Warning: OnClickedOpenLeaderboard : works only on mobile (iOS & Android), with Very Simple Leaderboard : http://u3d.as/qxf",
            "Ad shown: rewardedVideo"), Output.Substring(Output.IndexOf("Open URL")).Trim().Replace("\r", ""));
    }

    [Fact]
    public void TheBackgroundBlinksUntilTheRunEndsAndColoursFollowTheLevel()
    {
        // Level 9 wraps past the six colours to the third.
        PlayerPrefs.SetInt("BEST_SCORE", 850);
        Load();
        var background = Background._instance;
        Assert.Equal(Game.colors[2], background.sr_top.color);
        Assert.Equal(Game.colors[2], background.sr_bottom.color);
        Assert.Equal(Game.colors[2], Object.FindObjectOfType<UI_MainMenu>().txt_level.color);
        // Blinking shows as a colour change within 0.05 s.
        Color blink = background.srToBlink.color;
        Wait(0.05f);
        Assert.NotEqual(blink, background.srToBlink.color);

        StartRun();
        Assert.Equal(Game.colors[2], UI_InGame._instance.txt_Score.color);
        Wait(1.5f);
        Assert.True(Game.IsGameOver);
        // Without input the run ends within 1.5 s, and from then on the blinking colour stays
        // fixed.
        blink = background.srToBlink.color;
        Wait(0.5f);
        Assert.Equal(blink, background.srToBlink.color);
    }

    [Fact]
    public void DesactivateIfMobileHidesItsObjectOnAPhone()
    {
        Load();
        Assert.True(Active("MoreGames"));
        Application.isMobilePlatform = true;
        try
        {
            // The host is reset so that the second load rebuilds the scene with the flag set; the
            // finally block restores the flag so other tests run as desktop.
            Host.Reset();
            Load();
            Assert.False(Active("MoreGames"));
        }
        finally
        {
            Application.isMobilePlatform = false;
        }
    }
}
