// Stand-in for UnityEngine's QualitySettings, SleepTimeout and LayerMask (Unity engine): the shadow distance kept as set,
// the never-sleep constant, and the layer names the game looks up.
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
        // The layers the game looks up by name: Unity's builtin UI layer and the project's first user layer.
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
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
