// Stand-in for UnityEngine.Camera (Unity can't be had here): nothing is drawn; it keeps its settings and maps points
// between world and viewport with the plain perspective or orthographic projection.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;
        public float depth { get; set; }
        public RenderTexture targetTexture { get; set; }

        float Aspect
        {
            get
            {
                if (targetTexture != null) return targetTexture.width / (float)targetTexture.height;
                return Screen.width / (float)Screen.height;
            }
        }

        // Half the view's height and width at distance 1 (perspective) or in all (orthographic).
        Vector2 HalfExtent(float z)
        {
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
            return new Vector2(h * Aspect, h);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var half = HalfExtent(p.z);
            return new Vector3(0.5f + p.x / (2f * half.x), 0.5f + p.y / (2f * half.y), p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var half = HalfExtent(position.z);
            var p = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
            return transform.position + transform.rotation * p;
        }
    }
}
