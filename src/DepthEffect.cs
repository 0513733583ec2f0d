using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// Extrudes the graphic: copies in effectColor stacked one unit apart out to effectDirectionAndDepth.
public class DepthEffect : BaseMeshEffect
{
    public Color effectColor = new Color(0f, 0f, 0f, 1f);
    public Vector2 effectDirectionAndDepth = new Vector2(-1f, 1f);

    private List<UIVertex> _verts = new List<UIVertex>();
    private List<UIVertex> _result = new List<UIVertex>();

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;

        _verts.Clear();
        vh.GetUIVertexStream(_verts);

        int steps = Mathf.Max(1, Mathf.CeilToInt(effectDirectionAndDepth.magnitude));
        _result.Clear();
        // The deepest copy first, so nearer copies and then the graphic itself are drawn over it.
        for (int s = steps; s >= 1; s--)
        {
            Vector2 shift = effectDirectionAndDepth * ((float)s / steps);
            foreach (UIVertex src in _verts)
            {
                UIVertex v = src;
                v.position.x += shift.x;
                v.position.y += shift.y;
                Color32 color = effectColor;
                color.a = (byte)(color.a * src.color.a / 255);
                v.color = color;
                _result.Add(v);
            }
        }
        _result.AddRange(_verts);

        vh.Clear();
        vh.AddUIVertexTriangleStream(_result);
    }
}
