// Stand-in for the Unity engine (UnityEngine.Camera): keeps its settings and maps between world, viewport and screen with the engine's projection maths.
namespace UnityEngine
{
    /// <summary>A camera. Camera.main is the first enabled camera tagged "MainCamera".</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public bool orthographic;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public int cullingMask = -1;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (var camera in FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        /// <summary>
        /// Unlike Unity, where pixelRect is the camera's normalized viewport rect scaled to its
        /// target, this stub has no viewport rect, so the rectangle always covers the whole screen
        /// or target texture.
        /// </summary>
        public Rect pixelRect => new Rect(0f, 0f, pixelWidth, pixelHeight);

        public float aspect
        {
            get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; }
        }

        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                var m = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
                // Camera space looks down -z, as in the engine.
                return Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1f, 1f, -1f)) * m;
            }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                // The engine's (OpenGL-style) projection: clip z runs -1..1 from near to far.
                var half = HalfExtent();
                var m = Matrix4x4.zero;
                var depthRange = farClipPlane - nearClipPlane;
                if (orthographic)
                {
                    m.m00 = 1f / half.x;
                    m.m11 = 1f / half.y;
                    m.m22 = -2f / depthRange;
                    m.m23 = -(farClipPlane + nearClipPlane) / depthRange;
                    m.m33 = 1f;
                }
                else
                {
                    m.m00 = 1f / half.x;
                    m.m11 = 1f / half.y;
                    m.m22 = -(farClipPlane + nearClipPlane) / depthRange;
                    m.m23 = -2f * farClipPlane * nearClipPlane / depthRange;
                    m.m32 = -1f;
                }
                return m;
            }
        }

        /// <summary>Half the view's height and width at distance 1 (perspective) or in units (orthographic).</summary>
        private Vector2 HalfExtent()
        {
            var halfHeight = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(halfHeight * aspect, halfHeight);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var half = HalfExtent();
            var scale = orthographic || Mathf.Approximately(local.z, 0f) ? 1f : local.z;
            return new Vector3(0.5f + local.x / (scale * half.x) * 0.5f, 0.5f + local.y / (scale * half.y) * 0.5f, local.z);
        }

        private Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var half = HalfExtent();
            var scale = orthographic ? 1f : position.z;
            var local = new Vector3((position.x - 0.5f) * 2f * half.x * scale, (position.y - 0.5f) * 2f * half.y * scale, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            var r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        private Vector3 ScreenToViewportPoint(Vector3 position)
        {
            var r = pixelRect;
            return new Vector3(r.width > 0 ? (position.x - r.x) / r.width : 0f, r.height > 0 ? (position.y - r.y) / r.height : 0f, position.z);
        }

        private Ray ViewportPointToRay(Vector3 position)
        {
            if (orthographic)
            {
                var origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
                return new Ray(origin, transform.forward);
            }
            var far = ViewportToWorldPoint(new Vector3(position.x, position.y, 1f));
            // The perspective ray here starts at the camera's own position, while Unity starts it
            // on the near clip plane; both lie on the same line through the viewport point.
            return new Ray(transform.position, far - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }
    }
}
