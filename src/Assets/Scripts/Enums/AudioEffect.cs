namespace Assets.Scripts.Enums
{
    /// <summary>
    /// Underlying values follow declaration order from zero; inserting members renumbers later
    /// ones.
    /// </summary>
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
