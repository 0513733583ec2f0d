/*
 * Drives a map shake and tilt effect. StartVibration begins it, Update advances it once per frame,
 * and VibOffset and VibRotOffset expose the results. Each start method sets the shared shake
 * state: a direction value and amplitude in _cameraRsv, a frame interval in _wait and a decay
 * factor in _weakenSpeed, read from GameTuningParam or the animation settings. UpdateVibration
 * alternates between moving and pausing and shrinks the amplitude until it reaches the decay step.
 * For BOMB and SAME_MOVE_MAP it also tilts the map around x along an animation curve for animTime
 * frames, which _timer counts.
 */
using UnityEngine;

/// <summary>
/// マップ関連の演出（揺れなど）
/// 基本的には指定した時間（frame）の間、揺れなどの動作を行う
/// </summary>
public class MapTransEffect {

    // マップ揺れる時間を保持する
    private float _animTime;

    // マップ揺れの種類
    private VibType _vibType;

    // マップが揺れのオフセット
    private int _quakeLevel;
    /// <summary>
    /// Frames between shake updates; it is reloaded into _waitCnt each time the count reaches 0.
    /// </summary>
    private int _wait;
    private int _waitCnt;
    /// <summary>
    /// Multiplies widthDec to give how much the amplitude drops on each move.
    /// </summary>
    private int _weakenSpeed;
    private Rsv _cameraRsv;                                         //cameraの値を保管しておく
    private int _cameraVibWait;                               //0:待っている時間   1:動いている時間
    private Vector3 _mapVibOffset;              // マップの揺れの位置オフセット
    private Vector3 _mapVibRotOffset;       // マップの揺れの回転オフセット

    // 演出時間用のタイマー
    private PCE2.CountTimer _timer;

    /// <summary>
    /// マップ揺れの種類
    /// </summary>
    public enum VibType
    {
        EAT_GHOST,              // イーターの捕食時
        BOMB,                   // 爆弾獲得時
        SAME_MOVE_MAP,          // 同じ座標へ戻るマップ遷移時
    }

    /// <summary>
    /// コンストラクター
    /// </summary>
    public MapTransEffect()
    {
        // 初期化
        Init();
    }

    /// <summary>
    /// ゲーム本体の調整パラメータを取得する
    /// </summary>
    private GameTuningParam GetGameTuningParam()
    {
        Framework mainFramework = SingletonMonoBehaviour<Framework>.Instance;
        return mainFramework.GetGameTuningParam();
    }

    /// <summary>
    /// 初期化関数
    /// </summary>
    private void Init()
    {
        // These defaults apply until a start method overwrites the values it uses; here
        // _weakenSpeed starts at 20.
        _quakeLevel = 10;
        _wait = 0;
        _waitCnt = 0;;
        _weakenSpeed = _quakeLevel * 2;
        _cameraRsv = new Rsv();
        _cameraVibWait = 0;
        _mapVibOffset = Vector3.zero;
        // The count-up timer is created stopped; StartVibration resets and starts it.
        _timer = new PCE2.CountTimer(false);
    }

    /// <summary>
    /// 更新（フレーム動作）
    /// </summary>
    public void Update()
    {
        // 振動動作の更新
        UpdateVibration();
    }

    /// <summary>
    /// マップ揺れの演出を開始する
    /// </summary>
    /// <param name="dir">爆弾方向</param>
    /// <param name="level">レベル(0～7)</param>
    /// <param name="vibType">マップ揺れの種類</param>
    /// <param name="animTime">エフェクト時間[frame]。 0だとエフェクトを演出なしの通常の揺れになる</param>
    public void StartVibration(Direction.DIR dir, int level, VibType vibType, float animTime)
    {
        // 演出時間を保持
        _animTime = animTime;

        _vibType = vibType;
        // The count restarts from 0, so tilt progress begins at 0 for every new effect.
        _timer.Reset(true);

        switch (vibType)
        {
            // イーターの捕食時
            case VibType.EAT_GHOST:

                // 捕食時カメラブレパラメータセット(爆弾取得との違いは斜めに対応させるかどうか)
                StartEatGhostVibration(dir, level);

                break;

            // 爆弾取得時
            case VibType.BOMB:

                // 爆弾取得時カメラブレパラメータセット
                StartBombVibration(dir, level);
                break;

            case VibType.SAME_MOVE_MAP:

                StartSameMapTransVibration(dir, level, animTime);
                break;

        }
    }

