// Stand-in for UnityEngine's Material and Shader (Unity engine): plain, a material keeps its shader, colours by property
// name and keywords, and renders nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Material : Object
    {
        public Shader shader;
        internal Dictionary<string, Color> colors = new Dictionary<string, Color>();
        internal HashSet<string> keywords = new HashSet<string>();

        Material()
        {
            colors["_Color"] = new Color(1f, 1f, 1f, 1f);
        }

        public Material(Shader shader) : this()
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            colors = new Dictionary<string, Color>(source.colors);
            keywords = new HashSet<string>(source.keywords);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        // A property never set reads as clear black, as Unity gives for a property the shader lacks.
        public Color GetColor(string name)
        {
            Color c;
            return colors.TryGetValue(name, out c) ? c : new Color(0f, 0f, 0f, 0f);
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public void EnableKeyword(string keyword)
        {
            keywords.Add(keyword);
        }

        public void DisableKeyword(string keyword)
        {
            keywords.Remove(keyword);
        }
    }

    public partial class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        Shader()
        {
        }

        // Every shader name is known; the same name gives the same shader.
        public static Shader Find(string name)
        {
            Shader s;
            if (!found.TryGetValue(name, out s) || s == null)
            {
                s = new Shader();
                s.name = name;
                found[name] = s;
            }
            return s;
        }
    }
}
