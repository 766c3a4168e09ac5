/*
 * Builds a Unity Color from 0-255 channel values by dividing each by 255.
 */
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public static class ColorHelper
    {
        public static Color GetColor(int r, int g, int b, int a)
        {
            return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
        }
    }
}
