/*
 * Shared static settings: a small float constant, two mutable flags and a height value.
 */
namespace Assets.Scripts
{
    public static class Settings
    {
        public const float Epsilon = 0.001f;
        public static bool DebugMode = false;
        public static bool Holyshit = false;
        public static float ManualNguiHeight = 1024.0f;
    }
}
