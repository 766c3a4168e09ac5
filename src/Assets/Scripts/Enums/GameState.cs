/*
 * The states a game session moves between: ready, running, paused or error.
 */
namespace Assets.Scripts.Enums
{
    public enum GameState
    {
        Ready,
        Running,
        Paused,
        Error
    }
}
