// Stand-in for UnityEngine's Canvas and RenderMode (Unity engine): a screen-space root canvas sizes and places its RectTransform to fill the screen or its camera's view.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1
    }

    public partial class Canvas : Behaviour
    {
        // Bumped for every new canvas, so RectTransforms look again for the canvas that drives them.
        internal static int version;
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
        // Canvas units per screen pixel divisor, as a CanvasScaler sets it.
        internal float scaleFactor = 1f;
        internal float planeDistance = 100f;

        internal Canvas()
        {
            version++;
        }

        // True when no canvas sits above this one.
        public bool isRootCanvas
        {
            get
            {
                for (Transform t = transform?.parentRef; t is not null; t = t.parentRef)
                {
                    if (t.go != null && t.go.GetComponent<Canvas>() != null)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        // Overlay (or camera mode without a camera): one canvas unit is one screen pixel times scaleFactor, world equals
        // screen. Camera mode: the canvas fills the camera's view planeDistance in front of it, facing it.
        internal void Drive(RectTransform rt)
        {
            float sf = scaleFactor > 0f ? scaleFactor : 1f;
            Camera cam = renderMode == RenderMode.ScreenSpaceCamera && worldCamera != null ? worldCamera : null;
            if (cam is null)
            {
                rt.SetDriven(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f), Quaternion.identity, sf, new Vector2(Screen.width, Screen.height) / sf);
                return;
            }
            Rect pr = cam.PixelRect();
            Vector2 c = pr.center;
            Vector3 center = cam.ScreenToWorldPoint(new Vector3(c.x, c.y, planeDistance));
            float unit = pr.height > 0f ? 2f * cam.orthographicSize / pr.height : 1f;
            rt.SetDriven(center, cam.transform.rotation, unit * sf, pr.size / sf);
        }
    }
}
