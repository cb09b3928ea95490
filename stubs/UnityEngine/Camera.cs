// Stand-in for UnityEngine.Camera and Screen: nothing is drawn; the camera converts points between world,
// viewport and screen space from its Transform, orthographic size (or field of view) and aspect.
using System;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        // Cameras of this 2D game are orthographic.
        [SerializeField] bool m_Orthographic = true;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] float m_NearClipPlane = 0.3f;
        [NonSerialized] float? _aspect;

        public static Camera main => EngineHost.LiveObjects()
            .Where(g => g.activeInHierarchy && g.CompareTag("MainCamera"))
            .SelectMany(g => g.components.OfType<Camera>()).FirstOrDefault(c => !c.destroyed && c.enabled);

        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        /// <summary>
        /// Until set, aspect follows this stub's fixed Screen size; Unity's Camera also has
        /// ResetAspect to go back to that ratio after setting it, which this stub lacks.
        /// </summary>
        public float aspect { get => _aspect ?? (float)pixelWidth / pixelHeight; set => _aspect = value; }
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        /// <summary>Half the view's height at distance depth in front of the camera.</summary>
        float HalfHeight(float depth) => m_Orthographic ? m_OrthographicSize : depth * Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var h = HalfHeight(position.z);
            var local = new Vector3((position.x * 2f - 1f) * h * aspect, (position.y * 2f - 1f) * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var h = HalfHeight(local.z);
            if (h == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / (2f * h * aspect) + 0.5f, local.y / (2f * h) + 0.5f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var near = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
            return new Ray(near, m_Orthographic ? transform.forward : near - transform.position);
        }
    }

    public static class Screen
    {
        const int DefaultWidth = 1920, DefaultHeight = 1080;

        static Screen() => EngineHost.OnReset += () => SetSize(DefaultWidth, DefaultHeight);

        public static int width { get; private set; } = DefaultWidth;
        public static int height { get; private set; } = DefaultHeight;

        /// <summary>Stand-in only: sets the screen's size in pixels (1920x1080 landscape until set; again after EngineHost.Reset).</summary>
        public static void SetSize(int width, int height)
        {
            // Sizes below one pixel become one, so the divisions by pixelWidth and pixelHeight in
            // Camera never divide by zero.
            Screen.width = Mathf.Max(1, width);
            Screen.height = Mathf.Max(1, height);
        }
    }
}
