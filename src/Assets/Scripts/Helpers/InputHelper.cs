using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public static class InputHelper
    {
        /// <summary>
        /// The phone's back key, which Unity reports as Escape, was released this frame.
        /// </summary>
        public static bool EscapeMouseUp
        {
            get { return Input.GetKeyUp(KeyCode.Escape); }
        }
    }
}
