/*
 * Holds the tuning tables for the serial-eat sequence: jump-up, working, ghost swing, landing and
 * camera data, plus the ids or indices that pick entries from them. Jump-up and landing entries
 * are found by matching their _id field against a selected id, and the first entry is the
 * fallback. Working and camera entries are fetched by array position, and any index at or past the
 * end also falls back to the first entry. The classes below are plain serializable records.
 * SerialEatWorkingData and SerialEatCameraData also mirror some values on X when the serial-eat
 * utility reports reversed X data.
 */
using TorsaVel.Common;
using UnityEngine;

/// <summary> 連続食いの設定保持クラス </summary>
[CreateAssetMenu]
public class SerialEatSettingParam : ScriptableObject
{
    /// <summary>
    /// This id and _ghostJumpUpDataId both select from _jumpUpDataTbl by each entry's _id, so the
    /// two can point at the same entry.
    /// </summary>
    [Tag(tagName = "Default", Comment = "パックマン用打ちあがりパラメータID")][TagSeparator(tagSeparator = "打ちあがりシーン")]
    public int _pacmanJumpUpDataId;
    [Tag(tagName = "Default", Comment = "ゴースト用打ちあがりパラメータID")]
    public int _ghostJumpUpDataId;
    /// <summary>
    /// Needs at least one entry, because every fallback reads index 0; with an empty array that
    /// read throws IndexOutOfRangeException.
    /// </summary>
    [Tag(tagName = "Default", Comment = "打ちあがりのパラメータ")]
    public SerialEatJumpUpData[] _jumpUpDataTbl;

    [TagSeparator(tagSeparator = "連続食いシーン")]
    [Tag(tagName = "Default", Comment = "使用する連続食いパラメータID")]
    public int _serialEatDataId;
    [Tag(tagName = "Default", Comment = "連続食いのパラメータ")]
    public SerialEatWorkingData[] _serialEatDataTbl;
    [Tag(tagName = "Default", Comment = "ゴーストの回転パラメータ")]
    public SerialEatGhostSwingParam[] _swingParamTbl;
    [Tag(tagName = "Default", Comment = "通常連続食い中ゴーストの回転角度")]
    public float _serialEatGhostAngle = 0;


    [Tag(tagName = "Default", Comment = "使用する着地パラメータID")][TagSeparator(tagSeparator = "落下シーン")]
    public int _landingDataId;
    [Tag(tagName = "Default", Comment = "着地のパラメータ")]
    public SerialEatLandingData[] _landingDataTbl;


    [Tag(tagName = "Default", Comment = "使用するカメラパラメータID")]
    [TagSeparator(tagSeparator = "カメラデータ")]
    public int _cameraDataId;
    [Tag(tagName = "Default", Comment = "通常連続食いのカメラパラメータ")]
    public SerialEatCameraData2[] _cameraDataTbl;
    /// <summary>
    /// A linear scan returns the first entry whose _id equals the selected id, so duplicates
    /// resolve to the earliest one. For example, ids {3, 5, 5} with selection 5 return index 1, and
    /// selection 9 falls back to index 0.
    /// </summary>
    public SerialEatJumpUpData GetPacmanJumpUpData()
    {
        for (uint i = 0; i < _jumpUpDataTbl.Length; ++i)
        {
            if (_jumpUpDataTbl[i]._id == _pacmanJumpUpDataId)
            {
                return _jumpUpDataTbl[i];
            }
        }
        return (_jumpUpDataTbl[0]);
    }
    /// <summary>
    /// Same scan as GetPacmanJumpUpData over the same table, keyed by _ghostJumpUpDataId instead.
    /// </summary>
    public SerialEatJumpUpData GetGhostJumpUpData()
    {
        for (uint i = 0; i < _jumpUpDataTbl.Length; ++i)
        {
            if (_jumpUpDataTbl[i]._id == _ghostJumpUpDataId)
            {
                return _jumpUpDataTbl[i];
            }
        }
        return (_jumpUpDataTbl[0]);
    }

