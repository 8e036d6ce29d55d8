// Stand-in for UnityEngine's Resources, TextAsset and ScriptableObject (Unity engine): Resources.Load reads text assets
// from the Resources folder beside the program as <path>.txt, the only kind the game ships and loads.
using System;
using System.IO;

namespace UnityEngine
{
    public partial class TextAsset : Object
    {
        readonly string content;

        internal TextAsset(string text)
        {
            content = text;
        }

        public string text
        {
            get { return content; }
        }
    }

    public partial class ScriptableObject : Object
    {
    }

    public partial class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (path == null || !typeof(T).IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
        }
    }
}
