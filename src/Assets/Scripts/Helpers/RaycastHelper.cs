using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public static class RaycastHelper
    {
        /// <summary>
        /// The transform under a screen point, or null.
        /// </summary>
        public static Transform GetHitTransform(Vector3 screenPoint)
        {
            RaycastHit hit;
            return Physics.Raycast(CameraHelper.Current.ScreenPointToRay(screenPoint), out hit) ? hit.transform : null;
        }
    }
}
