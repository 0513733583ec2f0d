// Stand-in for UnityEngine.MaterialPropertyBlock (Unity can't be had here): per-renderer overrides kept by id.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();

        public void SetFloat(string name, float value) { m_Floats[Shader.PropertyToID(name)] = value; }
        public void Clear() { m_Floats.Clear(); }
    }
}
