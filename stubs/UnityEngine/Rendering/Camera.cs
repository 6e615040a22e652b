// Stand-in for UnityEngine's Camera, Screen, Ray and Cursor: cameras map screen, viewport and world points (orthographic, unrotated); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CursorMode
    {
        Auto,
        ForceSoftware
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public struct Ray
    {
        public Vector3 origin;
        Vector3 dir;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            dir = direction.normalized;
        }

        public Vector3 direction { get { return dir; } set { dir = value.normalized; } }

        public Vector3 GetPoint(float distance)
        {
            return origin + dir * distance;
        }
    }

    public static class Screen
    {
        // Set by the host; the scripts read the window size here.
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
        public static Texture2D texture { get; private set; }
        public static Vector2 hotspot { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
            Cursor.hotspot = hotspot;
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Cameras start orthographic here, whereas a camera component added in Unity starts with a
        /// perspective projection.
        /// </summary>
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras)
                {
                    if (c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> found = new List<Camera>();
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c.isActiveAndEnabled)
                    {
                        found.Add(c);
                    }
                }
                found.Sort((a, b) => a.depth.CompareTo(b.depth));
                return found.ToArray();
            }
        }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : (int)(Screen.width * rect.width); } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : (int)(Screen.height * rect.height); } }
        public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

        float ScreenX0 { get { return targetTexture != null ? 0f : rect.x * Screen.width; } }
        float ScreenY0 { get { return targetTexture != null ? 0f : rect.y * Screen.height; } }

        // Half the view's height at a distance in front of the camera.
        float HalfHeight(float distance)
        {
            return orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            float h = HalfHeight(v.z);
            return new Vector3(p.x + (v.x - 0.5f) * 2f * h * aspect, p.y + (v.y - 0.5f) * 2f * h, p.z + v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 p = transform.position;
            float z = w.z - p.z;
            float h = HalfHeight(z);
            if (h == 0f)
            {
                return new Vector3(0.5f, 0.5f, z);
            }
            return new Vector3((w.x - p.x) / (2f * h * aspect) + 0.5f, (w.y - p.y) / (2f * h) + 0.5f, z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 s)
        {
            return new Vector3((s.x - ScreenX0) / pixelWidth, (s.y - ScreenY0) / pixelHeight, s.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 v)
        {
            return new Vector3(ScreenX0 + v.x * pixelWidth, ScreenY0 + v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(s));
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(w));
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            if (orthographic)
            {
                Vector3 v = ScreenToViewportPoint(s);
                v.z = nearClipPlane;
                return new Ray(ViewportToWorldPoint(v), Vector3.forward);
            }
            Vector3 far = ScreenToWorldPoint(new Vector3(s.x, s.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }
    }
}
