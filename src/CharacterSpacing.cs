using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// Widens (negative: narrows) the gap between the letters of a Text by offset, each line kept to its alignment.
[RequireComponent(typeof(Text))]
public class CharacterSpacing : BaseMeshEffect
{
    // A letter is one quad: two triangles of the vertex stream.
    private const int VERTS_PER_CHAR = 6;

    public float offset = 0f;

    private List<UIVertex> _verts = new List<UIVertex>();

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive() || offset == 0f)
            return;

        Text text = GetComponent<Text>();
        _verts.Clear();
        vh.GetUIVertexStream(_verts);

        // Alignment share of a line's growth: none for left, half for centre, all for right.
        float pivot;
        switch (text.alignment)
        {
            case TextAnchor.UpperCenter: case TextAnchor.MiddleCenter: case TextAnchor.LowerCenter: pivot = 0.5f; break;
            case TextAnchor.UpperRight: case TextAnchor.MiddleRight: case TextAnchor.LowerRight: pivot = 1f; break;
            default: pivot = 0f; break;
        }

        int quad = 0;
        foreach (string line in text.text.Split('\n'))
        {
            float lineShift = -(line.Length - 1) * offset * pivot;
            for (int c = 0; c < line.Length; c++, quad++)
            {
                int start = quad * VERTS_PER_CHAR;
                if (start + VERTS_PER_CHAR > _verts.Count)
                    break;
                float shift = lineShift + c * offset;
                for (int i = start; i < start + VERTS_PER_CHAR; i++)
                {
                    UIVertex v = _verts[i];
                    v.position.x += shift;
                    _verts[i] = v;
                }
            }
            // Unity 5 gives the line break a quad of its own.
            quad++;
        }

        vh.Clear();
        vh.AddUIVertexTriangleStream(_verts);
    }
}
