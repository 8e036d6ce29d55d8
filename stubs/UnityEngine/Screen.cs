// Stand-in for UnityEngine.Screen (Unity engine): size from the PLAYER_SCREEN setting; SetResolution applies from the next frame.
using System;

namespace UnityEngine
{
    public partial class Screen
    {
        // All set by ResetFromSettings, which Engine.Reset runs before anything else.
        static int w, h;
        static int pendingW, pendingH;

        public static int width
        {
            get { return w; }
        }

        public static int height
        {
            get { return h; }
        }

        public static Rect safeArea
        {
            get { return new Rect(0f, 0f, w, h); }
        }

        public static int sleepTimeout { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            pendingW = width;
            pendingH = height;
        }

        internal static void ApplyPending()
        {
            if (pendingW > 0 && pendingH > 0)
            {
                w = pendingW;
                h = pendingH;
            }
            pendingW = pendingH = -1;
        }

        // The defaults: 1080x1920 unless PLAYER_SCREEN ("WxH") says otherwise, nothing pending, the system sleep setting (-2).
        internal static void ResetFromSettings()
        {
            w = 1080;
            h = 1920;
            pendingW = pendingH = -1;
            sleepTimeout = -2;
            string s = Environment.GetEnvironmentVariable("PLAYER_SCREEN");
            if (!string.IsNullOrEmpty(s))
            {
                string[] p = s.ToLowerInvariant().Split('x');
                if (p.Length == 2 && int.TryParse(p[0].Trim(), out int pw) && int.TryParse(p[1].Trim(), out int ph) && pw > 0 && ph > 0)
                {
                    w = pw;
                    h = ph;
                }
            }
        }
    }
}
