// Stand-in for UnityEngine's Resources, TextAsset and ScriptableObject (Unity engine): Resources.Load reads text assets
// from the Resources folder beside the program (<path>.txt, .json or .bytes); the game loads no other asset type.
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
        static readonly string[] textExtensions = { ".txt", ".json", ".bytes" };

        public static T Load<T>(string path) where T : Object
        {
            if (path == null || !typeof(T).IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            foreach (string ext in textExtensions)
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file))
                {
                    return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
            }
            return null;
        }
    }
}
