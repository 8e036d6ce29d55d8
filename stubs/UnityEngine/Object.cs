// Stand-in for UnityEngine.Object (Unity engine): names, destroyed-equals-null, Instantiate, Destroy, DontDestroyOnLoad.
namespace UnityEngine
{
    public partial class Object
    {
        internal string objectName;
        internal bool destroyed;

        public string name
        {
            get
            {
                if (this is Component c)
                {
                    return c.go == null ? null : c.go.objectName;
                }
                return objectName;
            }
            set
            {
                if (this is Component c)
                {
                    if (c.go != null)
                    {
                        c.go.objectName = value;
                    }
                }
                else
                {
                    objectName = value;
                }
            }
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }

        static bool IsNull(Object o)
        {
            return (object)o == null || o.destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn)
            {
                return xn && yn;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Engine.Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Engine.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Engine.Clone(original, null, true, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            Engine.QueueDestroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            Engine.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.go;
            if (go != null)
            {
                // A child object is marked as well in this stub, while Unity's DontDestroyOnLoad
                // works only on root GameObjects and logs a warning otherwise.
                go.persistent = true;
            }
        }
    }
}
