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
        PlayerPrefs.SetInt("TUTORIAL_COUNT", 3);
        Load();
        StartRun();
        var spawned = new List<Obstacle>();
        int firstPrices = 0, firstScore = 0;
        Steer(PickupsThen(Cheapest), () =>
        {
            spawned.AddRange(Game.list_activeObstacles.Select(t => t.GetComponent<Obstacle>()).Where(o => !o.isLevelInfo && !spawned.Contains(o)));
            if (firstPrices == 0 && Column())
            {
                firstPrices = Column().array_bricks.Where(b => !b.hasPowerUp).Max(b => b.ballAmount);
                firstScore = Game.Score;
            }
            return spawned.Count(o => !o.isBall) == 2;
        }, 20);
        Assert.False(Game.IsGameOver);
        var kinds = spawned.Select(o => o.isBall).ToList();
        int first = kinds.IndexOf(false);
        Assert.InRange(first, 3, 5);
        Assert.InRange(kinds.Count - first - 2, 3, 5);
        Assert.InRange(firstPrices, 3, 4 + firstScore / 5);

        Game.AddPoints(70 - Game.Score);
        Ball._collider.enabled = false;
        Obstacle column = null;
        Steer(o => null, () => (column = Column(spawned.Last())) != null, 10);
        Assert.InRange(column.array_bricks.Where(b => !b.hasPowerUp).Max(b => b.ballAmount), 14, 23);
        Assert.Equal(7.5f, column.transform.position.x, 1);
        Wait(1);
        Assert.Equal(7.5f - 13.75f / Game.GetGameSpeed(), column.transform.position.x, 1);
    }

    [Fact]
    public void APickupAddsBallsAndPointsThatTheHudAndTrailFollow()
    {
        PlayerPrefs.SetInt("TUTORIAL_COUNT", 3);
        Load();
        StartRun();
        Steer(PickupsThen(o => o.array_bricks[0]), () => Ball.Balls > 0, 10);
        Wait(0.1f);
        int balls = Ball.Balls;
        Assert.InRange(balls, 1, 5);
        Assert.Equal(balls, Game.Score);
        Assert.Equal("Score: <color=white>" + balls + "</color>", Text("Score"));
        Assert.Equal(balls.ToString(), Text("Balls"));
        Assert.Equal(balls.ToString(), Ball.tm_balls.text);
        Assert.Equal(balls, Object.FindObjectsOfType<PlayerTrailOrb>().Count(o => o.sr.enabled));
    }

    [Fact]
    public void ABrickCostsItsPriceOneBallATickWithTimeFrozen()
    {
        var column = PlayToFirstColumn();
        Ball.AddBalls(20, true);
        Brick brick = column.array_bricks.OrderBy(b => b.ballAmount).Last();
        int price = brick.ballAmount;
        Steer(o => brick.transform, () => Time.timeScale == 0, 4);
        int balls = Ball.Balls + price - brick.ballAmount, score = Game.Score - price + brick.ballAmount;
        float x = column.transform.position.x;
        Wait(0.1f);
        Assert.True(Ball.IsBreakingBrick);
        Assert.Equal(x, column.transform.position.x);
        Assert.Equal(balls - (price - brick.ballAmount), Ball.Balls);
        Assert.Contains(Object.FindObjectsOfType<PlayerTrailOrb>(), o => (bool)typeof(PlayerTrailOrb).GetField("_moving", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o));
        WaitUntil(() => Time.timeScale == 1, 5);
        Assert.Equal(balls - price, Ball.Balls);
        Assert.Equal(score + price, Game.Score);
        Assert.False(brick.sr.enabled);
        Assert.All(column.array_bricks, b => Assert.False(b.boxCollider2D.enabled));
        Wait(0.5f);
        Assert.False(Game.IsGameOver);
    }
}
