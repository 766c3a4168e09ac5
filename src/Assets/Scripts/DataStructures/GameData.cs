/*
 * Holds one game's run state, start time, score, target visibility and bubbles created.
 */
using Assets.Scripts.Enums;

namespace Assets.Scripts.DataStructures
{
    public struct GameData
    {
        public GameState State;
        public float StartTime;
        public int Score;
        public bool ShowTarget;
        public int BubblesCreated;
    }
}
