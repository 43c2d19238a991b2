/*
 * Plays runs, mostly with the tutorial skipped, and checks bricks and pickups. Obstacles keep
 * spawning as pickups and then a column, with prices that grow with the score. Pickups feed the
 * score, the HUD and the trail, and a brick drains balls with time frozen. A run ends when the
 * balls run short, a price-one brick costs one ball without a freeze, and a power-up brick lets
 * the ball break bricks for free while its colour cycles. Each test drives the ball through
 * GameTest's Steer and Hover helpers and reads state from GameManager and Player.
 */
using System.Collections.Generic;
using System.Linq;
using TalroDor.ColorBallZ;
using UnityEngine;
using Xunit;

public class BrickTests : GameTest
{
    [Fact]
    public void PickupsThenAColumnAreSpawnedAgainAndAgainWithPricesThatGrowWithTheScore()
    {
        // A stored count of 3 marks the tutorial as seen, so the run opens on the level intro
        // instead of Tutorial1.
        PlayerPrefs.SetInt("TUTORIAL_COUNT", 3);
        Load();
        StartRun();
        var spawned = new List<Obstacle>();
        int firstPrices = 0, firstScore = 0;
        Steer(PickupsThen(Cheapest), () =>
        {
            // Collects each new obstacle once, in spawn order; level-info obstacles are left out
            // so they never count as a pickup or a column.
            spawned.AddRange(Game.list_activeObstacles.Select(t => t.GetComponent<Obstacle>()).Where(o => !o.isLevelInfo && !spawned.Contains(o)));
            // firstPrices stays 0 until the first column is seen, so the first column's top price
            // and the score at that moment are recorded once.
            if (firstPrices == 0 && Column())
            {
                firstPrices = Column().array_bricks.Where(b => !b.hasPowerUp).Max(b => b.ballAmount);
                firstScore = Game.Score;
            }
            // Stops once a second column exists, so spawned holds pickups, the first column,
            // pickups, then the second column.
            return spawned.Count(o => !o.isBall) == 2;
        }, 20);
        Assert.False(Game.IsGameOver);
        var kinds = spawned.Select(o => o.isBall).ToList();
        int first = kinds.IndexOf(false);
        Assert.InRange(first, 3, 5);
        // Counts the pickups between the two columns: for spawned [b,b,b,b,C,b,b,b,C], first is 4
        // and 9 - 4 - 2 gives 3.
        Assert.InRange(kinds.Count - first - 2, 3, 5);
        // The upper bound grows with the score: a score of 12 allows a top price of up to 4 + 12 /
        // 5 = 6.
        Assert.InRange(firstPrices, 3, 4 + firstScore / 5);

        // Lifts the score to exactly 70 and turns off the ball's collider, so nothing it passes
        // changes the score before the next column appears.
        Game.AddPoints(70 - Game.Score);
        Ball._collider.enabled = false;
        Obstacle column = null;
        // With no aim the ball hovers mid-screen until a column newer than the last recorded
        // obstacle appears.
        Steer(o => null, () => (column = Column(spawned.Last())) != null, 10);
        Assert.InRange(column.array_bricks.Where(b => !b.hasPowerUp).Max(b => b.ballAmount), 14, 23);
        Assert.Equal(7.5f, column.transform.position.x, 1);
        Wait(1);
        // After one second the column has moved left by 13.75 divided by the game speed.
        Assert.Equal(7.5f - 13.75f / Game.GetGameSpeed(), column.transform.position.x, 1);
    }

    [Fact]
    public void APickupAddsBallsAndPointsThatTheHudAndTrailFollow()
    {
        PlayerPrefs.SetInt("TUTORIAL_COUNT", 3);
        Load();
        StartRun();
        // Aims at each ball obstacle's first pickup and stops at the first ball gained.
        Steer(PickupsThen(o => o.array_bricks[0]), () => Ball.Balls > 0, 10);
        Wait(0.1f);
        int balls = Ball.Balls;
        Assert.InRange(balls, 1, 5);
        // Each ball picked up is also one point, so the score equals the ball count.
        Assert.Equal(balls, Game.Score);
        Assert.Equal("Score: <color=white>" + balls + "</color>", Text("Score"));
        Assert.Equal(balls.ToString(), Text("Balls"));
        Assert.Equal(balls.ToString(), Ball.tm_balls.text);
        // The trail shows one visible orb per ball.
        Assert.Equal(balls, Object.FindObjectsOfType<PlayerTrailOrb>().Count(o => o.sr.enabled));
    }

