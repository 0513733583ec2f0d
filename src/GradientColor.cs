using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// Colours the graphic from firstColor at its top to secondColor at its bottom.
public class GradientColor : BaseMeshEffect
{
    public enum ColorMode
    {
        Override,   // the gradient replaces the vertex colour
        Additive,   // the gradient is added to it
        Multiply,   // the vertex colour is tinted by it
    }

    public ColorMode colorMode = ColorMode.Override;
    public Color firstColor = Color.white;
    public Color secondColor = Color.black;

    private List<UIVertex> _verts = new List<UIVertex>();

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;

        _verts.Clear();
        vh.GetUIVertexStream(_verts);
        if (_verts.Count == 0)
            return;

        float top = _verts[0].position.y;
        float bottom = top;
        foreach (UIVertex v in _verts)
        {
            top = Mathf.Max(top, v.position.y);
            bottom = Mathf.Min(bottom, v.position.y);
        }
        float height = top - bottom;

        for (int i = 0; i < _verts.Count; i++)
        {
            UIVertex v = _verts[i];
            Color gradient = Color.Lerp(firstColor, secondColor, height > 0f ? (top - v.position.y) / height : 0f);
            Color color = v.color;
            switch (colorMode)
            {
                case ColorMode.Additive: color += gradient; break;
                case ColorMode.Multiply: color *= gradient; break;
                default: color = gradient; break;
            }
            v.color = color;
            _verts[i] = v;
        }

        vh.Clear();
        vh.AddUIVertexTriangleStream(_verts);
    }
}
