/*
 * Plays from the title menu and checks how a run starts and ends. The menu shows the level and
 * best score, and the run starts only after a delay. At the start the HUD appears, the ball is
 * held until the first tap, and the tutorial obstacles lead into the level intro on the first
 * three runs only. A tap lifts the ball, and the bottom bar or the top bar ends the run. The tests
 * use GameTest's Load, Press, Wait and Hover helpers.
 */
using System.Collections.Generic;
using System.Linq;
using TalroDor.ColorBallZ;
using UnityEngine;
using Xunit;

public class GameplayTests : GameTest
{
    [Fact]
    public void TitleMenuShowsLevelAndBestAndStartsTheRunLater()
    {
        Load();
        Assert.Equal("Level\n<color=white>1</color>", Text("Level"));
        Assert.Equal("Best\n<color=white>0</color>", Text("Best"));
        Press("Start");
        // The run starts between 1.4 and 1.6 seconds after Start is pressed, and the menu panel is
        // gone by then.
        Wait(1.4f);
        Assert.False(Game.IsGameStarted);
        Wait(0.2f);
        Assert.True(Game.IsGameStarted);
        Assert.False(Active("panel_main"));
    }

    [Fact]
    public void RunStartShowsTheHudAndTheFirstTapLaunchesTheBallOnce()
    {
        Load();
        Press("Start");
        Wait(1.6f);
        Assert.Equal("Score: <color=white>0</color>", Text("Score"));
        Assert.Equal("Goal: <color=white>100</color>", Text("Goal"));
        Assert.Equal("Level <color=white>1</color>", Text("Level"));
        Assert.True(Active("Tutorial1(Clone)"));
        Vector3 held = Ball.transform.position;
        Wait(1);
        // Until the first tap the ball stays where it is.
        Assert.Equal(held, Ball.transform.position);

        Program.Run("tap");
        var chain = new List<Obstacle>();
        var names = new List<string>();
        // Hovers at height 3 for 19 seconds, recording each new level obstacle by name without
        // "(Clone)".
        for (int i = 0; i < 19 * 60; i++)
        {
            Hover(3, 1 / 60f);
            foreach (var o in Object.FindObjectsOfType<Obstacle>().Where(o => !o.isUp && !o.isDown && !chain.Contains(o)))
            {
                chain.Add(o);
                names.Add(o.name.Replace("(Clone)", ""));
            }
        }
        // The ball keeps a fixed x of -2.5 while the obstacles move.
        Assert.Equal(-2.5f, Ball.transform.position.x, 2);
        Assert.Equal(new[] { "Tutorial1", "Tutorial2", "Tutorial3", "LevelIntro" }, names);
        Assert.False(Game.IsGameOver);
        AssertNoError();
    }

    [Fact]
    public void TutorialPlaysOnTheFirstThreeRunsOnly()
    {
        for (int run = 1; run <= 4; run++)
        {
            // The world is reset between runs while the stored run count carries over, so runs 1
            // to 3 show Tutorial1 and run 4 shows LevelIntro2.
            Host.Reset();
            Load();
            Press("Start");
            Wait(1.6f);
            Assert.Equal(run <= 3, Active("Tutorial1(Clone)"));
            Assert.Equal(run > 3, Active("LevelIntro2(Clone)"));
        }
        Assert.Contains("Level 1", Object.FindObjectsOfType<TMPro.TextMeshPro>().Select(t => t.text));
        Assert.Contains("Goal: 100 Points", Object.FindObjectsOfType<TMPro.TextMeshPro>().Select(t => t.text));
    }

    [Fact]
    public void TappingHoldsTheBallUpAndTheBottomBarEndsTheRun()
    {
        Load();
        StartRun();
        Program.Run("tap");
        // One tap sets the upward speed to about 5.
        Assert.Equal(5, Ball.rb.velocity.y, 1);
        Hover(2, 3);
        Assert.False(Game.IsGameOver);
        Assert.InRange(Ball.transform.position.y, 1.5f, 3f);
        // With no more taps the ball falls for 1.5 seconds onto the bottom bar, which ends the run
        // near y -6.5 to -8.
        Wait(1.5f);
        Assert.True(Game.IsGameOver);
        Assert.InRange(Ball.transform.position.y, -8f, -6.5f);
    }

    [Fact]
    public void TheTopBarEndsTheRunToo()
    {
        Load();
        StartRun();
        // Tapping whenever the ball is below 9 carries it into the top bar within 3 seconds.
        Hover(9, 3);
        Assert.True(Game.IsGameOver);
    }
}
