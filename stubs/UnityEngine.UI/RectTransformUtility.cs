// Stand-in for the Unity UI module (UnityEngine.RectTransformUtility): screen/rect point conversions.
namespace UnityEngine
{
    /// <summary>
    /// Conversions between screen points and RectTransform space.
    /// </summary>
    public static class RectTransformUtility
    {
        /// <summary>
        /// Screen point of a world point; without a camera (overlay canvas) the world point is
        /// already in screen pixels.
        /// </summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
            {
                return new Vector2(worldPoint.x, worldPoint.y);
            }
            Vector3 screenPoint = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(screenPoint.x, screenPoint.y);
        }

        /// <summary>
        /// The point of the rect's plane under a screen point, in the rect's local space; false
        /// when the plane is not hit.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Ray ray;
            if (cam != null)
            {
                ray = cam.ScreenPointToRay(new Vector3(screenPoint.x, screenPoint.y, 0f));
            }
            else
            {
                ray = new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward);
            }
            Plane plane = new Plane(rect.rotation * Vector3.back, rect.position);
            float distance;
            if (!plane.Raycast(ray, out distance))
            {
                return false;
            }
            Vector3 local = rect.InverseTransformPoint(ray.GetPoint(distance));
            localPoint = new Vector2(local.x, local.y);
            return true;
        }
    }
}
