/*
 * Outlines text by stamping eight effect-coloured, offset copies of the glyph mesh (four diagonal,
 * four on the axes) beneath the original, all built in one reusable vertex list. When the Text's
 * material uses the "Text Effects/Fancy Text" shader, the copies get a zeroed uv1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[AddComponentMenu("UI/ToJ Effects/Better Outline", 0)]
[RequireComponent(typeof(Text))]
public class BetterOutline : Shadow
{
    protected Text _text;
    protected Shader _shader;

    /// <summary>
    /// Reused on every rebuild; Clear keeps its capacity, which is reserved at 10000 up front.
    /// </summary>
    private List<UIVertex> _verts = new List<UIVertex>(10000);

    protected BetterOutline()
    {
    }

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;

        _verts.Clear();

        vh.GetUIVertexStream(_verts);

        int vertCount = _verts.Count;

        int start = 0;
        int end = 0;

        // Each ApplyShadowZeroAlloc call shifts and recolours start..end in place and appends an
        // unchanged copy, so N glyph vertices end as 9N with the originals last.
        for (int x = -1; x <= 1; x++)
        {
            for (int y = -1; y <= 1; y++)
            {
                if (x == 0 || y == 0)
                    continue;

                start = end;
                end = _verts.Count;
                // 0.707 is about 1/sqrt(2): an effectDistance of (2,2) moves a corner copy by
                // (1.41,1.41), length 2.
                ApplyShadowZeroAlloc(_verts, effectColor , start, _verts.Count,
                    x * effectDistance.x * 0.707f, y * effectDistance.y * 0.707f);
            }
        }

        start = end;
        end = _verts.Count;
        ApplyShadowZeroAlloc(_verts, effectColor, start, _verts.Count, -effectDistance.x, 0);

        start = end;
        end = _verts.Count;
        ApplyShadowZeroAlloc(_verts, effectColor, start, _verts.Count, effectDistance.x, 0);

        start = end;
        end = _verts.Count;
        ApplyShadowZeroAlloc(_verts, effectColor, start, _verts.Count, 0, -effectDistance.y);

        start = end;
        end = _verts.Count;
        ApplyShadowZeroAlloc(_verts, effectColor, start, _verts.Count, 0, effectDistance.y);

        if (_text == null)
            _text = GetComponent<Text>();
        if (_shader == null)
            _shader = Shader.Find("Text Effects/Fancy Text");

        // The uv1.x controls whether the shader solid fills or shows outline
        if (_text.material.shader == _shader)
        {
            // Covers only the 8N shadow vertices that sit ahead of the trailing originals.
            for (int i = 0; i < _verts.Count - vertCount; ++i)
            {
                var v = _verts[i];
                v.uv1 = new Vector2(0, 0);
                _verts[i] = v;
            }
        }

        vh.Clear();
        vh.AddUIVertexTriangleStream(_verts);
    }
}
