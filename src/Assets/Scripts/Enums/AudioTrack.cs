/*
 * Names the music tracks available, one per enum member.
 */
namespace Assets.Scripts.Enums
{
    public enum AudioTrack
    {
        Jumper,
        YouAndMe,
        TimeMachine,
        Headdy,
        Cats
    }
}
