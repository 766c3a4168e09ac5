/*
 * Lists the special abilities a bubble may carry, with None as the zero value.
 */
namespace Assets.Scripts.Enums
{
    public enum BubbleAbility
    {
        None,
        Ruby,
        Sapphire,
        Emerald,
        Magneto,
        Bomb,
        Stone,
        Skull,
        Time,
        Gift,
        Help,
        Ametist
    }
}
