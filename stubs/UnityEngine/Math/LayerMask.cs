// Stand-in for UnityEngine.LayerMask (Unity can't be had here): Unity's built-in layers; the project's own layer names
// (its settings are not in the repository) take the free user layers 8..31 in the order they are first asked for.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly List<string> s_Names = new List<string>
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null
        };

        public static int NameToLayer(string layerName)
        {
            int layer = s_Names.IndexOf(layerName);
            if (layer >= 0 || string.IsNullOrEmpty(layerName)) return layer;
            if (s_Names.Count == 32) return -1;
            s_Names.Add(layerName);
            return s_Names.Count - 1;
        }
    }
}
