// Stand-in for UnityEngine.Component (Unity engine): a part of a GameObject, with the GetComponent family.
namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go?.tr; }
        }

        public string tag
        {
            get { return go?.tagName; }
            set
            {
                if (go != null)
                {
                    // Any string is stored, while Unity throws when the tag is not defined in its
                    // tag list.
                    go.tagName = value;
                }
            }
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in go.components)
            {
                if (!c.destroyed && c.GetType().Name == type)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return go.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInParent<T>()
        {
            System.Collections.Generic.List<T> list = new System.Collections.Generic.List<T>();
            for (Transform t = go.tr; t != null; t = t.parent)
            {
                if (t.go.activeInHierarchy)
                {
                    t.go.Collect(list, false, false);
                }
            }
            return list.ToArray();
        }
    }
}
