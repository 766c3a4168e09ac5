/*
 * Names each in-game UI panel, from the splash screen to confirmation.
 */
namespace Assets.Scripts.Enums
{
    public enum IngamePanel
    {
        Splash,
        Start,
        Settings,
        Levels,
        Game,
        Pause,
        Score,
        Confirm
    }
}
