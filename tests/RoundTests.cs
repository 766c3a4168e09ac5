/*
 * Plays whole rounds through the menus and checks the flow around them: the level grid with its
 * locks and stars, dropping and bursting bubbles, refills, and the end of a round by a clear
 * board, by stones and skulls only, or by the timer. It also checks the score screen, saved
 * progress and best scores, ads, retries and the pause and confirm dialogs. Each test builds its
 * state either with Play.Fresh and Profile values set before Play.Start, or with Play.Load and
 * Play.Round. It then issues text commands such as press, wait, tap and key, and reads the game's
 * objects and the captured console output. Waits give panel tweens and delayed steps time to
 * finish, since time only advances in 0.02 s frames.
 */
using System;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Enums;
using UnityEngine;
using Xunit;

public class RoundTests
{
    static UIButton LevelButton(LevelId id)
    {
        // Buttons are named after the level id plus LevelButton; Single throws if none or several
        // match.
        return Play.Find<UIButton>(id + "LevelButton");
    }

    static string[] Stars(GameObject parent)
    {
        // Sprite names of the children whose names start with Star, in hierarchy order; an
        // unearned star shows StarInactive.
        return parent.GetComponentsInChildren<UISprite>().Where(i => i.name.StartsWith("Star")).Select(i => i.spriteName).ToArray();
    }

    [Fact]
    public void LevelGridUnlocksInOrderShowsStarsAndStartsOnlyUnlockedLevels()
    {
        Play.Fresh();
        // Profile values are set between Fresh and Start so the starting scene picks them up; wait
        // 3 covers the start before the menu is used.
        Profile.Progress = 1;
        Profile.Highscores.Add(LevelId.Narrow, 25);
        Play.Start();
        Play.Do("wait 3", "press PlayButton", "wait 1");

        Assert.True(LevelButton(LevelId.Narrow).isEnabled);
        // Progress 1 unlocks Narrow and Easy but not Timer, and a Narrow best of 25 earns two of
        // three stars.
        Assert.Equal(new[] { "Star", "Star", "StarInactive" }, Stars(LevelButton(LevelId.Narrow).gameObject));
        Assert.True(LevelButton(LevelId.Easy).isEnabled);
        Assert.Equal(Color.green, LevelButton(LevelId.Easy).GetComponent<GameButton>().Background.color);
        Assert.False(LevelButton(LevelId.Timer).isEnabled);
        Assert.True(LevelButton(LevelId.Easy).transform.localPosition.x > LevelButton(LevelId.Narrow).transform.localPosition.x);

        // Pressing a disabled button only writes a message.
        Assert.Contains("TimerLevelButton is disabled", Play.Do("press TimerLevelButton"));
        // Even with its button enabled by hand, Timer does not start at progress 1: the game stays
        // Ready.
        LevelButton(LevelId.Timer).isEnabled = true;
        Play.Do("press TimerLevelButton", "wait 1");
        Assert.Equal(GameState.Ready, Engine.Game.State);

        Play.Do("press EasyLevelButton", "wait 1");
        Assert.Equal(GameState.Running, Engine.Game.State);
        Assert.Equal(LevelId.Easy, Engine.Game.ActiveLevel.Id);
    }

    [Fact]
    public void RoundDropsBubblesThatTapsBurstUntilTheBoardIsClear()
    {
        Play.Load(1);
        var output = Play.Do("press PlayButton", "wait 1", "press EasyLevelButton", "wait 0.5");
        // Half a second into the round the action label reads Go!; 3.5 s later all 24 bubbles have
        // dropped below y 8, one of them with the Gift ability.
        Assert.Equal("Go!", Engine.InterfaceManager.ActionScoreAnchor.GetComponentInChildren<UILabel>().text);
        Play.Do("wait 3.5");
        Assert.Equal(24, Game.Pool.Count);
        Assert.True(Game.Pool.All(i => i.transform.position.y < 8));
        Assert.Equal(1, Game.Pool.Count(i => i.Ability == BubbleAbility.Gift));

        foreach (var bubble in Game.Pool)
            bubble.Type = BubbleType.Apple;
        var far = Play.Place(BubbleType.Apple, BubbleAbility.None, 4, 14);
        far.rigidbody.constraints = RigidbodyConstraints.FreezePosition;
        output = Play.Tap(Game.Pool[0].transform.position);
        Assert.Equal(new[] { far }, Game.Pool);
        // The burst scores more than 20, plays a pop and shows a + label.
        Assert.True(Engine.Game.GameData.Score > 20);
        Assert.Contains("Sound: BubblePop", output);
        Assert.Contains("+", Engine.InterfaceManager.ActionScoreAnchor.GetComponentInChildren<UILabel>().text);

        Play.Tap(far.transform.position);
        // Taking the last bubble ends the round at once; the score panel shows after a further 2.5
        // s.
        Assert.Empty(Game.Pool);
        Assert.Equal(GameState.Ready, Engine.Game.State);
        Play.Do("wait 2.5");
        Assert.Contains("ScorePanel", Play.Shown());
    }