    /// <summary>
    /// Returns the whole table length, including entries whose _isUse is false; no filtering
    /// happens here.
    /// </summary>
    public int GetWorkingDataNum()
    {
        return (_serialEatDataTbl.Length);
    }
    /// <summary>
    /// Indexes at or past the length fall back to entry 0; for example, index 7 into four entries
    /// returns entry 0. A negative index reaches the array access unchecked and throws.
    /// </summary>
    public SerialEatWorkingData GetWorkingData(int index)
    {
        if (index >= _serialEatDataTbl.Length)
        {
            return (_serialEatDataTbl[0]);
        }
        return (_serialEatDataTbl[index]);
    }

    /// <summary>
    /// Matches _landingDataId against each entry's _id with the first match winning, and falls back
    /// to entry 0 like the jump-up getters.
    /// </summary>
    public SerialEatLandingData GetLandingData()
    {
        for (uint i = 0; i < _landingDataTbl.Length; ++i)
        {
            if (_landingDataTbl[i]._id == _landingDataId)
            {
                return _landingDataTbl[i];
            }
        }
        return (_landingDataTbl[0]);
    }

    /// <summary>
    /// Counts all camera entries whatever their _isUse flag.
    /// </summary>
    public int GetCameraDataNum()
    {
        return (_cameraDataTbl.Length);
    }
    /// <summary>
    /// Same bounds rule as GetWorkingData: index 3 into a two-entry table returns entry 0, and a
    /// negative index throws.
    /// </summary>
    public SerialEatCameraData2 GetCameraData(int index)
    {
        if (index >= _cameraDataTbl.Length)
        {
            return (_cameraDataTbl[0]);
        }
        return (_cameraDataTbl[index]);
    }
}

/// <summary>
/// _id is the key the getters match on; keep it unique within the table, because only the first
/// matching entry is ever returned.
/// </summary>
[System.Serializable]
public class SerialEatJumpUpData
{
    [Tag(tagName = "Default", Comment = "コメント")]
    public string _comment;
    [Tag(tagName = "Default", Comment = "ID")]
    public int _id;
    [Tag(tagName = "Default", Comment = "打ちあがりに要するフレーム数")]
    public int _jumpUpTime;
    [Tag(tagName = "Default", Comment = "打ちあがりの曲線")]
    public AnimationCurve _jumpUpCurve;
}

[System.Serializable]
public class SerialEatWorkingData
{
    /// <summary>
    /// The numbers are explicit because Unity stores enum fields as integers, so renumbering a
    /// member would change what existing assets select; the other enums here follow the same rule.
    /// </summary>
    public enum PacmanSide
    {
        LEFT_SIDE   = 0,
        RIGHT_SIDE  = 1,
    }

    public enum GhostLocationType
    {
        LINE        = 0,
        SIGN_CURVE  = 1,
    }

    public enum GhostSpreadType
    {
        LINE    = 0,
        SPIRAL  = 1,
        ZIGZAG  = 2,
    }

    public enum BasePosition
    {
        PACMAN_RELATIVE = 0,
        ORIGIN_POSITION = 1,
    }

    public enum AfterEatTargetPos
    {
        CAMERA      = 0,
        ORIGIN      = 1,
        GHOST_POS   = 2,
        STRAIGHT    = 3,
    }


