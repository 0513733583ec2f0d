using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// Lays overlayTexture over the whole graphic: uv1 is each vertex's place in the graphic's bounds, and the
// graphic's material (Fancy-Text) gets the texture as _OverlayTex and colorMode as _OverlayMode.
public class OverlayTexture : BaseMeshEffect
{
    public enum ColorMode
    {
        Override,
        Additive,
        Multiply,
    }

    public ColorMode colorMode = ColorMode.Override;
    public Texture overlayTexture;

    private List<UIVertex> _verts = new List<UIVertex>();
    private Material _material;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;

        _verts.Clear();
        vh.GetUIVertexStream(_verts);
        if (_verts.Count == 0)
            return;

        Vector2 min = new Vector2(_verts[0].position.x, _verts[0].position.y);
        Vector2 max = min;
        foreach (UIVertex v in _verts)
        {
            min = new Vector2(Mathf.Min(min.x, v.position.x), Mathf.Min(min.y, v.position.y));
            max = new Vector2(Mathf.Max(max.x, v.position.x), Mathf.Max(max.y, v.position.y));
        }
        Vector2 size = max - min;

        for (int i = 0; i < _verts.Count; i++)
        {
            UIVertex v = _verts[i];
            v.uv1 = new Vector2(size.x > 0f ? (v.position.x - min.x) / size.x : 0f,
                                size.y > 0f ? (v.position.y - min.y) / size.y : 0f);
            _verts[i] = v;
        }

        vh.Clear();
        vh.AddUIVertexTriangleStream(_verts);

        // The graphic gets a material of its own, so the shared one is left as it is.
        if (_material == null)
        {
            _material = new Material(graphic.material);
            graphic.material = _material;
        }
        _material.SetTexture("_OverlayTex", overlayTexture);
        _material.SetFloat("_OverlayMode", (float)colorMode);
    }
}
