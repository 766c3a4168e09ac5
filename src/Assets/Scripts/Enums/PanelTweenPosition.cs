/*
 * Names the four screen edges used as panel tween positions.
 */
namespace Assets.Scripts.Enums
{
    public enum PanelTweenPosition
    {
        Left,
        Right,
        Top,
        Bottom
    }
}
