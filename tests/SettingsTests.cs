/*
 * Checks settings, reset and sound effects by pressing buttons through the Play command script.
 * After each press, the tests read physics step, ambient light, label text, icon alpha, logged
 * output and the saved Profile string. The reset test also checks that a reset needs a
 * confirmation and is refused while a round is paused.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// Reads the button's child label with line breaks turned into spaces. "\r\n" is replaced first
    /// so a CRLF becomes one space, not two.
    /// </summary>
    static string Label(GameButton button)
    {
        return button.GetComponentInChildren<UILabel>().text.Replace("\r\n", " ").Replace("\n", " ");
    }

    [Fact]
    public void SettingsCycleTheirValuesLabelsAndIconsAndAreSaved()
    {
        Play.Load(0);
        var settings = Engine.SettingsManager;
        // The first press sets the physics step to 0.01 and the second to 0.04, labelled Low
        // physics.
        Play.Do("press SettingsButton", "wait 1", "press PerformanceButton");
        Assert.Equal(0.01f, Time.fixedDeltaTime);
        Play.Do("press PerformanceButton");
        Assert.Equal(0.04f, Time.fixedDeltaTime);
        Assert.Equal("Low physics", Label(settings.PerformanceButton));

        // Two presses bring brightness to full green ambient light. A third wraps it round to 0%.
        Play.Do("press BrightnessButton", "press BrightnessButton");
        Assert.Equal(1f, RenderSettings.ambientLight.g);
        Play.Do("press BrightnessButton");
        Assert.Equal(0f, RenderSettings.ambientLight.g);
        Assert.Equal("Brightness 0%", Label(settings.BrightnessButton));

        Play.Do("press VolumeEffectsButton", "press VolumeEffectsButton", "press VolumeEffectsButton");
        Assert.Equal("Effects 0%", Label(settings.VolumeEffectsButton));
        // At 0% effects the icon is dimmed to alpha 40/255 (checked to 3 decimals). Music at 75%
        // keeps it fully opaque.
        Assert.Equal(40 / 255f, settings.VolumeEffectsButton.Icon.color.a, 3);
        Assert.Contains("now at volume 0.75", Play.Do("press VolumeMusicButton"));
        Assert.Equal(1f, settings.VolumeMusicButton.Icon.color.a);

        // The saved string holds progress, physics, brightness, effects volume and then music
        // volume, separated by semicolons.
        Assert.StartsWith("0;Low;Brightness0;Volume0;Volume75;", PlayerPrefs.GetString("Profile"));
        Play.Do("press ExitSettingsButton", "wait 1");
        Assert.Contains("StartPanel", Play.Shown());
    }

    [Fact]
    public void ScoresAreResetAfterAConfirmAndOnlyOutsideARound()
    {
        Play.Fresh();
        Profile.Progress = 5;
        Profile.Highscores.Add(LevelId.Easy, 30);
        Play.Start();
        // Escape on the confirm dialog cancels: the settings panel returns and progress stays 5.
        Play.Do("wait 3", "press SettingsButton", "wait 1", "press ResetButton", "wait 1");
        Assert.Equal("Reset all scores?", Engine.InterfaceManager.ConfirmMessage.text);
        Play.Do("key Escape", "wait 1");
        Assert.Contains("SettingsPanel", Play.Shown());
        Assert.Equal(5, Profile.Progress);

        // Yes clears progress and every highscore, and stays on the settings panel.
        Play.Do("press ResetButton", "wait 1", "press YesButton", "wait 1");
        Assert.Equal(0, Profile.Progress);
        Assert.Empty(Profile.Highscores);
        Assert.Contains("SettingsPanel", Play.Shown());
        Play.Do("key Escape", "press PlayButton", "wait 1");
        Assert.False(Play.Find<UIButton>("EasyLevelButton").isEnabled);

        // The settings are reached from the pause screen during a Narrow round. There the reset
        // button logs that it is disabled, and Escape goes back to the pause panel.
        Play.Do("press NarrowLevelButton", "wait 1", "press ScoreButton", "wait 1", "press PauseSettingsButton");
        Assert.Contains("ResetButton is disabled", Play.Do("wait 1", "press ResetButton"));
        Play.Do("key Escape", "wait 1");
        Assert.Contains("PausePanel", Play.Shown());
    }

    [Fact]
    public void BurstsPlayTheirEffectAtTheEffectsVolume()
    {
        Play.Fresh();
        Profile.Progress = 1;
        Profile.VolumeEffects = Volume.Volume75;
        Play.Start();
        Play.Do("wait 3", "press PlayButton", "wait 1", "press EasyLevelButton", "wait 4");
        Play.ClearBoard();
        Play.Place(BubbleType.Apple, BubbleAbility.None, 7, 0.5f);
        // Bursting two lemons logs BubblePop at the saved 0.75 effects volume.
        Assert.Contains("Sound: BubblePop at volume 0.75", Play.Tap(Play.Row(BubbleType.Lemon, 2, 1, 0.5f)[0].transform.position));
    }

    [Fact]
    public void EachKindOfBurstHasItsOwnEffect()
    {
        Play.Round(LevelId.Easy);
        var sounds = new List<string>();
        // The first bubble's ability picks the sound. A plain pair needs the third argument of 20
        // to get BubbleBoom rather than BubblePop.
        foreach (var kind in new[] { BubbleAbility.Bomb, BubbleAbility.Skull, BubbleAbility.Help, BubbleAbility.Ametist, BubbleAbility.None })
        {
            var bubbles = Play.Group(BubbleType.Apple, 2).ToList();
            bubbles[0].Ability = kind;
            // The captured log's second word is the sound's name.
            sounds.Add(Play.Capture(() => Engine.Game.DestroyBubbles(bubbles, true, kind == BubbleAbility.None ? 20 : 0)).Split(' ')[1]);
        }
        sounds.Add(Play.Capture(() => Engine.Game.DestroyBubbles(Play.Group(BubbleType.Apple, 2).ToList(), true, 0)).Split(' ')[1]);
        // A help bubble plays the Gift sound and an ametist the Crystal sound.
        Assert.Equal(new[] { "Bomb", "Skull", "Gift", "Crystal", "BubbleBoom", "BubblePop" }, sounds);
    }
}
