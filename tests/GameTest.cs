using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Plays the example's scenes through the stand-in, with the example's commands.</summary>
public abstract class GameTest : TestBase
{
    protected GameTest() { Host.Start(); }

    protected static void Do(params string[] commands)
    {
        foreach (string command in commands) Assert.Equal(string.Empty, Host.Execute(command));
    }

    protected static void Run(float seconds) { Host.Run(seconds); }

    protected static GameObject Find(string name) { return Engine.objects.FirstOrDefault(g => g.name == name); }

    protected static T Get<T>(string name) { return Find(name).GetComponent<T>(); }

    protected static string TextOf(string name) { return Get<Text>(name).text; }

    protected static int Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex; } }

    protected static int Score { get { return HighscoreManagerScript.Instance.CurrentTeamScore; } }

    protected static Transform RabbitTransform { get { return Find("Rabbit").transform; } }

    /// <summary>Enters the names and loads the level with that build index.</summary>
    protected static void Load(int level)
    {
        Do("click Levels");
        for (int i = 1; i < level; i++) Do("click Right");
        Do("click LevelStart", "type RabbitName Ann", "type EyeName Bo", "click Submit", "run 0.02");
    }

    /// <summary>Loads the level and runs until play has begun.</summary>
    protected static void Play(int level)
    {
        Load(level);
        Run(level == 1 ? 12.5f : 4);
        Assert.True(MainScript.instance.gameStarted);
    }

    /// <summary>Holds the rabbit's axes towards the target until done, as a player would.</summary>
    protected static bool Steer(Func<Vector3> target, Func<bool> done, float seconds = 10)
    {
        Vector3 last = RabbitTransform.position;
        for (int i = 0; i < seconds / Host.FrameTime && !done(); i++)
        {
            Accelerate((target() - RabbitTransform.position) * 2, ref last);
            Run(Host.FrameTime);
        }
        Do("axis RabbitHorizontal 0", "axis RabbitVertical 0");
        return done();
    }

    /// <summary>Sets the rabbit's axes for one frame towards the wanted velocity (at most 12), from its move since the last frame.</summary>
    protected static void Accelerate(Vector3 wanted, ref Vector3 last)
    {
        Vector3 now = RabbitTransform.position, velocity = (now - last) / Host.FrameTime;
        if (wanted.magnitude > 12) wanted = wanted.normalized * 12;
        Do(Axis("RabbitHorizontal", (wanted.x - velocity.x) / 3), Axis("RabbitVertical", (wanted.y - velocity.y) / 3));
        last = now;
    }

    protected static bool Steer(Vector3 target) { return Steer(() => target, () => Vector3.Distance(RabbitTransform.position, target) < 0.3f); }

    protected static int Played(string sound) { return Engine.played.Count(s => s.StartsWith(sound + " ")); }

    protected static string Selected
    {
        get { return UnityEngine.Object.FindObjectOfType<UnityEngine.EventSystems.EventSystem>().currentSelectedGameObject.name; }
    }

    static string Axis(string name, float value)
    {
        return "axis " + name + " " + Math.Clamp(value, -1, 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>Points the mouse at a world point and holds fire, frame by frame, until done.</summary>
    protected static bool Fire(Func<Vector3> target, Func<bool> done, float seconds, Action everyFrame = null)
    {
        Do("axis EyeFire 1");
        for (int i = 0; i < seconds / Host.FrameTime && !done(); i++)
        {
            if (everyFrame != null) everyFrame();
            Vector3 screen = Camera.main.WorldToScreenPoint(target());
            Do(FormattableString.Invariant($"mouse {screen.x} {screen.y}"));
            Run(Host.FrameTime);
        }
        Do("axis EyeFire 0");
        return done();
    }
}
