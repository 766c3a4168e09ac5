// Stand-in for Unity's engine: orthographic cameras and the screen they draw on.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;

        public float aspect { get { return Screen.width / (float)Screen.height; } }

        /// <summary>
        /// The orthographic flag and the camera's rotation are ignored, so every point maps as for
        /// an unrotated orthographic camera; Unity projects in perspective when orthographic is
        /// false.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var centre = transform.position;
            return new Vector3(centre.x + (position.x - 0.5f) * 2 * orthographicSize * aspect, centre.y + (position.y - 0.5f) * 2 * orthographicSize, centre.z + position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var centre = transform.position;
            return new Vector3((position.x - centre.x) / (2 * orthographicSize * aspect) + 0.5f, (position.y - centre.y) / (2 * orthographicSize) + 0.5f, position.z - centre.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), new Vector3(0, 0, 1));
        }
    }

    /// <summary>
    /// A phone's screen in portrait.
    /// </summary>
    public static class Screen
    {
        public static int width { get { return 480; } }
        public static int height { get { return 800; } }
    }
}
