/*
 * Four opaque colours made through ColorHelper from 0-255 values, so each channel is exactly 0 or
 * 1 and alpha is 1.
 */
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public static class GameColor
    {
        public static readonly Color Red = ColorHelper.GetColor(255, 0, 0, 255);
        public static readonly Color Green = ColorHelper.GetColor(0, 255, 0, 255);
        public static readonly Color Blue = ColorHelper.GetColor(0, 0, 255, 255);
        public static readonly Color Yellow = ColorHelper.GetColor(255, 255, 0, 255);
    }
}
