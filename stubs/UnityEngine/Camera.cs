// Stand-in for UnityEngine.Camera (Unity engine): keeps its settings and does plain perspective math from its transform; renders nothing.
using System.Collections.Generic;

namespace UnityEngine
{

    public class Camera : Behaviour
    {
        private static readonly List<Camera> s_cameras = new List<Camera>();

        private float? _aspect;

        public Camera()
        {
            lock (s_cameras)
            {
                s_cameras.Add(this);
            }
        }

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var camera in Live())
                {
                    if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        private static List<Camera> Live()
        {
            lock (s_cameras)
            {
                s_cameras.RemoveAll(c => c is null || c._destroyed);
                return new List<Camera>(s_cameras);
            }
        }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public int pixelWidth => targetTexture != null ? targetTexture.width : Mathf.Max(1, Mathf.RoundToInt(Screen.width * rect.width));
        public int pixelHeight => targetTexture != null ? targetTexture.height : Mathf.Max(1, Mathf.RoundToInt(Screen.height * rect.height));

        public float aspect
        {
            get => _aspect ?? (float)pixelWidth / pixelHeight;
            set => _aspect = value;
        }

        public void Render()
        {
        }

        // ---- projection math (camera looks along its transform's forward) ----

        private float TanHalfFov => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        /// <summary>Point in the camera's own axes (x right, y up, z forward), ignoring scale.</summary>
        private Vector3 ToCameraSpace(Vector3 world) => Quaternion.Inverse(transform.rotation) * (world - transform.position);

        private Vector3 FromCameraSpace(Vector3 local) => transform.position + transform.rotation * local;

        /// <summary>
        /// Always perspective: this stub has no orthographic mode, which Unity's camera also
        /// supports.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = ToCameraSpace(position);
            float z = Mathf.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
            float tan = TanHalfFov;
            return new Vector3(
                (local.x / (z * tan * aspect)) * 0.5f + 0.5f,
                (local.y / (z * tan)) * 0.5f + 0.5f,
                local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);

        public Ray ViewportPointToRay(Vector3 position)
        {
            float nx = position.x * 2f - 1f;
            float ny = position.y * 2f - 1f;
            float tan = TanHalfFov;
            Vector3 local = new Vector3(nx * tan * aspect, ny * tan, 1f);
            return new Ray(FromCameraSpace(local * nearClipPlane), transform.rotation * local.normalized);
        }

        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
    }
}
