/*
 * Maps the four grid directions to axis components, angles and vectors, and picks the direction
 * that leads toward a target. The enum order RIGHT, UP, LEFT, DOWN is counter-clockwise, and
 * GetDirList relies on that when it steps through indices modulo MAX. GetDirectionOfTgt compares
 * the target by angle and SelectTurnDirection by offset distance; both build on
 * GetVectorDirection. The static _tmpDirList is overwritten by every GetDirectionOfTgt call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Direction
{

    // 方向定義
    public enum DIR
    {
        /// <summary>
        /// NOTHING lies outside the 0..MAX-1 range, which the modulo arithmetic in GetDirList works
        /// in.
        /// </summary>
        NOTHING = -1,
        RIGHT = 0,
        UP,
        LEFT,
        DOWN,
        /// <summary>
        /// MAX equals the number of real directions (4) and serves as the list capacity and the
        /// wrap value for modulo.
        /// </summary>
        MAX
    }

    /// <summary>
    /// The order runs right, down, left, up, which is clockwise when y points up.
    /// </summary>
    public static DIR[] DefDirList = {
                                DIR.RIGHT,
                                DIR.DOWN,
                                DIR.LEFT,
                                DIR.UP,
                            };

    /// <summary>
    /// Scratch list filled by GetDirectionOfTgt so that no new list is allocated on each call.
    /// </summary>
    private static List<DIR> _tmpDirList = new List<DIR>((int)DIR.MAX);

    #region x方向を取得
    /// <summary>
    /// x方向を取得
    /// </summary>
    /// <param name="dir">方向</param>
    /// <returns>x方向</returns>
    public static float GetDirX(DIR dir)
    {
        switch (dir)
        {
            case DIR.NOTHING:
                return 0;

            case DIR.RIGHT:
                return 1;

            case DIR.UP:
                return 0;

            case DIR.LEFT:
                return -1;

            case DIR.DOWN:
                return 0;

            default: //there should be no default case
                return 0;
        }
    }
    #endregion

    #region y方向を取得
    /// <summary>
    /// y方向を取得
    /// </summary>
    /// <param name="dir">方向</param>
    /// <returns>y方向</returns>
    public static float GetDirY(DIR dir)
    {
        // Y grows upward here, so UP gives +1 and DOWN gives -1; GetVectorDirection builds its
        // vectors from this and GetDirX.
        switch (dir)
        {
            case DIR.NOTHING:
                return 0;


            case DIR.RIGHT:
                return 0;

            case DIR.UP:
                return 1;

            case DIR.LEFT:
                return 0;

            case DIR.DOWN:
                return -1;

            default: //there should be no default case
                return 0;
        }
    }
    #endregion

    // 水平か
    public static bool IsHorizontal(DIR dir)
    {
        return (dir == DIR.RIGHT || dir == DIR.LEFT);
    }

    // 垂直か
    public static bool IsVertical(DIR dir)
    {
        return (dir == DIR.UP || dir == DIR.DOWN);
    }

    #region floatから回転方向を取得
    /// <summary>
    /// floatから回転方向を取得
    /// </summary>
    /// <param name="dir"></param>
    /// <returns></returns>
    public static float GetFloatDirection(DIR dir)
    {
        // Radians with DOWN at π/2 and UP at 3π/2. The angle grows toward DOWN, the opposite of
        // the y sign that GetDirY uses.
        switch (dir)
        {
            case DIR.RIGHT:
                return 0;

            case DIR.UP:
                return UnityEngine.Mathf.PI / 2 * 3;

            case DIR.LEFT:
                return UnityEngine.Mathf.PI;

            case DIR.DOWN:
                return UnityEngine.Mathf.PI / 2;

            default: //there should be no default case
                return 0;
        }
    }
    #endregion

    #region Vector3から方向を取得（直値で比較）
    /// <summary>
    /// Vector3から方向を取得（直値で比較）
    /// </summary>
    /// <param name="dir">方向</param>
    /// <returns>方向</returns>
    public static DIR GetDirection(Vector3 dir)
    {
        // Unity's == compares within a tiny tolerance. Any vector that is not up, down or right,
        // including zero and diagonal vectors, falls through to LEFT.
        if (dir == Vector3.up)
        {
            return DIR.UP;
        }
        else if (dir == Vector3.down)
        {
            return DIR.DOWN;
        }
        else if (dir == Vector3.right)
        {
            return DIR.RIGHT;
        }
        else
        {
            return DIR.LEFT;
        }
    }
    #endregion

    #region 列挙方向からベクトルを取得
    /// <summary>
    /// 列挙方向からベクトルを取得
    /// </summary>
    /// <param name="dir">列挙方向</param>
    /// <returns>ベクトル</returns>
    public static Vector3 GetVectorDirection(DIR dir)
    {
        // z is always 0. NOTHING gives the zero vector.
        return new Vector3(GetDirX(dir), GetDirY(dir));
    }
    #endregion

    #region 方向を反転して取得する
    /// <summary>
    /// 方向を反転して取得する
    /// </summary>
    /// <param name="dir">方向</param>
    /// <returns>反転後</returns>
    public static DIR ReverseDirection(DIR dir)
    {
        // NOTHING, and any value outside the four directions, gives NOTHING.
        switch (dir)
        {
            case DIR.RIGHT:
                return DIR.LEFT;

            case DIR.UP:
                return DIR.DOWN;

            case DIR.LEFT:
                return DIR.RIGHT;

            case DIR.DOWN:
                return DIR.UP;

            default: //there should be no default case
                return DIR.NOTHING;
        }
    }
    #endregion

    #region 向きが直交しているか
    /// <summary>
    /// 向きが直交しているか
    /// </summary>
    /// <param name="dir0">向き0</param>
    /// <param name="dir1">向き1</param>
    /// <returns>向きが直交しているか</returns>
    public static bool IsCrossDirection(DIR dir0, DIR dir1)
    {
        // && binds tighter than ||, so the result is true only for one horizontal and one vertical
        // direction; NOTHING paired with anything gives false.
        if (IsHorizontal(dir0) && IsVertical(dir1) ||
            IsHorizontal(dir1) && IsVertical(dir0))
        {
            return true;
        }
        return false;
    }
    #endregion

    // 反時計回りで探索開始
    public static void GetDirList(ref List<DIR> dirs, DIR currDir, bool clockwise = false)
    {
        if (dirs == null) { return; }
        dirs.Clear();

        // NOTHING is treated as RIGHT (0), which keeps the index arithmetic below non-negative.
        currDir = currDir == DIR.NOTHING ? 0 : currDir;

        if (!clockwise)
        {
            for (int i = 0; i < (int)DIR.MAX; i++)
            {
                // Counter-clockwise: starting from UP (1) this yields UP, LEFT, DOWN, RIGHT.
                dirs.Add((DIR)(((int)currDir + i) % (int)DIR.MAX));
            }
        }
        else
        {
            for (int i = 0; i < (int)DIR.MAX; i++)
            {
                // Adding MAX before subtracting keeps the value non-negative; starting from UP
                // this yields UP, RIGHT, DOWN, LEFT.
                dirs.Add((DIR)((int)(DIR.MAX + (int)currDir - i) % (int)DIR.MAX));
            }
        }
    }

    // 親(自身)座標基準での方向別衝突範囲取得
    public static void GetDirRectList(ref List<Rect> dirRects, float width, float distance)
    {
        // Appends to the list without clearing it, in RIGHT, UP, LEFT, DOWN order. Each rect is
        // width wide across the owner's axis and distance long. The RIGHT, LEFT and DOWN rects end
        // up with a negative width or height, which IsInRect accepts.
        dirRects.Add(new Rect(
            0, width * 0.5f * GetDirY(DIR.UP),
            distance * GetDirX(DIR.RIGHT), width * GetDirY(DIR.DOWN)));
        dirRects.Add(new Rect(
            width * 0.5f * GetDirX(DIR.LEFT), 0,
            width * GetDirX(DIR.RIGHT), distance * GetDirY(DIR.UP)));
        dirRects.Add(new Rect(
            0, width * 0.5f * GetDirY(DIR.UP),
            distance * GetDirX(DIR.LEFT), width * GetDirY(DIR.DOWN)));
        dirRects.Add(new Rect(
            width * 0.5f * GetDirX(DIR.LEFT), 0,
            width * GetDirX(DIR.RIGHT), distance * GetDirY(DIR.DOWN)));
    }

    // pos->tgtPos で近い順に並べたときの、最接近方向を取得する
    public static DIR GetDirectionOfTgt(Vector3 pos, Vector3 tgtPos, DIR defDir)
    {
        // Candidates start at defDir and go counter-clockwise. Only a strictly smaller angle
        // replaces the current pick, so ties keep the earlier candidate, and defDir is returned
        // when nothing beats it.
        DIR ret = defDir;

        // ターゲットへの位置から
        Vector3 vec = tgtPos - pos;

        // どこ方面を探索するか
        GetDirList(ref _tmpDirList, defDir);
        float minAngle = float.MaxValue;
        for (int i = 0; i < _tmpDirList.Count; i++)
        {
            DIR d = _tmpDirList[i];

            // dに該当するベクトル
            Vector3 c = GetVectorDirection(d);

            float angle = Vector3.Angle(c, vec);

            if (angle < minAngle)
            {
                minAngle = angle;
                ret = d;
            }
        }
        return ret;
    }

    // マージン分先の、オフセット座標
    public static Vector3 GetOffsetPos(Vector3 pos, DIR dir, float margine = 0)
    {
        // margine scales the unit vector, so NOTHING or a margin of 0 returns pos unchanged.
        Vector3 t = pos + margine * GetVectorDirection(dir);
        return t;
    }

    // 探索方向をdefDirで吊ったときに目的に最も近い向きを取得
    public static DIR SelectTurnDirection(List<DIR> dirs, Vector3 pos, Vector3 targetPos, DIR currDir, float margine, MapObject mapObj = null)
    {
        // Each direction is scored by the distance from the point margine ahead of pos to the
        // target. Ties go to the earlier entry in dirs, and an empty list returns currDir.
        DIR ret = currDir;
        float tmp = float.MaxValue;
		foreach (DIR d in dirs)
		{
			Vector3 v = GetOffsetPos(pos, d, margine) - targetPos;

            // 距離取得はワープ考慮でチェック
            if (mapObj != null)
            {
                // v is passed by ref, so mapObj can replace the offset before its length is
                // measured.
                mapObj.CheckDistanceWarp(ref v);
            }

			float m = v.magnitude;
			if (m < tmp) {
				ret = d;
				tmp = m;
			}
        }
        return ret;
    }

    // 指定した姿勢矩形内に位置しているかどうかを取得
    public static bool IsInRect(Rect rect, Vector3 pos)
    {
		// allowInverse true lets rects with a negative width or height, such as those built by
		// GetDirRectList, still contain points.
		bool isInRect = rect.Contains(pos, true);
        return isInRect;
    }
}
