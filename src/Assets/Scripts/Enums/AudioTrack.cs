namespace Assets.Scripts.Enums
{
    /// <summary>
    /// Values are implicit, so reordering members changes their underlying numbers.
    /// </summary>
    public enum AudioTrack
    {
        Jumper,
        YouAndMe,
        TimeMachine,
        Headdy,
        Cats
    }
}