    [Fact]
    public void TappingPushesTheRestAndRefillsUpToTheLevelsBubbles()
    {
        Play.Round(LevelId.Easy);
        // Easy has made 24 bubbles by now (see the restart test), so raising the level's count to
        // 26 leaves room for two refills.
        Engine.Game.ActiveLevel.BubblesInGame = 26;
        Play.ClearBoard();
        // Lemons at x 2 and 3, an apple 1.2 units past the second lemon, and a stone at x 7.
        var pair = Play.Row(BubbleType.Lemon, 2, 2, 0.5f);
        var near = Play.Place(BubbleType.Apple, BubbleAbility.None, 4.2f, 0.5f);
        var stone = Play.Place(BubbleType.Shit, BubbleAbility.Stone, 7, 0.5f);

        // Tapping the stone bursts nothing: all four stay.
        Play.Tap(stone.transform.position);
        Assert.Equal(4, Game.Pool.Count);
        Play.Tap(pair[0].transform.position);
        Assert.DoesNotContain(pair[1], Game.Pool);
        // The burst pushes the nearby apple right, away from the pair.
        Assert.True(near.rigidbody.velocity.x > 0);
        Play.Do("wait 0.5");
        // Apple and stone remain, and two refills bring the pool back to 4 and the made count to
        // 24 + 2 = 26.
        Assert.Equal(4, Game.Pool.Count);
        Assert.Equal(26, Engine.Game.GameData.BubblesCreated);
    }

    [Fact]
    public void RoundEndsWhenOnlyStoneAndSkullBubblesRemain()
    {
        Play.Round(LevelId.Easy);
        Play.ClearBoard();
        Play.Place(BubbleType.Shit, BubbleAbility.Stone, 6, 0.5f);
        Play.Place(BubbleType.Shit, BubbleAbility.Skull, 7, 3);
        var lemon = Play.Place(BubbleType.Lemon, BubbleAbility.None, 2, 0.5f);

        // Bursting the lemon leaves only a stone and a skull, which ends the round.
        Play.Tap(lemon.transform.position);
        Assert.Equal(GameState.Ready, Engine.Game.State);
    }

    [Fact]
    public void TimerBarShrinksChangesColourBlinksAndEndsTheRound()
    {
        Play.Round(LevelId.Timer);
        // Round waits 4 s after the level starts, leaving about 16 of the level's 20 s (see the
        // next test); the bar is then green and 300 to 330 wide.
        var bar = Engine.Timer.TimerSprite;
        Assert.Equal(Color.green, bar.color);
        Assert.InRange(bar.transform.localScale.x, 300, 330);

        Play.Do("wait 7");
        // About 9 s are left now.
        Assert.Equal(Color.yellow, bar.color);
        Play.Do("wait 5");
        // About 4 s left: the repeat tween runs and the bar is 40 to 90 wide.
        Assert.True(Engine.Timer.TweenRepeat.Enabled);
        Assert.InRange(bar.transform.localScale.x, 40, 90);

        Play.Do("wait 5");
        // Past zero the round ends with an empty bar; the score panel follows 2.5 s later.
        Assert.Equal(GameState.Ready, Engine.Game.State);
        Assert.Equal(0, bar.transform.localScale.x);
        Play.Do("wait 2.5");
        Assert.Contains("ScorePanel", Play.Shown());
    }

    [Fact]
    public void TimeBonusIsCappedAtTheLevelsTimeout()
    {
        Play.Round(LevelId.Timer);
        Assert.InRange(Engine.Timer.TimeLeft, 15.5f, 16.5f);
        // Bonuses add seconds, but TimeLeft stops at the level's 20: about 18 + 10 gives 20, to
        // three decimals.
        Engine.Timer.AddTimeBonus(2);
        Assert.InRange(Engine.Timer.TimeLeft, 17.5f, 18.5f);
        Engine.Timer.AddTimeBonus(10);
        Assert.Equal(20, Engine.Timer.TimeLeft, 3);
    }

