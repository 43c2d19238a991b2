/*
 * Plays whole rounds: a run is started and points are added directly. The ball is then either
 * followed by Steer until the run ends or left to fall until a failure panel appears. Fail and
 * FailToResults wrap the waits for the second-chance countdown and the results screen. The tests
 * then read panel activity, labels, stored PlayerPrefs counters and logged analytics, ad and share
 * lines. Delays such as 1.8 s before the countdown reads 10 and 1.6 s after Play are the timings
 * the assertions depend on.
 */
using System.Linq;
using TalroDor.ColorBallZ;
using UnityEngine;
using Xunit;

public class RoundTests : GameTest
{
    /// <summary>Lets the ball fall to the bottom bar and waits for the second-chance panel.</summary>
    static void Fail()
    {
        // Either panel ends the wait, because a run that has already used its second chance goes
        // straight to game over; the 6 bounds how long the wait may last.
        WaitUntil(() => Active("panel_2ndChance") || Active("panel_gameOver"), 6);
    }

    [Fact]
    public void ReachingTheGoalCompletesTheLevelAndTheNextRunIsTheNextLevel()
    {
        // The counter is stored before Load so it is already in place when the scene starts.
        PlayerPrefs.SetInt("TUTORIAL_COUNT", 3);
        Load();
        StartRun();
        // The 99 points are added at once, then Steer follows each ball object until the run is
        // over; the run ends as a completed level.
        Game.AddPoints(99);
        Steer(o => o.isBall ? o.ballObj1.transform : null, () => Game.IsGameOver, 10);
        Assert.True(Game.LevelCompleted);
        Assert.True(FX_LevelComplete._instance._content.activeSelf);
        Wait(0.2f);
        Assert.Equal("Level Complete!", Text("Title"));
        Assert.Equal("Next Level", Text("PlayLabel"));
        Assert.Equal("I beat", Text("CardIntro"));
        // The completing score becomes both the best and the last score.
        Assert.Equal(Game.Score, Util.GetBestScore());
        Assert.Equal(Game.Score, Util.GetLastScore());

        Press("Play");
        Wait(1.6f);
        Assert.True(Game.IsGameStarted);
        // Play on the completion screen starts level 2, whose goal reads 200.
        Assert.Equal(2, Game.Level);
        Assert.Equal("Goal: <color=white>200</color>", Text("Goal"));
        Assert.Equal("Level <color=white>2</color>", Text("Level"));
        Assert.Contains("Level 2", Object.FindObjectsOfType<TMPro.TextMeshPro>().Select(t => t.text));
    }

    [Fact]
    public void AFailedRunOffersAVideoThatRestartsTheLevelOnceWithTheScoreAndTenBalls()
    {
        Load();
        StartRun();
        Game.AddPoints(30);
        Fail();
        int score = Game.Score;
        Assert.True(Active("panel_2ndChance"));
        // 1.8 s after the failure the countdown shows 10 and one second later 9, so it ticks once
        // per second.
        Wait(1.8f);
        Assert.Equal("10", Text("Timer"));
        Wait(1);
        Assert.Equal("9", Text("Timer"));

        Press("WatchVideo");
        Assert.Contains("Ad shown: rewardedVideo", Output);
        Wait(1.8f);
        Assert.True(Game.IsGameStarted);
        Assert.False(Active("panel_main"));
        // The video restarts the same level, keeps the score, gives 10 balls and logs no second
        // start event.
        Assert.Equal(score, Game.Score);
        Assert.Equal("Score: <color=white>" + score + "</color>", Text("Score"));
        Assert.Equal(10, Ball.Balls);
        Assert.Single(Output.Split('\n'), l => l.StartsWith("GameAnalytics: Start game"));

        Program.Run("tap");
        // A second failure in the same run gets no offer and goes to the failed results, which
        // report the final score.
        Fail();
        Wait(0.2f);
        Assert.True(Active("panel_gameOver"));
        Assert.Equal("Level Failed!", Text("Title"));
        Assert.Contains("GameAnalytics: Complete game score " + Game.Score, Output);
    }

