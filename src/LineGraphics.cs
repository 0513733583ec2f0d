/*
 * Draws a jump arc on the attached LineRenderer by sampling a shared animation curve from start to
 * end. x and y move linearly between the two points. The curve value also scales the depth lift by
 * iHeight and the sideways shift by flyTopOffset.
 */
using UnityEngine;

using PCE2.Define;

[RequireComponent (typeof(LineRenderer))]
public class LineGraphics : MonoBehaviour {
  private LineRenderer m_Line;

  void Awake () {
    m_Line = GetComponent<LineRenderer>();
  }

  public void SetJumpLine(Vector3 iStart, Vector3 iEnd, float iHeight, Vector3 flyTopOffset = default(Vector3)) {
    if (m_Line == null) {
      return;
    }
    Color tCol1 = Color.white;
    Color tCol2 = Color.white;
    float tWidth1 = 0.5f;
    float tWidth2 = 0.5f;

    // 128 segments need 129 points so that both ends are included; for example, i = 64 gives l_t =
    // 0.5, the curve's midpoint.
    int kSPLIT = 128;
    m_Line.SetWidth(tWidth1, tWidth2);
    m_Line.SetColors(tCol1, tCol2);
    m_Line.SetVertexCount(kSPLIT + 1);

    AnimationCurve heightCurve = SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam()._GimmickJumpPacmanCurve;

    float l_t = 0;
    float cur = 0;
    Vector3 pos = Vector3.zero;
    float xRange = iEnd.x - iStart.x;
    float yRange = iEnd.y - iStart.y;

    for (int i = 0; i < kSPLIT + 1; i++) {
      l_t = (float)i / kSPLIT;
      cur = heightCurve.Evaluate(l_t);
      pos.x = iStart.x + xRange * l_t + flyTopOffset.x * cur;
      pos.y = iStart.y + yRange * l_t + flyTopOffset.y * cur;
      // z is negated, so a positive curve value times iHeight moves the point toward negative z.
      pos.z = -(iStart.z + iHeight * cur);
      m_Line.SetPosition(i, pos);
    }
  }
}