    /// <summary>
    /// イーターに捕食された時の振動を開始する
    /// </summary>
    /// <param name="dir">向き</param>
    /// <param name="level">レベル</param>
    private void StartEatGhostVibration(Direction.DIR dir, int level)
    {
        // 必要ロジック取得
        GameTuningParam tuningParam = GetGameTuningParam();

        // xy方向取得
        float dirX = Direction.GetDirX(dir);
        // Traced through GetDirX and GetDirY: RIGHT gives r 0.25, LEFT 0.75, DOWN 0.5 and UP 0.0.
        // NOTHING has both components 0, takes the horizontal branch and gets 0.25.
        float dirY = Direction.GetDirY(dir);

        // y方向が小さければ横
        if (Mathf.Abs(dirY) < 0.5f)
        {
            // 左なら
            if (dirX < 0)
            {
                _cameraRsv.r = 0.75f;
            }
            else
            {
                _cameraRsv.r = 0.25f;
            }
        }
        // それ以外は縦
        else
        {
            if (dirY < 0)
            {
                _cameraRsv.r = 0.5f;
            }
            else
            {
                _cameraRsv.r = 0.0f;
            }
        }

        // レベル取得
        int posLv = Mathf.Clamp(level, 0, 7);

        // 振動初期値セット
        _cameraRsv.v = tuningParam._MapVibWidthMax - (((float)posLv / 7.0f) * (tuningParam._MapVibWidthMax - tuningParam._MapVibWidthMin));

        // The amplitude above falls linearly from _MapVibWidthMax at level 0 to _MapVibWidthMin at
        // level 7, and out-of-range levels are clamped first. Setting _cameraVibWait to 1 makes
        // the first expiry a move.
        _cameraVibWait = 1;
        _waitCnt = 0;

        // 待ちはなし
        _wait = 0;
        // A decay factor of 1 lowers the eat shake by one widthDec per move.
        _weakenSpeed = 1;

    }

    /// <summary>
    /// 爆弾の振動を開始する
    /// </summary>
    /// <param name="dir">方向</param>
    /// <param name="level">レベル</param>
    private void StartBombVibration(Direction.DIR dir, int level)
    {
        // 必要ロジック取得
        GameTuningParam tuningParam = GetGameTuningParam();

        // xy方向取得
        float dirY = Direction.GetDirY(dir);

        _cameraVibWait = 1;

        {
            // Only the vertical component is checked, so LEFT, RIGHT and UP all start at r 0.0 and
            // only DOWN starts at 0.5.
            if (dirY < 0)
            {
                _cameraRsv.r = 0.5f;
            }
            else
            {
                _cameraRsv.r = 0.0f;
            }
        }


        _quakeLevel = tuningParam._MapVibBombQuakeLevel;

        // n frame待つようにする(マップ揺れのみ使用する調整用パラメータがあり決めた値)
        _wait = (int)tuningParam._MapVibBombQuakeinterval;

        // The product is truncated to int, so quakeLevel 10 with a factor of 0.25 gives 2. In the
        // amplitude below, _maxV / 16 equals 2 * _quakeLevel, so v = min + 2 * _quakeLevel * (max
        // - min); level 10 gives min + 20 * (max - min).
        _weakenSpeed = (int)(_quakeLevel * tuningParam._MapVibBombQuakeweakenSpeed);

        // 振幅最大値
        int _maxV = 32 * _quakeLevel;
        // マップ揺れの大きさを計算
        _cameraRsv.v = (((float)_maxV / 16.0f) * (tuningParam._MapVibBombWidthMax - tuningParam._MapVibBombWidthMin)) + tuningParam._MapVibBombWidthMin;
    }

    /// <summary>
    /// 同じ座標へ戻るマップ遷移演出の振動を開始する
    /// </summary>
    /// <param name="dir">方向</param>
    /// <param name="level">レベル</param>
    private void StartSameMapTransVibration(Direction.DIR dir, int level, float animTime)
    {
        // 演出パラメータ取得
        var Param = SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();

        // xy方向取得
        float dirY = Direction.GetDirY(dir);

        {
            if (dirY < 0)
            {
                _cameraRsv.r = 0.5f;
            }
            else
            {
                _cameraRsv.r = 0.0f;
            }
        }

        // Same setup as the bomb shake, but every value comes from the animation settings instead
        // of GameTuningParam.
        _cameraVibWait = 1;

        // 調整パラメータ取得
        _quakeLevel = Param._sameStageTransMapVibQuakeLevel;
        _wait = (int)Param._sameStageTransMapVibQuakeinterval;
        // The interval and the decay are both truncated to int. The amplitude below uses the same
        // 2 * _quakeLevel scaling as the bomb shake.
        _weakenSpeed = (int)(_quakeLevel * Param._sameStageTransMapVibQuakeweakenSpeed);

        // 振幅最大値
        int _maxV = 32 * _quakeLevel;
        // マップ揺れの大きさを計算
        _cameraRsv.v = (((float)_maxV / 16.0f)
                            * (Param._sameStageTransMapVibWidthMax - Param._sameStageTransMapVibWidthMin))
                            + Param._sameStageTransMapVibWidthMin;
    }

