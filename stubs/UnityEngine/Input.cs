// Stand-in for Unity's engine: input. The host sets what happens in the next frame; it is cleared
// after that frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape,
        T
    }

    public enum TouchPhase
    {
        Began
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        static readonly List<Touch> Touches = new List<Touch>();
        static readonly List<KeyCode> KeysUp = new List<KeyCode>();
        static Vector3 _mousePosition;

        public static Vector3 mousePosition { get { return _mousePosition; } }
        public static int touchCount { get { return Touches.Count; } }

        public static Touch GetTouch(int index)
        {
            return Touches[index];
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return KeysUp.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Touches.Count > 0;
        }

        /// <summary>
        /// A finger touches the screen at this point; the mouse follows it, as on a phone.
        /// </summary>
        public static void SimulateTouch(Vector3 screenPosition)
        {
            Touches.Add(new Touch { phase = TouchPhase.Began, position = screenPosition });
            _mousePosition = screenPosition;
        }

        public static void SimulateKeyUp(KeyCode key)
        {
            KeysUp.Add(key);
        }

        internal static void Clear()
        {
            Touches.Clear();
            KeysUp.Clear();
        }
    }
}