    [Fact]
    public void WinningUnlocksTheNextLevelSavesTheBestScoreAndShowsStarsHappyMonstersAndAnAd()
    {
        Play.Round(LevelId.Easy);
        // Two earlier retries and a last ad six minutes ago; the forced timer event ends the round
        // at a score of 25, and wait 3 lets the score screen come up.
        InterfaceManager.Retries = 2;
        Profile.ShowAdTime = DateTime.UtcNow.AddMinutes(-6);
        Engine.Game.GameData.Score = 25;
        Engine.Timer.ForceTimeLeftEvent();
        var output = Play.Do("wait 3");

        // Winning moves progress to 2 and stores 25 as the best, while the best-score text shows ?
        // because there was no best before.
        Assert.Equal(2, Profile.Progress);
        Assert.Equal(25, Profile.Highscores[LevelId.Easy]);
        Assert.Contains("Ad shown", output);
        Assert.Contains("ScorePanel", Play.Shown());
        Assert.Equal("25", Engine.InterfaceManager.ScoreText.text);
        Assert.Equal("?", Engine.InterfaceManager.BestScoreText.text);
        // 25 earns two stars; the menu button turns green and the retry count goes back to 0.
        Assert.Equal(new[] { "Star", "Star", "StarInactive" }, Stars(Engine.PanelManager.ScorePanel.gameObject));
        Assert.Equal(Color.green, Engine.InterfaceManager.MenuButton.Background.color);
        Assert.Equal(0, InterfaceManager.Retries);
        var monsters = Play.Shown().Single(i => i.EndsWith("Monsters"));
        // The label of the one shown Monsters panel may hold only characters from this set.
        Assert.True(Play.Find<TweenPanel>(monsters).GetComponentInChildren<UILabel>().text.All(i => "cdefijmpqs266CDEFIJMPQS".Contains(i)));

        // A replay ending at 5 keeps progress and the best of 25, now shown as best; it shows no
        // ad, counts one retry, turns the menu button red and draws the Monsters label from
        // another set.
        Play.Do("press ReplayButton", "wait 1");
        Engine.Game.GameData.Score = 5;
        Engine.Timer.ForceTimeLeftEvent();
        output = Play.Do("wait 3");
        Assert.Equal(2, Profile.Progress);
        Assert.Equal(25, Profile.Highscores[LevelId.Easy]);
        Assert.Equal("25", Engine.InterfaceManager.BestScoreText.text);
        Assert.DoesNotContain("Ad shown", output);
        Assert.Equal(1, InterfaceManager.Retries);
        Assert.Equal(Color.red, Engine.InterfaceManager.MenuButton.Background.color);
        monsters = Play.Shown().Single(i => i.EndsWith("Monsters"));
        Assert.True(Play.Find<TweenPanel>(monsters).GetComponentInChildren<UILabel>().text.All(i => "bmnortuvx1389BMNORTUVX".Contains(i)));
    }

    [Fact]
    public void WinningAnOlderLevelAgainUnlocksNothing()
    {
        // Progress 3 already includes Narrow, so winning it again leaves progress at 3.
        Play.Load(3);
        Play.Do("press PlayButton", "wait 1", "press NarrowLevelButton", "wait 1");
        Engine.Game.GameData.Score = 30;
        Engine.Timer.ForceTimeLeftEvent();
        // The timer event is forced twice; the checks below still expect the results of one win.
        Engine.Timer.ForceTimeLeftEvent();
        Play.Do("wait 3");
        Assert.Equal(3, Profile.Progress);
        Assert.Equal(30, Profile.Highscores[LevelId.Narrow]);
        // A best of 30 earns all three stars, on the score panel and on the level button.
        Assert.Equal(new[] { "Star", "Star", "Star" }, Stars(Engine.PanelManager.ScorePanel.gameObject));

        // The menu button leads back to the level grid alone.
        Play.Do("press MenuButton", "wait 1");
        Assert.Equal(new[] { "LevelPanel" }, Play.Shown());
        Assert.Equal(new[] { "Star", "Star", "Star" }, Stars(LevelButton(LevelId.Narrow).gameObject));
    }

