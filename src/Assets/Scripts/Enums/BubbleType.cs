namespace Assets.Scripts.Enums
{
    /// <summary>
    /// Strawberry holds zero, so it is this enum's default value.
    /// </summary>
    public enum BubbleType
    {
        Strawberry,
        Apple,
        Blueberry,
        Lemon,
        Orange,
        Grape,
        Shit,
        Gift,
        Help
    }
}
