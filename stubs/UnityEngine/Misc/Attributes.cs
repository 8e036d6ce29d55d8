// Stand-in for UnityEngine's script attributes (Unity engine): SerializeField (read by the serialiser), Range,
// AddComponentMenu and ExecuteInEditMode (editor-only hints, kept as plain markers).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public partial class SerializeField : Attribute
    {
        public SerializeField()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public partial class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public partial class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName, int order)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public partial class ExecuteInEditMode : Attribute
    {
        public ExecuteInEditMode()
        {
        }
    }
}
