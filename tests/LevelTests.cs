/*
 * Plays single rounds of the special levels and checks each level's rule from outside: bubble
 * sizes, explosions, score bonuses, jaws and timers, health, floating, magnets, pushing spheres
 * and moving parts. Most tests start with Play.Round, which makes a fresh profile with its
 * progress set from the level id, drives the menus by text commands and waits for the drop. They
 * then clear the board and lay out their own bubbles at board coordinates with Play.Place and
 * Play.Row. Frozen bubbles keep their place, and a spare frozen apple away from the group keeps
 * the board from being emptied by the tap. All tests share the engine's static state and run one
 * at a time.
 */
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Returns the same array so it can wrap Play.Row or Play.Place inline; Rigidbody.Move zeroes a
    /// frozen body's velocity and Physics.Separate pushes only the unfrozen partner, so these
    /// bubbles stay where they were placed.
    /// </summary>
    static Bubble[] Frozen(params Bubble[] bubbles)
    {
        foreach (var bubble in bubbles)
            bubble.rigidbody.constraints = RigidbodyConstraints.FreezePosition;
        return bubbles;
    }

    [Fact]
    public void DecayAndWaveBubblesAreLargeAndSplitWhenBurst()
    {
        Play.Round(LevelId.Wave);
        // Play.Round has already waited for the drop, so every bubble of the Wave level is
        // expected at size 1.4.
        Assert.All(Game.Pool, i => Assert.Equal(1.4f, i.Size));
        Play.ClearBoard();
        // Row spaces bubbles one unit apart from its x, here lemons at x 1, 2 and 3; the apple at
        // x 7 stands apart from them.
        var group = Frozen(Play.Row(BubbleType.Lemon, 3, 1, 1));
        Frozen(Play.Place(BubbleType.Apple, BubbleAbility.None, 7, 1));
        foreach (var bubble in group)
            bubble.Size = 1.4f;
        Play.Tap(group[0].transform.position);
        // Bursting the three 1.4 lemons should leave at least one smaller bubble of size 1.15 in
        // the pool.
        Assert.Contains(Game.Pool, i => i.Size == 1.15f);

        Play.ClearBoard();
        foreach (var bubble in Frozen(Play.Row(BubbleType.Lemon, 2, 1, 1)))
            bubble.Size = 1.4f;
        // (1, 1) is the first lemon of this pair; with nothing else on the board the pool is
        // expected empty afterwards, so this burst adds no smaller bubbles.
        Play.Tap(new Vector3(1, 1));
        Assert.Empty(Game.Pool);
    }

    [Fact]
    public void ExplosiveLevelBlowsUpLargeGroupsWithARipple()
    {
        Play.Round(LevelId.Explosive);
        Play.ClearBoard();
        // Twelve strawberries in two touching rows, x 0.5 to 5.5 at y 0.5 and 1.5, form the large
        // group; the apple at x 7.5 is outside it.
        var group = Frozen(Play.Row(BubbleType.Strawberry, 6, 0.5f, 0.5f).Concat(Play.Row(BubbleType.Strawberry, 6, 0.5f, 1.5f)).ToArray());
        Frozen(Play.Place(BubbleType.Apple, BubbleAbility.None, 7.5f, 0.5f));
        var output = Play.Tap(group[0].transform.position);
        // The explosion plays its own sound, scores nothing and shows a sprite named Wave.
        Assert.Contains("Sound: BubbleBoom", output);
        Assert.Equal(0, Engine.Game.GameData.Score);
        Assert.Contains(Finder.FindObjectsOfType<UISprite>(), i => i.spriteName == "Wave");
    }

    [Fact]
    public void MonkeyDoublesTheBonusOfTheLightsFruit()
    {
        Play.Round(LevelId.Monkey);
        var lit = Engine.LightSwitch.BubbleType;
        Assert.NotEqual(Color.white, Engine.LightSwitch.Shell.GetComponent<UIWidget>().color);
        // Picks a fruit that surely differs from the lit one; Play.Group makes bubbles off the
        // board, so only scoring is measured: four of the lit fruit give 10, four of another give
        // 6.
        var other = lit == BubbleType.Apple ? BubbleType.Lemon : BubbleType.Apple;
        Assert.Equal(10, Engine.Game.GetActionScoreData(Play.Group(lit, 4)).Score);
        Assert.Equal(6, Engine.Game.GetActionScoreData(Play.Group(other, 4)).Score);
    }

    [Fact]
    public void JawsCloseWithTimeAndTimeBubblesBuyTimeBack()
    {
        Play.Round(LevelId.Jaws);
        var jaws = (Jaws)Engine.Game.ActiveLevel;
        Play.Do("wait 8");
        // After 8 s the left part is expected near x 0 and the right part near x 8.
        Assert.InRange(jaws.LeftPart.transform.localPosition.x, -0.5f, 0.5f);
        Assert.InRange(jaws.RightPart.transform.localPosition.x, 7.5f, 8.5f);

        Play.ClearBoard();
        var group = Frozen(Play.Row(BubbleType.Lemon, 4, 1, 0.5f));
        Frozen(Play.Place(BubbleType.Apple, BubbleAbility.None, 7, 0.5f));
        foreach (var bubble in group)
            bubble.Ability = BubbleAbility.Time;
        var timeLeft = Engine.Timer.TimeLeft;
        Play.Tap(group[0].transform.position);
        // Four Time lemons buy back 2 s in all, compared after rounding to one decimal, and add no
        // score.
        Assert.Equal(timeLeft + 2, Engine.Timer.TimeLeft, 1);
        Assert.Equal(0, Engine.Game.GameData.Score);
    }

    [Fact]
    public void HealthAndManaDrainFillFromTheirFruitAndEndTheRoundWhenEmpty()
    {
        Play.Round(LevelId.HealthMana);
        var level = (HealthMana)Engine.Game.ActiveLevel;
        Assert.True(level.HealthPanel.Displayed && level.ManaPanel.Displayed);
        // Health starts between 95 and 110 and its sprite is 190 to 220 wide.
        Assert.InRange(level.Health, 95, 110);
        Assert.InRange(level.HealthSprite.transform.localScale.x, 190, 220);

        Play.ClearBoard();
        var health = level.Health;
        Frozen(Play.Place(BubbleType.Apple, BubbleAbility.None, 7, 0.5f));
        Play.Tap(Frozen(Play.Row(BubbleType.Strawberry, 4, 1, 0.5f))[0].transform.position);
        // Four strawberries raise health by 6, rounded to whole numbers; 7 s later the round is
        // expected over.
        Assert.Equal(health + 6, level.Health, 0);
        Play.Do("wait 7");
        Assert.Equal(GameState.Ready, Engine.Game.State);
    }

    [Fact]
    public void SapperEndsTheRoundOnASkull()
    {
        Play.Round(LevelId.Sapper);
        Play.ClearBoard();
        Frozen(Play.Place(BubbleType.Apple, BubbleAbility.None, 7, 0.5f));
        // The score is 50 before the skull is tapped; one 0.02 s frame later the round is over and
        // the saved best is 30, not 50.
        Engine.Game.GameData.Score = 50;
        Play.Tap(Frozen(Play.Place(BubbleType.Shit, BubbleAbility.Skull, 2, 0.5f))[0].transform.position);
        Play.Do("wait 0.02");
        Assert.Equal(GameState.Ready, Engine.Game.State);
        Assert.Equal(30, Profile.Highscores[LevelId.Sapper]);
    }

    [Fact]
    public void BubblesFloatInWaterAndJuice()
    {
        foreach (var level in new[] { LevelId.Juice, LevelId.Easy })
        {
            Play.Round(level);
            Play.ClearBoard();
            var apple = Play.Place(BubbleType.Apple, BubbleAbility.None, 4, 0.5f);
            Play.Do("wait 0.5");
            // The apple starts at y 0.5; only in the Juice level is it above y 1 half a second
            // later.
            Assert.Equal(level == LevelId.Juice, apple.transform.position.y > 1);
        }
    }

    [Fact]
    public void MagnetsPullTheirOwnFruit()
    {
        Play.Round(LevelId.Magnets);
        var magnets = Engine.Game.ActiveLevel.GetComponentsInChildren<BubbleMagneto>();
        Assert.Equal(2, magnets.Length);
        // Each magnet bubble carries Ruby or Sapphire, with its Light on and the Halo behaviour of
        // its child named Halo off.
        Assert.Equal(new[] { BubbleAbility.Ruby, BubbleAbility.Sapphire }, magnets.Select(i => i.GetComponent<Bubble>().Ability).OrderBy(i => i));
        Assert.True(magnets.All(i => i.GetComponent<Light>().enabled && !((Behaviour)i.transform.FindChild("Halo").GetComponent("Halo")).enabled));

        Play.ClearBoard();
        var strawberry = Play.Place(BubbleType.Strawberry, BubbleAbility.None, 5, 8);
        var apple = Play.Place(BubbleType.Apple, BubbleAbility.None, 7, 12);
        Play.Do("wait 0.2");
        // Within 0.2 s the strawberry dropped at x 5 is drawn left past 4.9, while the apple at x
        // 7 keeps its x to three decimals.
        Assert.True(strawberry.transform.position.x < 4.9f);
        Assert.Equal(7, apple.transform.position.x, 3);
    }

    [Fact]
    public void HardSpheresPushBubblesOutAndTheSawCutsThem()
    {
        Play.Round(LevelId.Narrow);
        Play.ClearBoard();
        var bubble = Frozen(Play.Place(BubbleType.Apple, BubbleAbility.None, 1, 8))[0];
        Play.Do("wait 0.02");
        // Rigidbody.Move and Physics.Separate never move a frozen body, so the apple's shift to
        // 2.5 from (0, 8) in one frame, to two decimals, comes from the level's hard sphere.
        Assert.Equal(2.5f, (bubble.transform.position - new Vector3(0, 8)).magnitude, 2);

        Play.Round(LevelId.Saw);
        Play.ClearBoard();
        Frozen(Play.Place(BubbleType.Apple, BubbleAbility.None, 7, 0.5f));
        var cut = Play.Place(BubbleType.Lemon, BubbleAbility.None, 4, 1.5f);
        var output = Play.Do("wait 0.5");
        // The unfrozen lemon at (4, 1.5) is expected gone from the pool within 0.5 s, with a pop
        // sound.
        Assert.DoesNotContain(cut, Game.Pool);
        Assert.Contains("Sound: BubblePop", output);
    }

    [Fact]
    public void MixerTurnsPistonRisesAndSwingRocks()
    {
        Play.Load(0);
        // Play.Load(0) opens the game without a round; ActivateLevel switches levels directly so
        // their moving parts can be watched.
        Engine.Game.ActivateLevel(LevelId.Mixer, false);
        Play.Do("wait 0.1");
        var mixer = Play.Find<Mixer>("Mixer").transform;
        var turned = mixer.localRotation.eulerAngles.z;
        Play.Do("wait 1");
        // The mixer is expected to turn 90 degrees in one second and the piston to rise 3 units in
        // one second.
        Assert.Equal(90, mixer.localRotation.eulerAngles.z - turned, 0);
        Engine.Game.ActivateLevel(LevelId.Hard, false);
        Play.Do("wait 0.1");
        var piston = Play.Find<Piston>("Piston").transform;
        var height = piston.localPosition.y;
        Play.Do("wait 1");
        Assert.Equal(3, piston.localPosition.y - height, 1);
        Engine.Game.ActivateLevel(LevelId.Swing, false);
        Play.Do("wait 4");
        var swing = Play.Find<Swing>("Swing").transform.localRotation.eulerAngles.z;
        // Euler angles lie in 0 to 360, so a tilt of up to 26 degrees either way reads as at most
        // 26 or at least 334.
        Assert.True(swing <= 26 || swing >= 334);
    }

    [Fact]
    public void RandomSizeBubblesVaryInSize()
    {
        Play.Round(LevelId.RandomSize);
        // Gift bubbles are left out; the others must lie in 0.65 to 1.39 and take more than three
        // distinct sizes.
        Assert.All(Game.Pool.Where(i => i.Type != BubbleType.Gift), i => Assert.InRange(i.Size, 0.65f, 1.39f));
        Assert.True(Game.Pool.Select(i => i.Size).Distinct().Count() > 3);
    }
}
