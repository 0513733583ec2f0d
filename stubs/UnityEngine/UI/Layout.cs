// Stand-in for UnityEngine.UI's layout components and UnityEngine.RectOffset (Unity can't be had here): they keep
// their settings; no layout pass moves the children.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class RectOffset
    {
        public int top { get; set; }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();

        /// <summary>
        /// Setting padding here marks nothing dirty, unlike Unity's LayoutGroup, which sets its
        /// layout dirty.
        /// </summary>
        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount }

        [SerializeField] protected Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] protected Vector2 m_Spacing = Vector2.zero;
        [SerializeField] protected Constraint m_Constraint = Constraint.Flexible;
        [SerializeField] protected int m_ConstraintCount = 2;

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Mathf.Max(1, value); } }
    }

    public class CanvasScaler : UIBehaviour
    {
        /// <summary>
        /// Only ConstantPixelSize exists here; Unity's enum also has ScaleWithScreenSize and
        /// ConstantPhysicalSize.
        /// </summary>
        public enum ScaleMode { ConstantPixelSize }

        [SerializeField] protected ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;

        public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }
    }
}
