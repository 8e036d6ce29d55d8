// Stand-in for UnityEngine's Light and LightType (Unity engine): plain, a light keeps its type and enabled state and lights
// nothing.
namespace UnityEngine
{
    public enum LightType
    {
        Spot = 0,
        Point = 2
    }

    public partial class Light : Behaviour
    {
        public LightType type = LightType.Point;
    }
}
