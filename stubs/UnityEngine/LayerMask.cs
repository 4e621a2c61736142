// Stand-in for the Unity engine: LayerMask. The built-in layers keep Unity's numbers; the project's own
// layer names (set in the editor's tag manager, which is not here) get the user layers 8..31 in the order
// they are first asked for.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };
        static int s_NextUserLayer = 8;

        public static int NameToLayer(string layerName)
        {
            lock (s_Layers)
            {
                int layer;
                if (s_Layers.TryGetValue(layerName, out layer)) return layer;
                if (string.IsNullOrEmpty(layerName) || s_NextUserLayer > 31) return -1;
                layer = s_NextUserLayer++;
                s_Layers[layerName] = layer;
                return layer;
            }
        }
    }
}
