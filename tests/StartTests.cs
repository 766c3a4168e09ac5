/*
 * Tests of start-up, navigation, the Escape key, profile storage, error handling, localization and
 * the task scheduler. Each test starts the game through the Play helper, drives it with scripted
 * commands, and asserts on logged output, shown panels, Profile and engine state. Profile values
 * are set before Play.Start to check how they are applied and written to PlayerPrefs as one
 * string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartUpShowsTheSplashThenPlaysMusicOnTheStartScreenWithTheSavedProfileInForce()
    {
        // The profile values are set, then the game is started, Play.Forget is called and the game
        // is started again. The asserts check the state after that second start.
        Play.Fresh();
        Profile.PhysXQuality = PhysXQuality.Low;
        Profile.Brightness = Brightness.Brightness0;
        Profile.Progress = 3;
        Play.Start();
        Play.Forget();
        Play.Start();

        Assert.Equal(3, Profile.Progress);
        // Low physics shows as a 0.04 step, and Brightness0 as a zero ambient red.
        Assert.Equal(0.04f, Time.fixedDeltaTime);
        Assert.Equal(0f, RenderSettings.ambientLight.r);
        var output = Play.Do("wait 1");
        Assert.Equal(new[] { "SplashPanel" }, Play.Shown());
        // After one second only the splash is shown, and its progress bar is 100 to 399 units wide
        // with no music yet.
        Assert.InRange(Play.Find<UISprite>("ProgressBar").transform.localScale.x, 100, 399);
        Assert.DoesNotContain("Music", output);

        output = Play.Do("wait 2");
        Assert.Contains("Music: ", output);
        Assert.Contains("StartPanel", Play.Shown());
        Assert.DoesNotContain("SplashPanel", Play.Shown());
    }

    [Fact]
    public void TheStartRunsAFrameBeforeItReadsTheFirstCommand()
    {
        // Console input feeds a show command and then quit. The first show already sees the splash
        // text but not the start panel.
        Console.SetIn(new StringReader("show\nquit\n"));
        var output = Play.Capture(Program.Main);
        Assert.Contains("label SplashText: Loading...", output);
        Assert.DoesNotContain("StartPanel", output);
    }

    [Fact]
    public void NavigationButtonsShowOneScreenAtATimeWithDarknessAndMonsters()
    {
        Play.Load(0);
        Assert.Contains(Play.Shown(), i => i == "TopMonsters" || i == "BottomMonsters");

        Play.Do("press PlayButton", "wait 1");
        Assert.Equal(new[] { "LevelPanel" }, Play.Shown());
        // The level panel dims the scene with darkness at 0.9 alpha, checked to 3 decimals. The
        // left monsters stand 1024 units left of x = -240.
        Assert.Equal(0.9f, Engine.PanelManager.Darkness.GetComponent<UIWidget>().color.a, 3);
        Assert.Equal(new Vector3(-240 - 1024, 0), Play.Find<TweenPanel>("LeftMonsters").transform.localPosition);

        Play.Do("press LevelButtonBack", "press SettingsButton", "wait 1");
        var shown = Play.Shown();
        // Settings opens with the credits panel, and then exactly one side of monsters, whose
        // label holds 1 to 3 characters.
        Assert.Equal(new[] { "SettingsPanel", "CreditsPanel" }, shown.Take(2));
        Assert.Single(shown.Skip(2), i => i == "LeftMonsters" || i == "RightMonsters");
        Assert.InRange(Play.Find<TweenPanel>(shown[2]).GetComponentInChildren<UILabel>().text.Length, 1, 3);
    }

    [Fact]
    public void BackKeyLeadsBackToTheStartScreenAndQuitsThere()
    {
        Play.Load(0);
        Play.Do("press PlayButton", "wait 1", "key Escape", "wait 1");
        Assert.Contains("StartPanel", Play.Shown());
        Play.Do("press SettingsButton", "wait 1", "key Escape", "wait 1");
        Assert.Contains("StartPanel", Play.Shown());
        // Escape leads back to the start panel from the level and settings screens. Only on the
        // start panel does it quit.
        Assert.False(Player.Quitting);

        Assert.Contains("Application quit", Play.Do("key Escape"));
        Assert.True(Player.Quitting);
    }

    [Fact]
    public void ProfileIsSavedAsOneStringAndReadBackOnTheNextStart()
    {
        Play.Load(0);
        Profile.Progress = 4;
        Profile.VolumeMusic = Volume.Volume0;
        Profile.Highscores.Add(LevelId.Easy, 120);
        var culture = CultureInfo.CurrentCulture;
        // Saving under German culture and reading under US culture checks that the format does not
        // depend on the culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Profile.Save();
        var saved = Profile.ToString();
        Assert.StartsWith("4;Medium;Brightness50;Volume50;Volume0;", saved);
        Assert.EndsWith(";Easy:120", saved);

        Play.Forget();
        // A Hard score added before the restart is kept next to the loaded ones. The reloaded
        // string equals the saved one once ";Hard:7" is removed.
        Profile.Highscores.Add(LevelId.Hard, 7);
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        Play.Start();
        CultureInfo.CurrentCulture = culture;
        Assert.Equal(saved, Profile.ToString().Replace(";Hard:7", string.Empty));
        Assert.Equal(7, Profile.Highscores[LevelId.Hard]);
    }

    [Fact]
    public void UnreadableProfileStopsTheGame()
    {
        Play.Fresh();
        Play.Start();
        // A profile with only two fields puts the game into the Error state when it starts.
        PlayerPrefs.SetString("Profile", "4;Medium");
        PlayerPrefs.Save();
        Play.Start();
        Assert.Equal(GameState.Error, Engine.Game.State);
    }

    [Fact]
    public void AnExceptionInTheGameLoopShowsTheErrorDialogWhoseButtonsQuit()
    {
        Play.Round(LevelId.Easy);
        // The T key raises a test exception in the loop. The log then holds it and system info,
        // the game enters Error, and the confirm panel shows the closing message.
        var output = Play.Do("key T", "wait 0.5");
        Assert.Contains("Test exception", output);
        Assert.Contains("SystemInfo: operatingSystem=", output);
        Assert.Equal(GameState.Error, Engine.Game.State);
        Assert.Contains("ConfirmPanel", Play.Shown());
        Assert.Equal("Something went wrong. The game will close.", Engine.InterfaceManager.ConfirmMessage.text);

        Play.Do("press YesButton");
        Assert.True(Player.Quitting);
    }

    [Fact]
    public void EveryShownLabelReadsAsEnglish()
    {
        Play.Round(LevelId.Narrow);
        // Every show output along this route is collected. Localized text must have replaced each
        // lowercase %key% placeholder.
        var shown = Play.Do("show", "press ScoreButton", "wait 1", "show", "press AbortButton", "wait 1", "show", "press NoButton", "wait 1",
            "press ShowScoresButton", "wait 1", "show", "press ExitScoresButton", "press AbortButton", "press YesButton", "wait 3", "show",
            "press LevelButtonBack", "press SettingsButton", "wait 1", "show");
        Assert.Contains("Play another level?", shown);
        Assert.Contains("Effects / 50%", shown);
        Assert.DoesNotMatch(new Regex("%[a-z?]+%"), shown);
    }

    [Fact]
    public void LocalizedTextReplacesKnownKeysOnly()
    {
        var label = new GameObject("Label").AddComponent<UILabel>();
        // Known keys are replaced, while %nokey% and the 50% before a space stay. A second pass
        // changes nothing.
        label.SetLocalizedText("%effects%\r\n50% %nokey% %go%");
        Assert.Equal("Effects\r\n50% %nokey% Go!", label.text);
        label.SetLocalizedText(label.text);
        Assert.Equal("Effects\r\n50% %nokey% Go!", label.text);
    }

    [Fact]
    public void TaskSchedulerRunsTasksAfterTheirDelayInScaledTime()
    {
        Play.Load(0);
        var completed = new List<int>();
        var ran = new List<string>();
        Engine.TaskScheduler.TaskCompleted += completed.Add;
        // The tagged task has id 7 and a delay of 0.5. The untagged one reports id -1 when it
        // completes.
        Engine.TaskScheduler.CreateTask(() => ran.Add("tagged"), 7, 0.5f);
        Engine.TaskScheduler.CreateTask(() => ran.Add("untagged"), 0.1f);

        Play.Do("wait 0.3");
        Assert.Equal(new[] { "untagged" }, ran);
        Assert.DoesNotContain(7, completed);
        Assert.Contains(-1, completed);
        Play.Do("wait 0.3");
        Assert.Equal(new[] { "untagged", "tagged" }, ran);
        Assert.Contains(7, completed);

        // A task created while paused does not run within a second. It runs within 0.2 after
        // Resume.
        Engine.Pause();
        Engine.TaskScheduler.CreateTask(() => ran.Add("paused"), 0.1f);
        Play.Do("wait 1");
        Assert.Equal(2, ran.Count);
        Engine.Resume();
        Play.Do("wait 0.2");
        Assert.Equal("paused", ran.Last());
    }
}