    [Tag(tagName = "Default", Comment = "コメント")]
    public string _comment;
    [Tag(tagName = "Default", Comment = "ID")]
    public int _id;
    [Tag(tagName = "Default", Comment = "使用するならチェックを入れる")]
    public bool _isUse;
    [Tag(tagName = "Default", Comment = "パックマンがどこにいる事を想定？")]
    public PacmanSide _pacmanSide;
    [Tag(tagName = "Default", Comment = "連続食いに要するフレーム数")]
    public int _serialEatTime;
    [Tag(tagName = "Default", Comment = "群れの列パターン")]
    public GhostLocationType _ghostLocationType;
    [Tag(tagName = "Default", Comment = "サインカーブの振幅")]
    public float _signCurveAmplitude;
    [Tag(tagName = "Default", Comment = "サインカーブの波長")]
    public float _signCurveWavelength;
    [Tag(tagName = "Default", Comment = "サインカーブの回転角度")]
    public float _signCurveAngle;
    [Tag(tagName = "Default", Comment = "群れの分散パターン")]
    public GhostSpreadType _ghostSpreadType;
    [Tag(tagName = "Default", Comment = "群れの分散度MIN")]
    public int _ghostSpreadMin;
    [Tag(tagName = "Default", Comment = "群れの分散度MAX")]
    public int _ghostSpreadMax;
    [Tag(tagName = "Default", Comment = "ゴースト回転パラメータID")]
    public int _ghostSwingId;
    [Tag(tagName = "Default", Comment = "パックマン打ち上げ目標座標の基準点")]
    public BasePosition _pacmanBasePos;
    [Tag(tagName = "Default", Comment = "パックマン打ち上げ目標座標")]
    public Vector3 _pacmanJumpUpPos;
    [Tag(tagName = "Default", Comment = "最初の１匹の座標の基準点")]
    public BasePosition _ghostBasePos;
    [Tag(tagName = "Default", Comment = "最初の１匹の基準点からの相対座標")]
    public Vector3 _ghostPos1;
    [Tag(tagName = "Default", Comment = "最後の１匹の座標")]
    public Vector3 _ghostPos2;
    [Tag(tagName = "Default", Comment = "パックマンのスピード基準値")]
    public float _pacmanSpeedBase;
    [Tag(tagName = "Default", Comment = "パックマンのスピード倍率")]
    public AnimationCurve _pacmanSpeedRateCurve;
    [Tag(tagName = "Default", Comment = "連続食い後のパックマン移動目標基準点")]
    public AfterEatTargetPos _pacmanAfterEatBasePos;
    [Tag(tagName = "Default", Comment = "連続食い後のパックマンの移動目標点")]
    public Vector3 _pacmanAfterPos;
    [Tag(tagName = "Default", Comment = "連続食い後のパックマンの追加移動時間")]
    public float _pacmanAfterTime;
    [Tag(tagName = "Default", Comment = "連続食い後のパックマンの減速曲線")]
    public AnimationCurve _pacmanAfterSpeedCurve;
    [Tag(tagName = "Default", Comment = "パックマンが視界外に出た後に継続する時間")]
    public float _pacmanOutViewportTime;
    [Tag(tagName = "Default", Comment = "カメラデータ")]
    public SerialEatCameraData _cameraData;
    [Tag(tagName = "Default", Comment = "スコア表示データ")]
    public SerialEatScoreData _scoreData;




    /// <summary>
    /// Negates the stored angle when the utility reports reversed X data, so 30 becomes -30, and
    /// leaves the field unchanged. The flag is read on every call, so the result follows the
    /// current state rather than a value fixed at load.
    /// </summary>
    public float GetSignCurveAngle()
    {
        SerialEatUtil su = GameFramework.Instance.GetSerialEatUtil();
        if (su.IsReverseDataX())
        {
            return (-_signCurveAngle);
        }
        return (_signCurveAngle);
    }
}

/// <summary>
/// _id is matched by GetLandingData against _landingDataId, with the first match winning.
/// </summary>
[System.Serializable]
public class SerialEatLandingData
{
    [Tag(tagName = "Default", Comment = "コメント")]
    public string _comment;
    [Tag(tagName = "Default", Comment = "ID")]
    public int _id;
    [Tag(tagName = "Default", Comment = "着地に要するフレーム数")]
    public int _landingTime;
    [Tag(tagName = "Default", Comment = "着地を開始するZ座標")]
    public int _landingPosZ;
}

