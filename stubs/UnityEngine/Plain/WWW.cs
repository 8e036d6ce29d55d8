// Stand-in for UnityEngine's WWW (Unity engine): the host versions.example is served from the folder that PLAYER_WWW_DIR
// names (the address's path is a file there); any other address, or a missing folder or file, fails as on a phone with no
// network. The answer is there from the next frame on.
using System;
using System.IO;

namespace UnityEngine
{
    public partial class WWW
    {
        readonly int doneFrame;
        readonly byte[] bytes;

        public WWW(string url)
        {
            doneFrame = Engine.FrameCount + 1;
            Uri uri;
            string dir = Environment.GetEnvironmentVariable("PLAYER_WWW_DIR");
            if (!string.IsNullOrEmpty(dir) && Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == "http" || uri.Scheme == "https")
                && uri.Host == "versions.example")
            {
                string file = Path.Combine(dir, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
                if (File.Exists(file))
                {
                    bytes = File.ReadAllBytes(file);
                }
            }
        }

        public bool isDone
        {
            get { return Engine.FrameCount >= doneFrame; }
        }

        public string error
        {
            get { return isDone && bytes == null ? "Cannot resolve destination host" : null; }
        }

        public string text
        {
            get { return isDone && bytes != null ? System.Text.Encoding.UTF8.GetString(bytes) : ""; }
        }

        public ulong bytesDownloaded
        {
            get { return isDone && bytes != null ? (ulong)bytes.Length : 0; }
        }
    }
}
