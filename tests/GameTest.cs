using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Facebook.Unity;
using TalroDor.ColorBallZ;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the example's scene in a fresh world with its own data folder; what is printed
/// (logs, addresses, ads) is kept in Output.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "colorballz-" + Guid.NewGuid());
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
        Environment.SetEnvironmentVariable("FB_USER_NAME", null);
        Console.SetOut(output);
        Host.Reset();
        FB.LogOut();
        DG.Tweening.DOTween.KillAll();
        typeof(InputTouch).GetField("OnTouchScreen", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        GameManager._autoRetrySameLevel = GameManager._usedSecondChance = false;
        UnityEngine.Random.InitState(7);
    }

    public void Dispose()
    {
        Host.Reset();
        Console.SetOut(console);
        Directory.Delete(folder, true);
    }

    protected string Output { get { return output.ToString(); } }

    protected static GameManager Game { get { return GameManager._instance; } }

    protected static Player Ball { get { return Player._instance; } }

    protected static void Load() { Scene.Start(); }

    protected static void Wait(float seconds) { Host.Run(seconds); }

    protected static void Press(string name) { Assert.True(Program.Press(name), "no active button " + name); }

    protected static string Text(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Text>().Single(t => t.name == name).text;
    }

    protected static bool Active(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == name);
    }

    /// <summary>Presses Start, waits for the run and taps to launch the ball.</summary>
    protected static void StartRun()
    {
        Press("Start");
        Wait(1.6f);
        Program.Run("tap");
        Wait(0.35f);
    }

    /// <summary>Taps whenever the ball falls below y, for the given time.</summary>
    protected static void Hover(float y, float seconds)
    {
        for (int i = (int)(seconds * 60); i > 0; i--)
        {
            if (Ball.transform.position.y < y && Ball.rb.velocity.y <= 0)
                Host.Tap();
            Host.Frame();
        }
    }

    protected static void WaitUntil(Func<bool> done, float seconds)
    {
        for (int i = (int)(seconds * 60); i > 0 && !done(); i--)
            Host.Frame();
        Assert.True(done(), "timed out");
    }

    protected void AssertNoError()
    {
        Assert.DoesNotContain("Error:", Output);
        Assert.DoesNotContain("Exception:", Output);
    }

    /// <summary>
    /// Steers the ball, for the given time or until done: before each obstacle it hovers at the
    /// height of what aim picks in it (nothing: the middle).
    /// </summary>
    protected static void Steer(Func<Obstacle, Transform> aim, Func<bool> done, float seconds)
    {
        for (int i = (int)(seconds * 60); i > 0 && !done(); i--)
        {
            var next = UnityEngine.Object.FindObjectsOfType<Obstacle>()
                .Where(o => !o.isUp && !o.isDown && o.transform.position.x > Ball.transform.position.x - 0.9f)
                .OrderBy(o => o.transform.position.x).FirstOrDefault();
            Transform target = next ? aim(next) : null;
            float y = (target ? target.position.y : 0) - 0.3f;
            if (Ball.transform.position.y < y && Ball.rb.velocity.y <= 0)
                Host.Tap();
            Host.Frame();
        }
    }

    /// <summary>A ball obstacle's first pickup; in a column, the brick that choose picks.</summary>
    protected static Func<Obstacle, Transform> PickupsThen(Func<Obstacle, Brick> choose)
    {
        return o => o.isBall ? o.ballObj1.transform : o.array_bricks.Length > 0 ? choose(o).transform : null;
    }

    protected static Brick Cheapest(Obstacle column)
    {
        return column.array_bricks.Where(b => b.boxCollider2D.enabled).OrderBy(b => b.ballAmount).FirstOrDefault() ?? column.array_bricks[0];
    }

    /// <summary>Plays past the level intro (the tutorial done) until the first column is spawned.</summary>
    protected static Obstacle PlayToFirstColumn()
    {
        PlayerPrefs.SetInt("TUTORIAL_COUNT", 3);
        Load();
        StartRun();
        Obstacle column = null;
        Steer(PickupsThen(Cheapest), () => (column = Column()) != null, 15);
        return column;
    }

    /// <summary>The first column spawned after the given obstacle, if any.</summary>
    protected static Obstacle Column(Obstacle after = null)
    {
        return UnityEngine.Object.FindObjectsOfType<Obstacle>().FirstOrDefault(o => o.name == "Obstacle(Clone)" && (!after || o.GetInstanceID() > after.GetInstanceID()));
    }
}
