using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public static class CameraHelper
    {
        public static Camera Current
        {
            get { return Finder.FindObjectsOfType<Camera>().First(i => i.name == "MainCamera"); }
        }

        /// <summary>
        /// Centres the camera on the frame and makes it just large enough to show all of it.
        /// </summary>
        public static void SetOrthographicCamera(Frame frame)
        {
            var camera = Current;
            var width = frame.Max.x - frame.Min.x;
            var height = frame.Max.y - frame.Min.y;

            camera.orthographic = true;
            camera.transform.position = new Vector3(frame.Min.x + width / 2, frame.Min.y + height / 2, camera.transform.position.z);
            camera.orthographicSize = Mathf.Max(height / 2, width / 2 / camera.aspect);
        }
    }
}
