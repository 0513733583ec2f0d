/*
 * Bends a Text mesh along an AnimationCurve by raising each vertex by the curve value at its
 * horizontal position, normalised across the mesh's x-span, times strength. Setting curve or
 * strength through the properties marks the graphic's vertices dirty so the mesh is rebuilt.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

[AddComponentMenu("UI/ToJ Effects/Curve Effect", 6), RequireComponent(typeof(Text))]
public class CurveEffect : BaseMeshEffect
{
    [SerializeField]
    private AnimationCurve m_Curve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 2f), new Keyframe(1f, 0f, -2f, 0f));
    [SerializeField]
    private float m_Strength = 1f;

    protected CurveEffect()
    {
    }

    /// <summary>
    /// The animation curve of the effect.
    /// </summary>

    public AnimationCurve curve
    {
        get { return m_Curve; }
        set
        {
            // This is a reference comparison, so assigning the same curve object skips the
            // rebuild, and edits made inside that object trigger none.
            if ((object)m_Curve == (object)value) return;
            m_Curve = value;
            if (graphic != null) graphic.SetVerticesDirty();
        }
    }

    /// <summary>
    /// Effect strength from 0 to 1.
    /// </summary>

    public float strength
    {
        get { return m_Strength; }
        set
        {
            if (m_Strength == value)
                return;
            m_Strength = value;

            if (graphic != null)
                graphic.SetVerticesDirty();
        }
    }


    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;

        List<UIVertex> verts = new List<UIVertex>();
        vh.GetUIVertexStream(verts);

        // An empty mesh returns before vh.Clear and leaves the helper as it was.
        if(verts.Count == 0)
        {
            return;
        }

        Vector2 min = verts[0].position, max = verts[verts.Count - 1].position;

        int count;

        // Only min.x and max.x, the leftmost and rightmost x, are read afterwards.
        for (count = 0; count < verts.Count; count++)
        {
            if (verts[count].position.x < min.x)
                min.x = verts[count].position.x;

            if (verts[count].position.y > min.y)
                min.y = verts[count].position.y;

            if (verts[count].position.x > max.x)
                max.x = verts[count].position.x;

            if (verts[count].position.y < max.y)
                max.y = verts[count].position.y;
        }

        float delta = max.x - min.x;

        for (count = 0; count < verts.Count; count++)
        {
            UIVertex vertex = verts[count];
            // With x spanning 0..100, a vertex at x=50 evaluates the curve at 0.5 and its y moves
            // by that value times strength.
            vertex.position.y += curve.Evaluate((vertex.position.x - min.x) / delta) * strength;
            verts[count] = vertex;
        }

        vh.Clear();
        vh.AddUIVertexTriangleStream(verts);
    }
}
