using UnityEngine;

namespace Assets.Scripts.Helpers
{
    /// <summary>
    /// The board's rectangle, from its lower left corner to its upper right one.
    /// </summary>
    public struct Frame
    {
        public Vector2 Min;
        public Vector2 Max;

        public Frame(Vector2 min, Vector2 max)
        {
            Min = min;
            Max = max;
        }
    }
}