[System.Serializable]
public class SerialEatCameraData
{
    public enum CameraMoveType
    {
        STOP                = 0,
        MOVE_TO_LAST_GHOST  = 1,
        MOVE_TO_VIRTUAL_GHOST = 2,
    }

    public enum LookAtType
    {
        ORIGIN              = 0,
        PACMAN_RELATIVE     = 1,
        AVERAGE_P_AND_G     = 2,
        INIT_AVE_GHOST      = 3,
    }

    public enum AfterEatType
    {
        STOP                = 0,
        LOOK_PACMAN         = 1,
    }


    [Tag(tagName = "Default", Comment = "コメント")]
    public string _comment;
    //☆SerialEatCamera.csのメソッドを別バージョンに差し替えるフラグ
    [Tag(tagName = "Default", Comment = "カメラ向き計算方法を切り替える")]
    public bool _isAnotherCalcRot = false;
    [Tag(tagName = "Default", Comment = "カメラの移動タイプ")]
    public CameraMoveType _cameraMoveType;
    [Tag(tagName = "Default", Comment = "カメラの座標")]
    public Vector3 _cameraPos;
    [Tag(tagName = "Default", Comment = "カメラの移動スピード")]
    public float _cameraSpeed;
    [Tag(tagName = "Default", Comment = "カメラの近づく率の上限")]
    public float _cameraNearRate;
    [Tag(tagName = "Default", Comment = "仮想・最後のゴースト間距離")] //※CameraTypeがMOVE_TO_VIRTUAL_GHOSTの時だけ有効
    public float _distanceGhosts;
    [Tag(tagName = "Default", Comment = "注視点の基準点の種類")]
    public LookAtType _lookAtType;
    [Tag(tagName = "Default", Comment = "注視点の基準点からの相対座標")]
    public Vector3 _lookatPos;
    [Tag(tagName = "Default", Comment = "画角")]
    public float _viewPers;
    [Tag(tagName = "Default", Comment = "ゴーストを食べ終えた後の挙動タイプ")]
    public AfterEatType _afterEatType;


    /// <summary>
    /// Copies _cameraPos into a local, since Vector3 is a struct, and flips only x when the data is
    /// reversed; for example, (2, 3, -5) becomes (-2, 3, -5) and the stored field stays as
    /// authored.
    /// </summary>
    public Vector3 GetCameraPos()
    {
        Vector3 ret = _cameraPos;
        SerialEatUtil su = GameFramework.Instance.GetSerialEatUtil();
        if (su.IsReverseDataX())
        {
            ret.x = -ret.x;
        }
        return (ret);
    }
    /// <summary>
    /// Mirrors the look-at offset under the same flag as GetCameraPos, so while the flag holds,
    /// position and target flip together.
    /// </summary>
    public Vector3 GetLookAtPos()
    {
        Vector3 ret = _lookatPos;
        SerialEatUtil su = GameFramework.Instance.GetSerialEatUtil();
        if (su.IsReverseDataX())
        {
            ret.x = -ret.x;
        }
        return (ret);
    }
}