    /// <summary>
    /// マップゆれの更新動作
    /// </summary>
    private void UpdateVibration()
    {
        // 必要ロジック取得
        GameTuningParam tuningParam = GetGameTuningParam();
        // Both parameter sets are fetched from the Framework singleton on every frame, so the
        // singleton must exist whenever Update runs.
        var animationSettingParam = SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();

        // 演出タイプが同じマップ遷移なら
        float widthDec =
        (_vibType == VibType.SAME_MOVE_MAP)
        ?
        animationSettingParam._sameStageTransMapVibWidthDec : tuningParam._MapVibWidthDec;

        // 一定値が超えていれば揺れている判定
        if (_cameraRsv.v > widthDec)
        {
            //waitは1frameに１回判定するようにする
            if (_waitCnt > 0)
            {
                // _waitCnt counts down to 0 and is then reloaded from _wait. With _wait 0 every
                // frame reaches the reload; with _wait 3 the reload happens on frames 1, 4, 7 and
                // so on.
                _waitCnt--;
            }
            // どの状態であったとしても、waitが０であった場合
            if (_waitCnt == 0)
            {
                _waitCnt = _wait;
                // 揺れが画面外になっていなければ、範囲内で乱数を出して
                // 揺れを変更させる
                if (_cameraVibWait > 0)
                {
                    _cameraRsv.r += 0.5f;
                    Vector3 randVec = Vector3.zero;
                    _cameraRsv.GetVector(ref randVec);
                    _mapVibOffset.x = randVec.x;
                    // The vector's z becomes the map's y offset.
                    _mapVibOffset.y = randVec.z;
                    // Each move lowers the amplitude by widthDec * _weakenSpeed. With v 10,
                    // widthDec 1 and speed 2 it goes 10, 8, 6, 4, 2, 0, and then the else branch
                    // zeroes the offset.
                    _cameraRsv.v -= widthDec * _weakenSpeed;
                }
                // The flag toggles between 1 and 0, so only every other expiry moves the map; the
                // other keeps the previous offset in place.
                _cameraVibWait = 1 - _cameraVibWait;
            }
        }
        // 一定値以下であれば止まるので停止値を挿入
        else
        {
            // Only the offset is cleared; r and v keep their values until the next start.
            _mapVibOffset = Vector3.zero;
        }


        // 回転の処理
        // 演出なしでない
        if (_vibType != VibType.EAT_GHOST)
        {
            // 演出時間未満の間、回転オフセットを徐々に変化
            if (_animTime > 0.0f && _timer.GetTime() <= _animTime)
            {
                // Timer counts frames, so animTime must be in the same units; an animTime of 0
                // does not reach this block.
                float progress = _timer.GetTime() / _animTime;

                // progress runs from 0 to 1; animTime 60 at timer 30 gives 0.5, which the curve
                // then maps to the blend ratio.
                float rcRatio = 0.0f;
                AnimationCurve curve = null;
                float rotX = 0.0f;

                // マップ揺れの種類ごとの処理
                switch(_vibType)
                {
                    // 爆弾効果
                    case VibType.BOMB:
                        curve = animationSettingParam._BombJumpMapAnimCurve;
                        rotX = animationSettingParam._BombJumpMapRotX;
                        break;

                    // 同じ座標へ戻るマップ演出
                    case VibType.SAME_MOVE_MAP:                   
                        curve = animationSettingParam._sameStageTransMapAnimCurve;
                        rotX = animationSettingParam._sameStageTransMapRotX;
                        break;
                }

                // The enclosing check excludes EAT_GHOST, so each type that reaches here has set
                // curve in the switch.
                rcRatio = curve.Evaluate(progress);

                Vector3 targetRotation = new Vector3(rotX, 0.0f, 0.0f);
                // Vector3.Lerp clamps its ratio to 0..1, so curve values outside that range are
                // capped at zero or at the full tilt.
                _mapVibRotOffset = Vector3.Lerp(Vector3.zero, targetRotation, rcRatio);
            }
            else
            {
                // After animTime frames, or when animTime is 0, the tilt snaps back to zero.
                _mapVibRotOffset = Vector3.zero;
            }

        }

        // タイマー更新
        _timer.Update();
    }


    /// <summary>
    /// マップの揺れ位置オフセットを取得する
    /// </summary>
    public Vector3 VibOffset
    {
        // Read after Update each frame; it is zero while the shake is idle.
        get { return _mapVibOffset; }
    }

    /// <summary>
    /// マップの揺れ回転オフセットを取得する
    /// </summary>
    public Vector3 VibRotOffset
    {
        get{ return _mapVibRotOffset; }
    }

}
