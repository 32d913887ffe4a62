// Engine stand-in: cameras (pinhole and orthographic projection between screen, viewport and world), lights and the scene's render settings.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Depth = 3 }

    public class Camera : Behaviour
    {
        float m_Aspect = -1f;

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }
        // The viewport, as fractions of the screen (or of the target texture).
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        // The cameras that draw: enabled, on active objects, in the order they were made.
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> found = new List<Camera>();
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                    if (((Camera)o).enabled) found.Add((Camera)o);
                return found.ToArray();
            }
        }

        // The first drawing camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras)
                    if (c.gameObject.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                Rect r = rect;
                float x0 = Mathf.Clamp01(r.x), y0 = Mathf.Clamp01(r.y), x1 = Mathf.Clamp01(r.x + r.width), y1 = Mathf.Clamp01(r.y + r.height);
                return new Rect(x0 * w, y0 * h, Math.Max(0f, x1 - x0) * w, Math.Max(0f, y1 - y0) * h);
            }
            set
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
            }
        }

        // Width over height of the viewport, unless set.
        public float aspect
        {
            get
            {
                if (m_Aspect > 0f) return m_Aspect;
                Rect p = pixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
            set { m_Aspect = value; }
        }

        // Half the view's height and width at one unit in front of the camera (perspective), or in units (orthographic).
        float HalfHeight { get { return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        // ---- Points: screen in pixels, viewport in 0..1 from the bottom-left, z the distance in front of the camera.
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hh = HalfHeight, hw = hh * aspect;
            float nx = position.x * 2f - 1f, ny = position.y * 2f - 1f;
            Vector3 local = orthographic ? new Vector3(nx * hw, ny * hh, position.z) : new Vector3(nx * hw * position.z, ny * hh * position.z, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hh = HalfHeight, hw = hh * aspect;
            if (orthographic) return new Vector3(local.x / hw * 0.5f + 0.5f, local.y / hh * 0.5f + 0.5f, local.z);
            if (Math.Abs(local.z) < 1e-7f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / (local.z * hw) * 0.5f + 0.5f, local.y / (local.z * hh) * 0.5f + 0.5f, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.width > 0 ? (position.x - p.x) / p.width : 0f, p.height > 0 ? (position.y - p.y) / p.height : 0f, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

        // Rays start on the near plane; perspective rays leave the eye, orthographic ones go straight ahead.
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 start = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 dir = orthographic ? transform.rotation * Vector3.forward : (start - transform.position).normalized;
            return new Ray(start, dir);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

        // Whether a world-space box lies at least partly inside this camera's view and on a layer it draws.
        internal bool Sees(Bounds b, int layer)
        {
            if ((cullingMask & (1 << layer)) == 0 || transform == null) return false;
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 min = b.min, max = b.max;
            Vector3[] c = new Vector3[8];
            for (int i = 0; i < 8; i++)
                c[i] = inv * (new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z) - transform.position);
            float hh = HalfHeight, hw = hh * aspect;
            // A box is outside when all its corners are beyond the same side of the view.
            for (int plane = 0; plane < 6; plane++)
            {
                bool allOut = true;
                foreach (Vector3 p in c)
                {
                    float sx = orthographic ? hw : hw * p.z, sy = orthographic ? hh : hh * p.z;
                    bool outside;
                    switch (plane)
                    {
                        case 0: outside = p.z < nearClipPlane; break;
                        case 1: outside = p.z > farClipPlane; break;
                        case 2: outside = p.x < -sx; break;
                        case 3: outside = p.x > sx; break;
                        case 4: outside = p.y < -sy; break;
                        default: outside = p.y > sy; break;
                    }
                    if (!outside) { allOut = false; break; }
                }
                if (allOut) return false;
            }
            return true;
        }
    }

    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public enum FogMode { ExponentialSquared = 3 }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static Light sun { get; set; }
        public static Material skybox { get; set; }
    }

    public static class Graphics
    {
        /// <summary>
        /// Does nothing in this stub, so dest is left unchanged; Unity renders source through the
        /// material into dest.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }
}