/// <summary>
/// Defaults give unit size, both offsets 0.25 down, a linear curve between them, and movement and
/// extrusion factors of 1. Range attributes only limit inspector sliders, so values set from code
/// are not clamped.
/// </summary>
[System.Serializable]
public class SerialEatScoreData
{
    [Tag(tagName = "Default", Comment = "サイズの補正値")]
    public Vector2 _size = Vector2.one;
    /// <summary>
    /// Vector2.down scaled by 0.25 is (0, -0.25).
    /// </summary>
    [Tag(tagName = "Default", Comment = "初期の出現位置の補正値(1)")]
    public Vector2 _slidePosition = Vector2.down * 0.25f;
    [Tag(tagName = "Default", Comment = "終盤の出現位置の補正値(2)")]
    public Vector2 _endSlidePosition = Vector2.down * 0.25f;
    /// <summary>
    /// Linear(0, 0, 1, 1) maps each input t in 0 to 1 onto the same value t.
    /// </summary>
    [Tag(tagName = "Default", Comment = "(1)→(2)のカーブ")]
    public AnimationCurve _positionCurve = AnimationCurve.Linear(0, 0, 1, 1);
    [Tag(tagName = "Default", Comment = "X移動量の補正値")]
    [Range(0, 5)]
    public float _moveXCorrectionValue = 1;
    [Tag(tagName = "Default", Comment = "Y移動量の補正値")]
    [Range(0, 5)]
    public float _moveYCorrectionValue = 1;
    [Tag(tagName = "Default", Comment = "押し出しの補正値")]
    [Range(0.5f, 2)]
    public float _extrusionValue = 1;
    [Tag(tagName = "Default", Comment = "右に飛んでいくか")]
    public bool _isRightOut = true;
}

/// <summary>
/// Camera setup fetched by array position through GetCameraData; unlike SerialEatCameraData it has
/// no mirroring getters, so readers get the raw fields.
/// </summary>
[System.Serializable]
public class SerialEatCameraData2
{
    public enum CameraGroup
    {
        R_to_L          = 0,
        L_to_R          = 1,
        U_to_D_sideL    = 2,
        U_to_D_sideR    = 3,
        D_to_U_sideL    = 4,
        D_to_U_sideR    = 5,
    }

    public enum CameraPosType
    {
        ORIGIN          = 0,
        PACMAN_RELATIVE = 1,
    }

    public enum CameraMoveType
    {
        STOP                    = 0,
        MOVE_TO_LAST_GHOST      = 1,
    }

    public enum LookAtType
    {
        ORIGIN          = 0,
        PACMAN_RELATIVE = 1,
        AVERAGE_P_AND_G = 2,
        INIT_AVE_GHOST  = 3,
    }


    [Tag(tagName = "Default", Comment = "コメント")]
    public string _comment;
    [Tag(tagName = "Default", Comment = "ID")]
    public int _id;
    [Tag(tagName = "Default", Comment = "使用するならチェックを入れる")]
    public bool _isUse;
    [Tag(tagName = "Default", Comment = "カメラの所属するグループ")]
    public CameraGroup _cameraGroup;
    [Tag(tagName = "Default", Comment = "カメラの座標基準点")]
    public CameraPosType _cameraPosType;
    [Tag(tagName = "Default", Comment = "カメラの基準からの相対座標")]
    public Vector3 _cameraPos;
    [Tag(tagName = "Default", Comment = "カメラの移動タイプ")]
    public CameraMoveType _cameraMoveType;
    [Tag(tagName = "Default", Comment = "カメラの近づく率の上限")]
    public float _cameraNearRate;
    [Tag(tagName = "Default", Comment = "注視点の基準点の種類")]
    public LookAtType _lookAtType;
    [Tag(tagName = "Default", Comment = "注視点の基準点からの相対座標")]
    public Vector3 _lookatPos;
    [Tag(tagName = "Default", Comment = "画角")]
    public float _viewPers;
    [Tag(tagName = "Default", Comment = "スコア表示データ")]
    public SerialEatScoreData _scoreData;
}

/// <summary>
/// Found by _id like the other tables; all three numeric fields default to 0.
/// </summary>
[System.Serializable]
public class SerialEatGhostSwingParam
{
    [Tag(tagName = "Default", Comment = "コメント")]
    public string _comment;
    [Tag(tagName = "Default", Comment = "ID")]
    public int _id;
    [Tag(tagName = "Default", Comment = "回転速度")]
    public float _speedRotate = 0;
    [Tag(tagName = "Default", Comment = "Z角度MIN")]
    public float _angleZmin = 0;
    [Tag(tagName = "Default", Comment = "Z角度MAX")]
    public float _angleZmax = 0;
}
