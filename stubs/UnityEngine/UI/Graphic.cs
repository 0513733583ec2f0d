// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic (Unity can't be had here): nothing is drawn; the
// graphic keeps its colour and material so that a run can read them.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultMaterial;

        [SerializeField] private Material m_Material;
        [SerializeField] private Color m_Color = Color.white;

        private static Material defaultGraphicMaterial
        {
            get { return s_DefaultMaterial ?? (s_DefaultMaterial = new Material(Shader.Find("UI/Default"))); }
        }

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }

        // As in Unity, a graphic without a material of its own (or whose material was destroyed) uses the default.
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultGraphicMaterial; }
            set { m_Material = value; }
        }

        public virtual Material materialForRendering { get { return material; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        // No mesh is built, so there is nothing to rebuild.
        public virtual void SetVerticesDirty() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
