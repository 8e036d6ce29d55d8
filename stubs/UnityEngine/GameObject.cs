// Stand-in for UnityEngine.GameObject (Unity engine): components, activity, Find; its lifecycle is run by Engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool active = true;
        internal bool persistent;
        internal string tagName = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, Type.EmptyTypes)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            bool rect = Array.Exists(components, t => typeof(RectTransform).IsAssignableFrom(t));
            Setup(name, rect);
            foreach (Type t in components)
            {
                AddComponentInternal(t);
            }
            Engine.Refresh(this);
        }

        internal GameObject(string name, bool rect)
        {
            Setup(name, rect);
        }

        void Setup(string name, bool rect)
        {
            objectName = name;
            tr = (Transform)Serial.Create(rect ? typeof(RectTransform) : typeof(Transform));
            tr.go = this;
            this.components.Add(tr);
            Engine.Register(this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return tr; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !active)
                {
                    return false;
                }
                Transform p = tr.parent;
                return p == null || p.go.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            active = value;
            Engine.Refresh(this);
        }

        internal void OnParentChanged()
        {
            Engine.Refresh(this);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject g in Engine.objects)
            {
                // A name containing '/' is matched whole against object names here, while Unity's
                // GameObject.Find also reads such a name as a path through the hierarchy.
                if (g.objectName == name && g.activeInHierarchy)
                {
                    return g;
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            Component c = AddComponentInternal(typeof(T));
            if (c is MonoBehaviour mb)
            {
                Engine.RefreshOne(mb);
            }
            return (T)c;
        }

        internal Component AddComponentInternal(Type t)
        {
            // The transform comes with the object (a RectTransform when one was asked for at creation).
            if (typeof(Transform).IsAssignableFrom(t))
            {
                return tr;
            }
            Component c = (Component)Serial.Create(t);
            c.go = this;
            Serial.Init(c, 0);
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Engine.behaviours.Add(mb);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive, true);
            return list.Count > 0 ? list[0] : default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive, true);
            return list.ToArray();
        }

        // The object searched is always searched; includeInactive decides which children are.
        internal void Collect<T>(List<T> list, bool includeInactive, bool children, bool top = true)
        {
            if (destroyed || (!top && !includeInactive && !activeSelf))
            {
                return;
            }
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t)
                {
                    list.Add(t);
                }
            }
            if (children)
            {
                foreach (Transform k in tr.children)
                {
                    k.go.Collect(list, includeInactive, true, false);
                }
            }
        }
    }
}
