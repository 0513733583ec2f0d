// Stand-in for UnityEngine.Material (Unity can't be had here): nothing is drawn; the properties code sets are kept by
// id so that they can be read back.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Setters store each value in one dictionary under Shader.PropertyToID's id, so a name and its
    /// id reach the same entry. Getters return the fallback when the id is unset or holds another
    /// type.
    /// </summary>
    public class Material : Object
    {
        Dictionary<int, object> m_Properties = new Dictionary<int, object>();
        int m_RenderQueue = -1;

        internal Material() { }
        public Material(Shader shader) { this.shader = shader; name = string.Empty; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_RenderQueue = source.m_RenderQueue;
            m_Properties = new Dictionary<int, object>(source.m_Properties);
        }

        public Shader shader { get; set; }

        // -1 takes the shader's queue, which for a placeholder is the geometry queue.
        public int renderQueue { get { return m_RenderQueue < 0 ? 2000 : m_RenderQueue; } set { m_RenderQueue = value; } }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { m_Properties[nameID] = value; }

        public void SetInt(string name, int value) { SetFloat(name, value); }

        public void SetColor(string name, Color value) { m_Properties[Shader.PropertyToID(name)] = value; }
        public Color GetColor(string name) { return Get(Shader.PropertyToID(name), new Color(0f, 0f, 0f, 0f)); }

        public void SetVector(string name, Vector4 value) { m_Properties[Shader.PropertyToID(name)] = value; }

        public void SetTexture(string name, Texture value) { m_Properties[Shader.PropertyToID(name)] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(Shader.PropertyToID(name), null); }

        T Get<T>(int nameID, T fallback)
        {
            object value;
            return m_Properties.TryGetValue(nameID, out value) && value is T ? (T)value : fallback;
        }
    }
}
