// Stand-in for UnityEngine.Application (Unity engine): data path and version from settings, OpenURL printed, Quit.
using System;
using System.IO;

namespace UnityEngine
{
    public partial class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("PLAYER_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Directory.GetCurrentDirectory(), "PlayerData");
                }
                dir = Path.GetFullPath(dir);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string version
        {
            get
            {
                string v = Environment.GetEnvironmentVariable("PLAYER_APP_VERSION");
                return string.IsNullOrEmpty(v) ? "1.0.0" : v;
            }
        }

        public static void OpenURL(string url)
        {
            // Only prints the URL, where Unity opens it.
            Engine.Out.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            // Only sets a flag, where Unity quits the player.
            Engine.QuitRequested = true;
        }
    }
}
