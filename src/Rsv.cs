/*
 * Holds r, s and v and converts them to a Cartesian Vector3: r and s are angles counted in laps,
 * where 1.0 is a full turn, and v is the length. GetVector wraps each angle to half a lap on
 * either side of zero before converting it to radians.
 */
using UnityEngine;

/// <summary>
/// Rsv座標を扱う便利クラス
/// </summary>
public class Rsv
{
    public Rsv()
    {
        r = s = v = 0.0f;
    }
    public Rsv(Rsv rsv)
    {
        r = rsv.r;
        s = rsv.s;
        v = rsv.v;
    }
    public Rsv(float fR, float fS, float fV)
    {
        r = fR;
        s = fS;
        v = fV;
    }

    public void Set(float vr, float vs, float vv)
    {
        r = vr;
        s = vs;
        v = vv;
    }

    public void Set(Rsv rsv)
    {
        r = rsv.r;
        s = rsv.s;
        v = rsv.v;
    }

    /// <summary>
    /// Wraps to the range -0.5 to 0.5; e.g. 1.25 → 1.75 − 1 = 0.75 → 0.25, and −0.75 → −0.25 → 0.75
    /// → 0.25.
    /// </summary>
    private float Half(float fValue)
    {
        fValue = fValue + 0.5f;
        fValue = fValue - (int)fValue;
        if (fValue < 0.0f) fValue = 1.0f + fValue;

        return fValue - 0.5f;
    }

    private float Lap2Rad(float fLap)
    {
        return (Half(fLap)) * (Mathf.PI * 2.0f);
    }

    public Vector3 GetVector(ref Vector3 inOutVec)
    {
        float rr, rs;
        rs = Lap2Rad(s);
        rr = Lap2Rad(r);

        float cs = Mathf.Cos(rs);

        // s is the elevation above the XZ plane and r the heading around Y, with 0 pointing along
        // +Z; e.g. r 0.25, s 0, v 2 gives (2, 0, 0), written into inOutVec and returned.
        inOutVec.y = v * Mathf.Sin(rs);
        inOutVec.x = v * Mathf.Sin(rr) * cs;
        inOutVec.z = v * Mathf.Cos(rr) * cs;

        return inOutVec;
    }

    public float r;
    public float s;
    public float v;
}