    [Fact]
    public void SkippingOrLettingTheCountdownEndShowsTheResults()
    {
        Load();
        StartRun();
        Fail();
        Wait(1.8f);
        Press("Skip");
        Wait(1.9f);
        Assert.True(Active("panel_gameOver"));
        Assert.Equal("Level Failed!", Text("Title"));
        Assert.Equal("Retry", Text("PlayLabel"));
        Assert.Equal("I'm on", Text("CardIntro"));

        Press("Play");
        Wait(1.6f);
        Program.Run("tap");
        Fail();
        // The new run gets the offer again; waiting 1.8 s plus the full 10 s lets the countdown
        // run out, and the panel stays up until the results appear 1.9 s later.
        Wait(1.8f + 10);
        Assert.True(Active("panel_2ndChance"));
        Wait(1.9f);
        Assert.True(Active("panel_gameOver"));
    }

    [Fact]
    public void TheBestScoreOnlyRises()
    {
        Load();
        StartRun();
        Game.AddPoints(30);
        Fail();
        int best = Game.Score;
        Assert.Equal(best, Util.GetBestScore());
        // Reloading and running one frame lets the menu show the stored best score.
        Util.ReloadLevel();
        Host.Frame();
        Assert.Equal("Best\n" + best, Text("BestScore"));
        StartRun();
        Fail();
        Assert.Equal(Game.Score, Util.GetLastScore());
        // The second run gets no added points, so it scores below the first; the last score
        // follows it while the best score stays put.
        Assert.True(Game.Score < best);
        Assert.Equal(best, Util.GetBestScore());
    }

    /// <summary>Fails a run, skips the video and waits until the results are ready.</summary>
    static void FailToResults()
    {
        Fail();
        Wait(1.8f);
        Press("Skip");
        Wait(1.8f + 1.6f);
    }

    [Fact]
    public void EverySixthResultsScreenShowsAnInterstitial()
    {
        // Starting the counter at 4, the first results screen raises it to 5 with no ad. The
        // second reaches the sixth, shows the video ad and resets the counter to 0.
        PlayerPrefs.SetInt("GAMEOVER_COUNT", 4);
        Load();
        StartRun();
        FailToResults();
        Assert.DoesNotContain("Ad shown: video", Output);
        Assert.Equal(5, PlayerPrefs.GetInt("GAMEOVER_COUNT"));

        Press("Play");
        Wait(1.6f);
        Program.Run("tap");
        FailToResults();
        Assert.Contains("Ad shown: video", Output);
        Assert.Equal(0, PlayerPrefs.GetInt("GAMEOVER_COUNT"));
    }

    [Fact]
    public void ShareSendsTheScreenshotToTheShareSheetOnceAtATime()
    {
        Load();
        StartRun();
        FailToResults();
        Press("Share");
        Wait(0.1f);
        // This press comes 0.1 s into the first share and adds nothing: only one share line exists
        // by 0.35 s, and a press made after that produces a second line.
        Press("Share");
        Assert.DoesNotContain("Share sheet", Output);
        Wait(0.25f);
        Assert.Single(Output.Split('\n'), l => l == "Share sheet: a picture of 720x1280");
        Press("Share");
        Wait(0.35f);
        Assert.Equal(2, Output.Split('\n').Count(l => l.StartsWith("Share sheet")));
    }

    [Fact]
    public void AnalyticsInitialiseAndReportEachStartAndTheCompletedScore()
    {
        PlayerPrefs.SetInt("TUTORIAL_COUNT", 3);
        Load();
        // InRange fails if either line is missing, because IndexOf then returns -1 and the init
        // line falls outside 0 to the index of the start line.
        Assert.InRange(Output.IndexOf("GameAnalytics: initialized"), 0, Output.IndexOf("GameAnalytics: Start game"));
        StartRun();
        Game.AddPoints(99);
        Steer(o => o.isBall ? o.ballObj1.transform : null, () => Game.IsGameOver, 10);
        // A completed level shows the completion content rather than the game-over panel, yet it
        // still reports the score.
        Assert.False(Active("panel_gameOver"));
        Assert.Contains("GameAnalytics: Complete game score " + Game.Score, Output);
        Wait(0.2f);
        Press("Play");
        Wait(1.6f);
        // There are two start lines: one already logged by the time loading finishes and one for
        // level 2.
        Assert.Equal(2, Output.Split('\n').Count(l => l.StartsWith("GameAnalytics: Start game")));
    }
}
