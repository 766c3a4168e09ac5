using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's scene on a profile of its own and plays it with the example's commands.
/// </summary>
static class Play
{
    static string _prefsFile;

    /// <summary>
    /// A new player: no saved profile, and the profile's first values.
    /// </summary>
    public static void Fresh()
    {
        _prefsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        Forget();
    }

    /// <summary>
    /// Puts the profile's first values back in memory; the saved profile stays.
    /// </summary>
    public static void Forget()
    {
        Profile.Progress = 0;
        Profile.Highscores.Clear();
        Profile.VolumeEffects = Profile.VolumeMusic = Volume.Volume50;
        Profile.PhysXQuality = PhysXQuality.Medium;
        Profile.Brightness = Brightness.Brightness50;
        Profile.ShowAdTime = DateTime.UtcNow;
        InterfaceManager.Retries = 0;
    }

    /// <summary>
    /// Starts the program again, reading the saved profile back from its file.
    /// </summary>
    public static void Start()
    {
        PlayerPrefs.FileName = _prefsFile;
        Game.Pool.Clear();
        Scene.Load();
    }

    public static void Load(int progress)
    {
        Fresh();
        Profile.Progress = progress;
        Start();
        Do("wait 3");
    }

    /// <summary>
    /// Starts a round of the level from the level grid and lets its bubbles settle.
    /// </summary>
    public static void Round(LevelId id)
    {
        Load((int)id);
        Do("press PlayButton", "wait 1", "press " + id + "LevelButton", "wait 4");
    }

    /// <summary>
    /// Runs the commands and returns all that they wrote, the game's own lines included.
    /// </summary>
    public static string Do(params string[] commands)
    {
        return Capture(() =>
        {
            foreach (var command in commands)
                Commands.Execute(command, Console.Out);
        });
    }

    public static string Capture(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public static string Tap(Vector3 point)
    {
        return Do(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", point.x, point.y));
    }

    public static string[] Shown()
    {
        return Finder.FindObjectsOfType<TweenPanel>().Where(i => i.Displayed).Select(i => i.name).ToArray();
    }

    public static T Find<T>(string name) where T : Component
    {
        return Finder.FindObjectsOfType<T>().Single(i => i.name == name);
    }

    /// <summary>
    /// Takes every bubble off the board, so that a test can lay out its own.
    /// </summary>
    public static void ClearBoard()
    {
        Game.Pool.ForEach(i => i.Dispose());
        Game.Pool.Clear();
        Do("wait 0.1");
    }

    public static Bubble Place(BubbleType type, BubbleAbility ability, float x, float y)
    {
        var bubble = PrefabsHelper.InstantiateBubble(type, ability).GetComponent<Bubble>();
        bubble.transform.position = new Vector3(x, y);
        bubble.transform.parent = Engine.Game.BubblesTransform;
        Game.Pool.Add(bubble);
        return bubble;
    }

    public static Bubble[] Row(BubbleType type, int count, float x, float y)
    {
        return Enumerable.Range(0, count).Select(i => Place(type, BubbleAbility.None, x + i, y)).ToArray();
    }

    /// <summary>
    /// Plain bubbles of one fruit, off the board.
    /// </summary>
    public static Bubble[] Group(BubbleType type, int count)
    {
        return Enumerable.Range(0, count).Select(i => PrefabsHelper.InstantiateBubble(type, BubbleAbility.None).GetComponent<Bubble>()).ToArray();
    }
}
