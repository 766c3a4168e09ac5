/*
 * Identifies each of the 25 levels; Profile saves highscores under these member names and reads
 * them back with Enum.Parse, so renaming a member breaks loading saved scores.
 */
namespace Assets.Scripts.Enums
{
    public enum LevelId
    {
        Narrow,
        Easy,
        Timer,
        RandomSize,
        Water,
        Mixer,
        Bomberman,
        Decay,
        Magneto,
        Jaws,
        Saw,
        Blender,
        Explosive,
        Monkey,
        CrystalRush,
        Magnets,
        Hard,
        SkullCrusher,
        HealthMana,
        Sapper,
        Swing,
        Hypno,
        Wave,
        Juice,
        Citrus
    }
}
