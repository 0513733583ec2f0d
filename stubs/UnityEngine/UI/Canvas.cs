// Stand-in for UnityEngine.Canvas, CanvasGroup and RectTransformUtility (Unity can't be had here): nothing is drawn;
// they keep their settings, and the point conversion is plain math.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] private Camera m_Camera;
        [SerializeField] private float m_PlaneDistance = 100f;
        [SerializeField] private bool m_PixelPerfect;

        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
        public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
        public float planeDistance { get { return m_PlaneDistance; } set { m_PlaneDistance = value; } }
        public bool pixelPerfect { get { return m_PixelPerfect; } set { m_PixelPerfect = value; } }

        // A screen-space canvas covers the whole screen.
        public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
    }

    public static class RectTransformUtility
    {
        // The ray through the screen point (straight into the screen without a camera, as for an overlay canvas) meets
        // the rect's plane; the hit is given in the rect's local space.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 origin = new Vector3(screenPoint.x, screenPoint.y, 0f), dir = Vector3.forward;
            if (cam != null)
            {
                origin = cam.transform.position;
                dir = cam.ViewportToWorldPoint(new Vector3(screenPoint.x / Screen.width, screenPoint.y / Screen.height, 1f)) - origin;
            }
            Vector3 normal = rect.rotation * Vector3.forward;
            float along = Vector3.Dot(normal, dir);
            if (along == 0f) return false;
            float t = Vector3.Dot(normal, rect.position - origin) / along;
            if (cam != null && t < 0f) return false;
            Vector3 p = Quaternion.Inverse(rect.rotation) * (origin + dir * t - rect.position);
            for (Transform s = rect; s != null; s = s.parent)
                p = new Vector3(p.x / s.localScale.x, p.y / s.localScale.y, p.z);
            localPoint = new Vector2(p.x, p.y);
            return true;
        }
    }
}
