// Stand-in for UnityEngine's RectTransformUtility (Unity engine): screen points to and from UI rectangles.
namespace UnityEngine
{
    public static partial class RectTransformUtility
    {
        // cam null means a screen-space overlay canvas, where world coordinates are screen pixels.
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
            {
                return new Vector2(worldPoint.x, worldPoint.y);
            }
            Vector3 s = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(s.x, s.y);
        }

        // The screen point's ray meets the rectangle's plane; the meeting point in the rectangle's local space.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Ray ray = cam == null ? new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward) : cam.ScreenPointToRay(screenPoint);
            Plane plane = new Plane(rect.rotation * Vector3.back, rect.position);
            if (!plane.Raycast(ray, out float enter))
            {
                return false;
            }
            Vector3 p = rect.InverseTransformPoint(ray.GetPoint(enter));
            localPoint = new Vector2(p.x, p.y);
            return true;
        }
    }
}