    [Fact]
    public void PauseMenuPausesResumesRestartsAndAborts()
    {
        Play.Round(LevelId.Easy);
        Play.Do("press ScoreButton", "wait 1");
        // The score button pauses: time scale 0 and the pause panel at its shown position.
        Assert.Equal(GameState.Paused, Engine.Game.State);
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("PausePanel", Play.Shown());
        Assert.Equal(Vector3.zero, Engine.PanelManager.PausePanel.transform.localPosition);

        Play.Do("press ContinueButton", "wait 0.1");
        // Right after Continue only the game panel shows but the game is still Paused; it runs
        // again 0.2 s later.
        Assert.Equal(new[] { "GamePanel" }, Play.Shown());
        Assert.Equal(GameState.Paused, Engine.Game.State);
        Play.Do("wait 0.2");
        Assert.Equal(GameState.Running, Engine.Game.State);

        // The pause command pauses the round, and the resume command leaves it paused.
        Play.Do("pause", "wait 1");
        Assert.Equal(GameState.Paused, Engine.Game.State);
        Play.Do("resume", "wait 1");
        Assert.Equal(GameState.Paused, Engine.Game.State);

        Play.Do("press RestartButton", "wait 1");
        // No keeps the round, and the restart question is then asked again.
        Assert.Equal("Restart the level?", Engine.InterfaceManager.ConfirmMessage.text);
        Play.Do("press NoButton", "wait 1", "press RestartButton", "wait 1");
        Engine.Game.GameData.Score = 9;
        // Yes restarts: the score of 9 goes back to 0 and the level makes its 24 bubbles again.
        Play.Do("press YesButton", "wait 3");
        Assert.Equal(GameState.Running, Engine.Game.State);
        Assert.Equal(0, Engine.Game.GameData.Score);
        Assert.Equal(24, Engine.Game.GameData.BubblesCreated);

        // Escape opens the pause menu; a confirmed abort ends the round, shows only the level grid
        // and empties the pool.
        Play.Do("key Escape", "wait 1", "press AbortButton", "wait 1", "press YesButton", "wait 3");
        Assert.Equal(GameState.Ready, Engine.Game.State);
        Assert.Equal(new[] { "LevelPanel" }, Play.Shown());
        Assert.Empty(Game.Pool);
    }

    [Fact]
    public void ConfirmDialogKeepsOnlyTheLastQuestionsAnswer()
    {
        Play.Round(LevelId.Easy);
        // Escape leaves the abort question and returns to the pause panel.
        Play.Do("press ScoreButton", "wait 1", "press AbortButton", "wait 1", "key Escape", "wait 1");
        Assert.Contains("PausePanel", Play.Shown());
        // The abort is refused and a restart confirmed: the round runs again and the grid is not
        // shown, so Yes answers only the last question.
        Play.Do("press AbortButton", "wait 1", "press NoButton", "wait 1", "press RestartButton", "wait 1", "press YesButton", "wait 3");
        Assert.Equal(GameState.Running, Engine.Game.State);
        Assert.Contains("GamePanel", Play.Shown());
        Assert.DoesNotContain("LevelPanel", Play.Shown());
    }

    [Fact]
    public void PauseMenuShowsBestScoresAndTheScoreScreenRatesAndReplays()
    {
        Play.Fresh();
        Profile.Progress = 1;
        // A stored best of 12 earns one star.
        Profile.Highscores.Add(LevelId.Easy, 12);
        Play.Start();
        // In the middle of a round, the scores button in the pause menu shows the score panel: no
        // score yet (?), the best of 12, and the menu button hidden.
        Play.Do("wait 3", "press PlayButton", "wait 1", "press EasyLevelButton", "wait 1", "press ScoreButton", "wait 1", "press ShowScoresButton", "wait 1");
        Assert.Equal("?", Engine.InterfaceManager.ScoreText.text);
        Assert.Equal("12", Engine.InterfaceManager.BestScoreText.text);
        Assert.False(Engine.InterfaceManager.MenuButton.gameObject.activeSelf);
        Assert.Equal(new[] { "Star", "StarInactive", "StarInactive" }, Stars(Engine.PanelManager.ScorePanel.gameObject));

        Play.Do("key Escape", "wait 1");
        Assert.Contains("PausePanel", Play.Shown());
        Play.Do("press ContinueButton", "wait 1");
        Engine.Timer.ForceTimeLeftEvent();
        Play.Do("wait 3");
        // After the forced end, the rate button writes an Opening line for its address, and replay
        // starts a running round.
        Assert.Contains("Opening market://", Play.Do("press RateButton"));
        Play.Do("press ReplayButton", "wait 1");
        Assert.Equal(GameState.Running, Engine.Game.State);
    }
}
