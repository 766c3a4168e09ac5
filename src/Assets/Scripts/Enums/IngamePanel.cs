namespace Assets.Scripts.Enums
{
    /// <summary>
    /// Splash is first and therefore the default; values follow declaration order.
    /// </summary>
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
