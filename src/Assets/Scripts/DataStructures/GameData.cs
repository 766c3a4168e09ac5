using Assets.Scripts.Enums;

namespace Assets.Scripts.DataStructures
{
    /// <summary>
    /// Mutable struct; changing a copy leaves the original instance unchanged.
    /// </summary>
    public struct GameData
    {
        public GameState State;
        public float StartTime;
        public int Score;
        public bool ShowTarget;
        public int BubblesCreated;
    }
}
