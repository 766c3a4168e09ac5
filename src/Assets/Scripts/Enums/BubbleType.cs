/*
 * Lists the bubble kinds: six fruits, then Shit, Gift and Help.
 */
namespace Assets.Scripts.Enums
{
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
