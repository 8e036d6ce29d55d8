// Stand-in for UnityEngine's QualitySettings, SleepTimeout and LayerMask (Unity engine): the shadow distance kept as set,
// the never-sleep constant, and the project's layer names.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class QualitySettings
    {
        public static float shadowDistance { get; set; } = 40f;
    }

    public partial class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public partial struct LayerMask
    {
        // Unity's builtin layers, then the project's own user layer (user layers start at 8).
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 },
            { "TransparentFX", 1 },
            { "Ignore Raycast", 2 },
            { "Water", 4 },
            { "UI", 5 },
            { "World3D_Always", 8 },
        };

        public static int NameToLayer(string layerName)
        {
            int layer;
            return layerName != null && layers.TryGetValue(layerName, out layer) ? layer : -1;
        }
    }
}
