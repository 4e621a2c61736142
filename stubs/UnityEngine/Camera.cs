// Stand-in for the Unity engine: Camera. It keeps its settings and does the projection maths for real
// (world, viewport and screen points); it draws nothing.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float m_Aspect = -1f;

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                }
                return null;
            }
        }

        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public RenderTexture targetTexture { get; set; }
        public DepthTextureMode depthTextureMode { get; set; }

        Rect pixelRect
        {
            get { return targetTexture != null ? new Rect(0f, 0f, targetTexture.width, targetTexture.height) : new Rect(0f, 0f, Screen.width, Screen.height); }
        }

        public float aspect
        {
            get
            {
                if (m_Aspect > 0f) return m_Aspect;
                Rect r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
            set { m_Aspect = value; }
        }

        public Matrix4x4 worldToCameraMatrix
        {
            get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * transform.worldToLocalMatrix; }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (orthographic)
                {
                    float h = orthographicSize, w = h * aspect;
                    return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
                }
                return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            }
        }

        /// <summary>
        /// Has no effect in this stub, while in Unity the camera then renders with the given
        /// shader.
        /// </summary>
        public void SetReplacementShader(Shader shader, string replacementTag) { }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(position);
            float distance = -view.z;
            float halfH, halfW;
            if (orthographic)
            {
                halfH = orthographicSize;
                halfW = halfH * aspect;
            }
            else
            {
                float d = Mathf.Abs(distance) < 1e-6f ? 1e-6f : distance;
                halfH = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * d;
                halfW = halfH * aspect;
            }
            return new Vector3(view.x / halfW * 0.5f + 0.5f, view.y / halfH * 0.5f + 0.5f, distance);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float distance = position.z;
            float halfH = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
            float halfW = halfH * aspect;
            Vector3 view = new Vector3((position.x * 2f - 1f) * halfW, (position.y * 2f - 1f) * halfH, -distance);
            return worldToCameraMatrix.inverse.MultiplyPoint3x4(view);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect r = pixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.width > 0f ? (position.x - r.x) / r.width : 0f, r.height > 0f ? (position.y - r.y) / r.height : 0f, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            if (orthographic) return new Ray(near, transform.forward);
            // A perspective ray starts at the camera position in this stub, while Unity starts it
            // on the near clip plane.
            return new Ray(transform.position, near - transform.position);
        }
    }
}
