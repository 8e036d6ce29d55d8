// Stand-in for UnityEngine's Camera and CameraClearFlags (Unity engine): an orthographic camera with a viewport rect that converts between screen, viewport and world and casts rays; it draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2
    }

    public partial class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();
        internal float nearClipPlane = 0.3f;

        public float orthographicSize { get; set; } = 5f;
        // The viewport rect: fractions of the screen (or target texture), origin bottom left.
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public float depth { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }
        // The layers it draws, one bit a layer; the player draws world sprites only through cameras that see their layer.
        public int cullingMask { get; set; } = -1;

        static Camera()
        {
            Engine.Resetting += () => all.Clear();
        }

        internal Camera()
        {
            all.Add(this);
        }

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c.destroyed);
                foreach (Camera c in all)
                {
                    if (c.enabled && c.go != null && c.go.activeInHierarchy && c.go.tagName == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        // The viewport rect in pixels of the screen, or of the target texture while one is set.
        internal Rect PixelRect()
        {
            float w = targetTexture != null ? targetTexture.width : Screen.width;
            float h = targetTexture != null ? targetTexture.height : Screen.height;
            Rect r = rect;
            float x0 = Mathf.Clamp01(r.x), x1 = Mathf.Clamp01(r.x + r.width), y0 = Mathf.Clamp01(r.y), y1 = Mathf.Clamp01(r.yMax);
            return new Rect(x0 * w, y0 * h, Math.Max(0f, x1 - x0) * w, Math.Max(0f, y1 - y0) * h);
        }

        public int pixelWidth
        {
            get { return (int)Math.Round(PixelRect().width); }
        }

        public int pixelHeight
        {
            get { return (int)Math.Round(PixelRect().height); }
        }

        // Half the view's width and height in world units.
        Vector2 HalfExtent(Rect pr)
        {
            float aspect = pr.height > 0f ? pr.width / pr.height : 1f;
            return new Vector2(orthographicSize * aspect, orthographicSize);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect pr = PixelRect();
            return new Vector3(pr.width > 0f ? (position.x - pr.x) / pr.width : 0f, pr.height > 0f ? (position.y - pr.y) / pr.height : 0f, position.z);
        }

        // z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtent(PixelRect());
            Vector3 v = ScreenToViewportPoint(position);
            Transform t = transform;
            return t.position + t.rotation * new Vector3((v.x - 0.5f) * 2f * half.x, (v.y - 0.5f) * 2f * half.y, position.z);
        }

        // Screen pixels; z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Rect pr = PixelRect();
            Vector2 half = HalfExtent(pr);
            Transform t = transform;
            Vector3 l = Quaternion.Inverse(t.rotation) * (position - t.position);
            float vx = half.x > 0f ? l.x / (2f * half.x) + 0.5f : 0.5f, vy = half.y > 0f ? l.y / (2f * half.y) + 0.5f : 0.5f;
            return new Vector3(pr.x + vx * pr.width, pr.y + vy * pr.height, l.z);
        }

        // Orthographic: from the near plane at that screen point, along the camera's forward axis.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane)), transform.rotation * Vector3.forward);
        }

        public void Render()
        {
        }
    }
}
