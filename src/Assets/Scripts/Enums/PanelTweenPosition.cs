namespace Assets.Scripts.Enums
{
    /// <summary>
    /// Left through Bottom take implicit values zero through three.
    /// </summary>
    public enum PanelTweenPosition
    {
        Left,
        Right,
        Top,
        Bottom
    }
}
