/*
 * xUnit checks of how the game scores taps: group size, gifts, bombs, skulls, crystals and help
 * bubbles. They also check which bubbles a burst removes, how the board is filled, and which
 * target score is shown. Each test first sets up a round with Play.Round, Play.Load or Play.Fresh.
 * It then places bubbles or replays scripted input through the Play helper, and reads the results
 * back from Engine.Game, Game.Pool and the interface. Because the state is shared, each test
 * resets the board or sets Score directly before its checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;
using Xunit;

public class ScoringTests
{
    /// <summary>
    /// Makes one bubble of the given type per ability, in argument order, so the first ability
    /// passed is the group's lead bubble.
    /// </summary>
    static Bubble[] Group(BubbleType type, params BubbleAbility[] abilities)
    {
        return abilities.Select(i => PrefabsHelper.InstantiateBubble(type, i).GetComponent<Bubble>()).ToArray();
    }

    /// <summary>
    /// A group of plain apples of the given size, for scoring by size alone.
    /// </summary>
    static Bubble[] Plain(int count)
    {
        return Play.Group(BubbleType.Apple, count);
    }

    [Fact]
    public void TapsScoreGroupsGiftsBombsAndSkulls()
    {
        Play.Round(LevelId.Easy);
        Play.ClearBoard();
        // Four apples tapped as one group score 6, which is the 4 + 2 shown in the text test
        // below.
        var apples = Play.Row(BubbleType.Apple, 4, 0.5f, 0.5f);
        var gift = Play.Place(BubbleType.Gift, BubbleAbility.Gift, 7.5f, 0.5f);
        Play.Place(BubbleType.Lemon, BubbleAbility.None, 6, 0.5f);
        Play.Tap(apples[1].transform.position);
        Assert.Equal(6, Engine.Game.GameData.Score);

        // A gift adds a random amount: subtracting the earlier 6 must leave 20 to 70 in steps of
        // 5.
        Play.Tap(gift.transform.position);
        Assert.InRange(Engine.Game.GameData.Score, 26, 76);
        Assert.Equal(0, (Engine.Game.GameData.Score - 6) % 5);

        // Score is forced to 30 so the bomb and skull steps have exact expected values.
        Engine.Game.GameData.Score = 30;
        var skulls = Play.Row(BubbleType.Shit, 2, 0.5f, 0.5f);
        skulls[1].Ability = BubbleAbility.Skull;
        // The bomb is set on the tapped bubble and the skull on its neighbour, so the pair counts
        // as a bomb-led group and adds 10.
        skulls[0].Ability = BubbleAbility.Bomb;
        Play.Tap(skulls[0].transform.position);
        Assert.Equal(40, Engine.Game.GameData.Score);

        // A skull tapped alone takes 20 off, from 40 to 20.
        var skull = Play.Place(BubbleType.Shit, BubbleAbility.Skull, 4, 0.5f);
        Play.Tap(skull.transform.position);
        Assert.Equal(20, Engine.Game.GameData.Score);
        // From 10, the same skull would go to -10, but the score stops at 0.
        Engine.Game.GameData.Score = 10;
        Play.Tap(Play.Place(BubbleType.Shit, BubbleAbility.Skull, 4, 0.5f).transform.position);
        Assert.Equal(0, Engine.Game.GameData.Score);
    }

    [Fact]
    public void GroupsScoreTheirSizeWithABonusThatGrowsFasterThanTheGroup()
    {
        Play.Round(LevelId.Easy);
        var game = Engine.Game;
        // A single bubble is not a group: it scores nothing and shows no text.
        var single = game.GetActionScoreData(Plain(1));
        Assert.Equal(0, single.Score);
        Assert.Null(single.Text);
        Assert.Equal(3, game.GetActionScoreData(Plain(3)).Score);
        // Label text uses colour tags closed by [-]. The size is shown in white.
        Assert.Equal("[ffffff]3[-]", game.GetActionScoreData(Plain(3)).Text);
        // From four bubbles up, a green bonus follows the size, e.g. 4 plus 2.
        Assert.Equal("[ffffff]4[-][00ff00]+2[-]", game.GetActionScoreData(Plain(4)).Text);
        // Ten bubbles score 20, twice their size.
        Assert.Equal(20, game.GetActionScoreData(Plain(10)).Score);
        Assert.Equal((int)Math.Pow(33, 1.32) + 1, game.GetActionScoreData(Plain(33)).Score);
    }

    [Fact]
    public void BombsSkullsCrystalsAndHelpHaveScoresOfTheirOwn()
    {
        Play.Round(LevelId.Easy);
        var game = Engine.Game;
        // A bomb-led group scores nothing itself. Instead it carries an explosion strength of 40
        // and a red %boom% key for later localization.
        var bomb = game.GetActionScoreData(Group(BubbleType.Shit, BubbleAbility.Bomb, BubbleAbility.None));
        Assert.Equal(0, bomb.Score);
        Assert.Equal(40f, bomb.Explosion);
        Assert.Equal("[ff0000]%boom%[-]", bomb.Text);
        // The same bomb with two skulls behind it scores 20.
        Assert.Equal(20, game.GetActionScoreData(Group(BubbleType.Shit, BubbleAbility.Bomb, BubbleAbility.Skull, BubbleAbility.Skull)).Score);

        // The lead ability decides the outcome: with a skull first, the same three bubbles score
        // -40 and explode at 20.
        var skulls = game.GetActionScoreData(Group(BubbleType.Shit, BubbleAbility.Skull, BubbleAbility.Skull, BubbleAbility.Bomb));
        Assert.Equal(-40, skulls.Score);
        Assert.Equal(20f, skulls.Explosion);

        // A lead ametist with three other crystals and a plain bubble scores 250, with text that
        // opens on the green ametist key.
        var crystals = game.GetActionScoreData(Group(BubbleType.Apple, BubbleAbility.Ametist, BubbleAbility.Sapphire, BubbleAbility.Emerald, BubbleAbility.Ruby, BubbleAbility.None));
        Assert.Equal(250, crystals.Score);
        Assert.StartsWith("[00ff00]%ametist%!", crystals.Text);
        Assert.Equal(100, game.GetActionScoreData(Group(BubbleType.Help, BubbleAbility.Help)).Score);
        // Assert.Throws matches the exact type, so a stone-led group must raise a plain Exception.
        Assert.Throws<Exception>(() => game.GetActionScoreData(Group(BubbleType.Shit, BubbleAbility.Stone)));
    }

    [Fact]
    public void BurstTakesTheTouchingGroupOfTheSameFruitOnly()
    {
        Play.Round(LevelId.Easy);
        Play.ClearBoard();
        // Bubbles sit on row y 0.5, with the single apple at 3.8 and the lemons breaking the line
        // before the apple at 7.5.
        var chain = Play.Row(BubbleType.Apple, 3, 0.5f, 0.5f);
        var apart = Play.Place(BubbleType.Apple, BubbleAbility.None, 3.8f, 0.5f);
        var lemons = Play.Row(BubbleType.Lemon, 2, 5.5f, 0.5f);
        var beyondLemon = Play.Place(BubbleType.Apple, BubbleAbility.None, 7.5f, 0.5f);
        var emerald = Play.Place(BubbleType.Grape, BubbleAbility.Emerald, 0.5f, 1.5f);
        var grape = Play.Place(BubbleType.Grape, BubbleAbility.None, 1.5f, 1.5f);
        // Frozen positions keep the bubbles where they were placed, so contact depends only on the
        // layout above.
        foreach (var bubble in Game.Pool)
            bubble.rigidbody.constraints = RigidbodyConstraints.FreezePosition;

        // Only the three chained apples go. The pool keeps the others in their placement order.
        Play.Tap(chain[0].transform.position);
        Assert.Equal(new[] { apart, lemons[0], lemons[1], beyondLemon, emerald, grape }, Game.Pool);
        // Tapping the emerald leaves the grape beside it in the pool.
        Play.Tap(emerald.transform.position);
        Assert.Contains(grape, Game.Pool);
        // An ametist placed above the grape does take the grape with it when tapped.
        var ametist = Play.Place(BubbleType.Grape, BubbleAbility.Ametist, 1.5f, 2.5f);
        ametist.rigidbody.constraints = RigidbodyConstraints.FreezePosition;
        Play.Tap(ametist.transform.position);
        Assert.DoesNotContain(grape, Game.Pool);
    }

    [Fact]
    public void HelpBubbleComesAfterThreeLostRoundsAndTheLastBubbleIsAGift()
    {
        Play.Round(LevelId.Easy);
        Assert.DoesNotContain(Game.Pool, i => i.Type == BubbleType.Help);
        // Three retries are set before a lost round is restarted from the score screen. The new
        // board must then hold exactly one help bubble and exactly one gift.
        InterfaceManager.Retries = 3;
        Play.Do("press ScoreButton", "wait 1", "press RestartButton", "wait 1", "press YesButton", "wait 3");
        Assert.Single(Game.Pool, i => i.Type == BubbleType.Help && i.Ability == BubbleAbility.Help);
        Assert.Single(Game.Pool, i => i.Type == BubbleType.Gift && i.Ability == BubbleAbility.Gift);
    }

    [Fact]
    public void BubblesDropFromSlotsAboveTheBoardEachUsedOnce()
    {
        foreach (var level in new[] { LevelId.Easy, LevelId.Decay })
        {
            Play.Load((int)level);
            var drops = new List<Vector3>();
            // On each finished scheduler task, records the positions of bubbles added to the pool
            // since the last record. This relies on the pool only growing while the board fills.
            Engine.TaskScheduler.TaskCompleted += id => drops.AddRange(Game.Pool.Skip(drops.Count).Select(i => i.transform.position));
            Play.Do("press PlayButton", "wait 1", "press " + level + "LevelButton", "wait 1");

            // Decay uses slots two units apart, Easy one unit.
            var step = level == LevelId.Decay ? 2 : 1;
            Assert.Equal(24, drops.Count);
            // x must lie within 0.101 of a slot centre. For step 2 and x = 3.05: 3.05 − 2 − 1 =
            // 0.05.
            Assert.All(drops, i => Assert.InRange(i.x - (float)Math.Floor(i.x / step) * step - step / 2f, -0.101f, 0.101f));
            // Rounded drop heights are 16 plus a whole number of steps.
            Assert.All(drops, i => Assert.Equal(0, (Math.Round(i.y) - 16) % step));
            // All 24 (column, height) pairs differ, so no slot is used twice.
            Assert.Equal(24, drops.Select(i => new { x = (int)(i.x / step), y = Math.Round(i.y) }).Distinct().Count());
        }
    }

    [Fact]
    public void TargetIsTheNextStarNotYetPassedThenTheBestScore()
    {
        Play.Round(LevelId.Easy);
        var targets = new List<string>();
        // Each pair is (best score, current score).
        foreach (var scores in new[] { new[] { 0, 0 }, new[] { 0, 11 }, new[] { 15, 0 }, new[] { 0, 21 }, new[] { 35, 0 } })
        {
            Profile.Highscores[LevelId.Easy] = scores[0];
            Engine.Game.GameData.Score = scores[1];
            Engine.InterfaceManager.UpdateTargetScore();
            targets.Add(Engine.InterfaceManager.TargetLabel.text);
        }
        // Star thresholds 10, 20 and 30 show here. A best of 15 already targets /20, so the best
        // counts as passed too. A best of 35 passes every star, so the target becomes /35.
        Assert.Equal(new[] { "/10", "/20", "/20", "/30", "/35" }, targets);
    }
}
