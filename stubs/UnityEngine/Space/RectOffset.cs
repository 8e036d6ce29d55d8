// Stand-in for UnityEngine's RectOffset (Unity engine): padding on the four sides of a layout.
namespace UnityEngine
{
    [System.Serializable]
    public partial class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;
    }
}
