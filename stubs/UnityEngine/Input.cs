// Stand-in for UnityEngine.Input and its types (Unity engine): reads the state the player injects into Engine.
namespace UnityEngine
{
    public partial class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;

        public static DeviceOrientation deviceOrientation
        {
            get { return Engine.Orientation; }
        }

        public static Touch[] touches
        {
            get { return Engine.Touches.ToArray(); }
        }

        public static int touchCount
        {
            get { return Engine.Touches.Count; }
        }

        public static Vector3 mousePosition
        {
            get { return Engine.MousePosition; }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.KeysDown.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            // Only button 0 can ever read as held in this stub, while Unity also reports the right
            // and middle buttons (1 and 2).
            return button == 0 && Engine.MouseButton0;
        }

        public static float GetAxis(string axisName)
        {
            // An axis name missing from Engine.Axes reads as 0 here, while Unity throws an
            // ArgumentException for an axis not set up.
            return Engine.Axes.TryGetValue(axisName, out float v) ? v : 0f;
        }
    }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum KeyCode
    {
        Escape = 27,
        R = 114
    }

    public enum DeviceOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        FaceUp = 5,
        FaceDown = 6
    }
}
