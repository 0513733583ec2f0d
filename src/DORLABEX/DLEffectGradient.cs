/*
 * Colors a UI mesh with a vertical gradient. It finds the lowest and highest vertex y in the
 * mesh's vertex stream, then colors each vertex by its height between the two, running from
 * BottomColor at the lowest point to TopColor at the highest. It does nothing while inactive or
 * when the mesh has no vertices.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX {
[AddComponentMenu("DORLABEX/Component/EffectGradient")]
public class DLEffectGradient : BaseMeshEffect {

    public Color32 TopColor = Color.white;
    public Color32 BottomColor = Color.black;

    /*===== BaseMeshEffect override =====*/

    public override void ModifyMesh(VertexHelper helper) {
        if (!IsActive() || helper.currentVertCount == 0) {
            return;
        }

        var vertices = new List<UIVertex>();
        helper.GetUIVertexStream(vertices);

        // find y max,min
        float bottomY = vertices[0].position.y;
        float topY = vertices[0].position.y;

        foreach (var i in Enumerable.Range(0, vertices.Count)) {
            float y = vertices[i].position.y;
            // Both bounds start from the first vertex, so a value above topY can never also be
            // below bottomY, and the else-if is enough.
            if (y > topY) {
                topY = y;
            } else if (y < bottomY) {
                bottomY = y;
            }
        }

        float uiHeight = topY - bottomY;

        var vertex = new UIVertex();
        foreach (var i in Enumerable.Range(0, helper.currentVertCount)) {
            helper.PopulateUIVertex(ref vertex, i);
            // For example, with the bottom at 0 and the top at 40, a vertex at y 10 gets t = 0.25,
            // a quarter of the way toward TopColor.
            vertex.color = Color32.Lerp(BottomColor, TopColor, (vertex.position.y - bottomY) / uiHeight);
            helper.SetUIVertex(vertex, i);
        }
    }
}
}