    [Fact]
    public void ABrickCostsItsPriceOneBallATickWithTimeFrozen()
    {
        var column = PlayToFirstColumn();
        // Twenty extra balls are enough to pay for the priciest brick in full.
        Ball.AddBalls(20, true);
        Brick brick = column.array_bricks.OrderBy(b => b.ballAmount).Last();
        int price = brick.ballAmount;
        // A freeze (timeScale 0) marks the first tick of paying for the brick.
        Steer(o => brick.transform, () => Time.timeScale == 0, 4);
        // Rebuilds the totals from before the first tick: if the price is 10, ballAmount has
        // dropped to 9 and 29 balls remain, then balls is 30 and score is one lower than now.
        int balls = Ball.Balls + price - brick.ballAmount, score = Game.Score - price + brick.ballAmount;
        float x = column.transform.position.x;
        Wait(0.1f);
        Assert.True(Ball.IsBreakingBrick);
        // The column does not move while time is frozen.
        Assert.Equal(x, column.transform.position.x);
        Assert.Equal(balls - (price - brick.ballAmount), Ball.Balls);
        // Reads the private _moving flag by reflection: at least one trail orb must be travelling
        // while the brick is paid.
        Assert.Contains(Object.FindObjectsOfType<PlayerTrailOrb>(), o => (bool)typeof(PlayerTrailOrb).GetField("_moving", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o));
        // Once time runs again the whole price has been paid in balls and added to the score.
        WaitUntil(() => Time.timeScale == 1, 5);
        Assert.Equal(balls - price, Ball.Balls);
        Assert.Equal(score + price, Game.Score);
        Assert.False(brick.sr.enabled);
        // Breaking one brick turns off the colliders of the whole column, so the ball passes
        // through it.
        Assert.All(column.array_bricks, b => Assert.False(b.boxCollider2D.enabled));
        Assert.False(Game.IsGameOver);
    }

    [Fact]
    public void TooFewBallsEndTheRunAfterSpendingThem()
    {
        var column = PlayToFirstColumn();
        // Leaves exactly one ball, which is fewer than any column price.
        Ball.AddBalls(1, true);
        while (Ball.Balls > 1)
            Ball.UseBall();
        Brick brick = column.array_bricks.OrderBy(b => b.ballAmount).Last();
        int price = brick.ballAmount;
        Steer(o => brick.transform, () => Game.IsGameOver, 4);
        Assert.True(Game.IsGameOver);
        Assert.Equal(0, Ball.Balls);
        // The single ball was spent on one tick, so the brick's price dropped by one and time was
        // restored when the run ended.
        Assert.Equal(price - 1, brick.ballAmount);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ACostOneBrickCostsOneBallWithoutFreezingTime()
    {
        // No TUTORIAL_COUNT is set, so the tutorial plays and its brick is the one aimed at.
        Load();
        StartRun();
        Ball.AddBalls(1, true);
        Brick brick = null;
        int balls = 0, score = 0;
        Steer(o =>
        {
            // The first obstacle that has a tutorialBrick fixes the target, and the balls and
            // score at that moment are recorded.
            if (!brick && o.tutorialBrick)
            {
                brick = o.tutorialBrick;
                balls = Ball.Balls;
                score = Game.Score;
            }
            return brick ? brick.transform : null;
        }, () => brick && !brick.sr.enabled || Time.timeScale == 0, 10);
        Assert.Equal(1, Time.timeScale);
        Assert.False(brick.sr.enabled);
        Assert.Equal(balls - 1, Ball.Balls);
        Assert.Equal(score + 1, Game.Score);
        Assert.False(Game.IsGameOver);
    }

    [Fact]
    public void APowerUpBrickGivesFiveSecondsOfFreeBreakingInRainbowColours()
    {
        var column = PlayToFirstColumn();
        // Makes sure the column has a power-up brick, and Single then requires exactly one.
        if (!column.hasPowerUp)
            column.GivePowerUp();
        Brick brick = column.array_bricks.Single(b => b.hasPowerUp);
        Assert.True(brick.GetComponent<_2dxFX_PlasmaRainbow>().enabled);
        // Gives exactly as many balls as the power-up brick's price.
        Ball.AddBalls(brick.ballAmount, true);
        Steer(o => brick.transform, () => Ball.IsPoweredUp, 4);
        Assert.True(Ball.ps_getPowerUp.gameObject.activeSelf);
        var colours = new HashSet<Color>();
        // Samples the ball's colour on each of 30 frames; more than 3 distinct values show it
        // cycling.
        for (int i = 0; i < 30; i++, Host.Frame())
            colours.Add(Ball.sr.color);
        Assert.True(colours.Count > 3);

        Brick priced = null;
        int balls = Ball.Balls, score = Game.Score;
        // Aims at the first active brick of the next obstacle flagged isBall; the ball count must
        // be unchanged once that brick is hidden.
        Steer(o => o.isBall && (priced = o.array_bricks.FirstOrDefault(b => b.gameObject.activeSelf)) ? priced.transform : null, () => priced && !priced.sr.enabled, 4);
        Assert.Equal(balls, Ball.Balls);
        Assert.True(Game.Score > score);
        // With the collider off, hovering for 5 seconds touches nothing while the power-up runs
        // out and the colour returns to white.
        Ball._collider.enabled = false;
        Hover(0, 5);
        Assert.False(Ball.IsPoweredUp);
        Assert.Equal(Color.white, Ball.sr.color);
    }
}
