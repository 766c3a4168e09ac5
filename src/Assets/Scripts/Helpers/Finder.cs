/*
 * Wraps Unity's Object.FindObjectsOfType to return a typed array; FindObjectOfType takes the first
 * element and returns null when none is found.
 */
using System.Linq;

namespace Assets.Scripts.Helpers
{
    /// <summary>
    /// Finds scripts on the scene's active objects.
    /// </summary>
    public static class Finder
    {
        public static T FindObjectOfType<T>() where T : UnityEngine.Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }
    }
}
