// Stand-in for UnityEngine.RectTransformUtility: screen points against a RectTransform's
// rectangle. A root screen-space canvas spans the screen (see Canvas), so world x/y under it are
// screen pixels; there is no renderer, so a camera-mode canvas is treated the same way.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            return RectangleContainsScreenPoint(rect, screenPoint, null);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local))
            {
                return false;
            }
            Vector2 min = rect.RectMin;
            Vector2 size = rect.RectSize;
            return local.x >= min.x && local.y >= min.y && local.x <= min.x + size.x && local.y <= min.y + size.y;
        }

        // The screen point in rect's local space (pivot at the origin).
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (rect == null)
            {
                return false;
            }
            Canvas.FitRootOf(rect);
            Vector3 origin = rect.position;
            Vector3 v = Quaternion.Inverse(rect.rotation) * (new Vector3(screenPoint.x, screenPoint.y, origin.z) - origin);
            Vector3 s = rect.lossyScale;
            if (s.x == 0f || s.y == 0f)
            {
                return false;
            }
            localPoint = new Vector2(v.x / s.x, v.y / s.y);
            return true;
        }
    }
}
