/*
 * Lists the sound effects the game can name, one per member.
 */
namespace Assets.Scripts.Enums
{
    public enum AudioEffect
    {
        BubblePop,
        BubbleBoom,
        Bomb,
        Skull,
        Gift,
        Crystal,
        Holyshit
    }
}
