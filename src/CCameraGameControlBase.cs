/*
 * Shared base for scripted gameplay cameras that blend from the view they inherit toward targets
 * described by CameraData entries. Activate records the inherited position, look-at point, field
 * of view and Pacman's position, then resets the timers. PreExecute drains queued notifications
 * into a phase number, fresh start values and a choice of step function. Execute runs the chosen
 * step and then, on updated frames, advances both timers. The Calc helpers turn timer values into
 * curve-shaped blends from the start values; ExecuteCommon uses them for phases 0 and 1, and in
 * phases 2 and 3 blends back toward the initial-mode camera, returning kEND once that landing
 * blend finishes.
 */
using PCE2;
using UnityEngine;

/// <summary>
/// ゲーム中カメラクラス
/// </summary>
public class CCameraGameControlBase : CCamera
{
    /// <summary>
    /// Pairs a camera set entry with the camera data entry it points to, both found by id in
    /// CameraManager's setting parameters.
    /// </summary>
    protected class CameraInfo : System.ICloneable
    {
        //カメラセットデータ
        private CameraSetData _cameraSetData;
        //カメラデータ
        private CameraData _cameraData;

        /// <summary>
        /// Looks up the set entry whose _id equals id, then the data entry whose _id equals that
        /// set's _paramId; with duplicate ids the first match wins. An id with no set entry leaves
        /// _cameraSetData null, so reading its _paramId in the second loop throws a
        /// NullReferenceException; a missing data entry only leaves Data null.
        /// </summary>
        public CameraInfo(int id)
        {
            CameraSettingParam cameraParam = CameraManager.Instance.CameraParam;

            //カメラセットのデータを取り出す
            for (int i = 0; i < cameraParam._cameraSetDataTbl.Length; ++i)
            {
                if (cameraParam._cameraSetDataTbl[i]._id == id)
                {
                    _cameraSetData = cameraParam._cameraSetDataTbl[i];
                    break;
                }
            }

            //カメラデータを取り出す
            for (int i = 0; i < cameraParam._cameraDataTbl.Length; ++i)
            {
                if (cameraParam._cameraDataTbl[i]._id == _cameraSetData._paramId)
                {
                    _cameraData = cameraParam._cameraDataTbl[i];
                    break;
                }
            }
        }

        public CameraSetData SetData { get { return _cameraSetData; } }
        public CameraData Data { get { return _cameraData; } }

        /// <summary>
        /// コピー
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone copies only the references, so the two assignments below replace
            // them with whatever each entry's own Clone returns, rather than this instance's
            // references.
            CameraInfo cameraInfo = base.MemberwiseClone() as CameraInfo;

            if (cameraInfo != null)
            {
                cameraInfo._cameraSetData = this._cameraSetData.Clone() as CameraSetData;
                cameraInfo._cameraData = this._cameraData.Clone() as CameraData;
            }

            return cameraInfo;
        }
    }

    //関数ポインタ
    protected delegate CCameraIF.CAM_STATE ExecuteFunc(float timeSec);

    /// <summary>
    /// CalcViewPers reads its data from this field rather than from its parameter.
    /// </summary>
    protected CameraInfo _cameraInfo = null;    //カメラ情報

    /// <summary>
    /// Step functions for subclasses. Execute calls _execFunc every frame, so it must be non-null
    /// by then; the base SetCameraFunc sets nothing.
    /// </summary>
    protected ExecuteFunc[] _execTbl;
    protected ExecuteFunc _execFunc;

    /// <summary>
    /// _timer drives the position, look-at and field-of-view blends from activation on; _phaseTimer
    /// restarts on phase changes and drives the move-in and landing blends.
    /// </summary>
    protected CountTimer _timer;
    /// <summary>
    /// Start values of the blends, captured by Activate and again by most notifications; _relayPos
    /// is the camera position captured at JUMP_END, from which every phase 1 move starts.
    /// </summary>
    protected Vector3 _beginPos = Vector3.zero;
    protected Vector3 _beginLookAtPos = Vector3.zero;
    protected Vector3 _relayPos = Vector3.zero;
    protected Vector3 _targetPos = Vector3.zero;//最終的なカメラ座標
    protected Vector3 _beginPacmanPos = Vector3.zero;//開始時のパックマンポジション

    protected CountTimer _phaseTimer;
    protected float _beginPers;
    /// <summary>
    /// 0 and 1 follow CameraData targets (1 adds the move-in), and 2 and 3 blend back to the
    /// initial camera. PreExecute can also set 4, for which ExecuteCommon has no case, so it then
    /// leaves the camera untouched and returns kRUNNING.
    /// </summary>
    protected int _phase = 0;

    /// <summary>
    /// Set to false when ExecuteCommon copies the raw POV and to true on its computed paths.
    /// </summary>
    protected bool _isApplySlantParam = false;
    /// <summary>
    /// Set by EAT_GHOST and cleared only by Activate; once set, phases 0 and 1 stop copying the raw
    /// POV even when _camNotMoveInJump is on.
    /// </summary>
    protected bool _isEatGhost = false;

    public override void Init()
    {
        base.Init();
    }

    /// <summary>
    /// スラントマップに対応した角度調整を行うか
    /// </summary>
    public override bool IsApplySlantParam()
    {
        return _isApplySlantParam;
    }

    /// <summary>
    /// カメラ情報を読み込みます
    /// </summary>
    public override bool Activate(CameraPOV cache, BellaZa.CAMERA_LABEL prev)
    {
        // Step 0 is chosen before any state is read, so a subclass override of SetCameraFunc can
        // install its default step.
        SetCameraFunc(0);

        // The inherited POV becomes the start of every blend, so the camera eases away from where
        // the previous camera left it.
        _beginPos = cache.localPosition;
        _beginLookAtPos = cache.lookAtPos;
        _beginPers = cache.viewPers;
        // Pacman must exist here, since its position is read without a null check;
        // PACMAN_RELATIVE2 later measures Pacman's movement from this value.
        PacmanCharacter pac = GameFramework.Instance.GetPacman() as PacmanCharacter;
        _beginPacmanPos = pac.Pos;
        // Both timers, the phase and the ghost flag restart, so each activation replays from the
        // beginning.
        _timer.Reset();
        _phaseTimer.Reset();
        _phase = 0;
        _isEatGhost = false;// リセット

        return true;
    }

    public override void Deactivate(CameraPOV cache)
    {
        SetCameraPOV(cache);
    }

    public override void PreExecute()
    {
        // Notifications queued since the last call are handled in order, so a later one in the
        // same batch overrides an earlier phase or step choice. The list is cleared afterwards so
        // none is handled twice.
        for (int i = 0; i < _notifyValue.Count; ++i)
        {
            switch (_notifyValue[i])
            {
                // Starts phase 1. The current position becomes _relayPos, the origin of every move
                // in CalcMoveToCamPos, and the phase timer restarts so the move begins at t = 0.
                case CameraManager.NotifyLabel.JUMP_END:
                    _phase = 1;
                    _relayPos = GetLocalPosition();
                    _phaseTimer.Reset();
                    break;
                // Snapshots the current view as the landing blend's start, so phase 2 eases from
                // where the camera is now rather than from where it was activated.
                case CameraManager.NotifyLabel.EAT_LAST_GHOST:
                    _beginPos = GetLocalPosition();
                    _beginLookAtPos = GetLookatPoint();
                    _beginPers = GetViewPers();
                    _phase = 2;
                    _phaseTimer.Reset();
                    break;
                // Same snapshot as above, but it enters phase 4, which ExecuteCommon leaves
                // untouched.
                case CameraManager.NotifyLabel.EAT_TIME_END:
                    _beginPos = GetLocalPosition();
                    _beginLookAtPos = GetLookatPoint();
                    _beginPers = GetViewPers();
                    _phase = 4;
                    _phaseTimer.Reset();
                    break;
                // Unlike the cases above, this resets neither the phase timer nor the start
                // values, so phase 3 continues from whatever start and timer values were last set.
                case CameraManager.NotifyLabel.LANDING:
                    _phase = 3;
                    break;
                // Only raises the flag; the phase is unchanged.
                case CameraManager.NotifyLabel.EAT_GHOST:
                    _isEatGhost = true;
                    break;


                // Each boss notification snapshots the current view, restarts phase 0 and the
                // phase timer, and selects a step through SetCameraFunc. _timer is not restarted,
                // so blends on the default timer keep their elapsed time. Several share a flag: 1
                // for BOSS_UNITE and BOSS_EXIT_SHRINK, 2 for BOSS_SHRINK and BOSS_BREAKUP, 3 for
                // BOSS_ENLARGE and EAT_BOSS_BATTLE, 4 for BOSS_TO_GAME and EAT_LAST_ONE, and 5 for
                // BOSS_FINISH.
                case CameraManager.NotifyLabel.BOSS_UNITE:
                    _beginPos = GetLocalPosition();
                    _beginLookAtPos = GetLookatPoint();
                    _beginPers = GetViewPers();
                    _phase = 0;
                    _phaseTimer.Reset();
                    SetCameraFunc(1);
                    break;
                case CameraManager.NotifyLabel.BOSS_SHRINK:
                    _beginPos = GetLocalPosition();
                    _beginLookAtPos = GetLookatPoint();
                    _beginPers = GetViewPers();
                    _phase = 0;
                    _phaseTimer.Reset();
                    SetCameraFunc(2);
                    break;
                case CameraManager.NotifyLabel.BOSS_ENLARGE:
                    _beginPos = GetLocalPosition();
                    _beginLookAtPos = GetLookatPoint();
                    _beginPers = GetViewPers();
                    _phase = 0;
                    _phaseTimer.Reset();
                    SetCameraFunc(3);
                    break;
                case CameraManager.NotifyLabel.BOSS_TO_GAME:
                    _beginPos = GetLocalPosition();
                    _beginLookAtPos = GetLookatPoint();
                    _beginPers = GetViewPers();
                    _phase = 0;
                    _phaseTimer.Reset();
                    SetCameraFunc(4);
                    break;
                case CameraManager.NotifyLabel.BOSS_EXIT_SHRINK:
                    _beginPos = GetLocalPosition();
                    _beginLookAtPos = GetLookatPoint();
                    _beginPers = GetViewPers();
                    _phase = 0;
                    _phaseTimer.Reset();
                    SetCameraFunc(1);
                    break;
                case CameraManager.NotifyLabel.BOSS_BREAKUP:
                    _beginPos = GetLocalPosition();
                    _beginLookAtPos = GetLookatPoint();
                    _beginPers = GetViewPers();
                    _phase = 0;
                    _phaseTimer.Reset();
                    SetCameraFunc(2);
                    break;
                case CameraManager.NotifyLabel.EAT_BOSS_BATTLE:
                    _beginPos = GetLocalPosition();
                    _beginLookAtPos = GetLookatPoint();
                    _beginPers = GetViewPers();
                    _phase = 0;
                    _phaseTimer.Reset();
                    SetCameraFunc(3);
                    break;
                case CameraManager.NotifyLabel.EAT_LAST_ONE:
                    _beginPos = GetLocalPosition();
                    _beginLookAtPos = GetLookatPoint();
                    _beginPers = GetViewPers();
                    _phase = 0;
                    _phaseTimer.Reset();
                    SetCameraFunc(4);
                    break;
                case CameraManager.NotifyLabel.BOSS_FINISH:
                    _beginPos = GetLocalPosition();
                    _beginLookAtPos = GetLookatPoint();
                    _beginPers = GetViewPers();
                    _phase = 0;
                    _phaseTimer.Reset();
                    SetCameraFunc(5);
                    break;

            }
        }

        _notifyValue.Clear();
    }

    public override CCameraIF.CAM_STATE Execute(float timeSec)
    {
        // The step runs before the timers advance, so on the first frame after Activate it sees
        // time zero.
        CCameraIF.CAM_STATE state = _execFunc(timeSec);

        // Timers advance by one unit only on frames GameFramework reports as updated; while that
        // is false, every timer-driven blend holds still.
        if (GameFramework.Instance.IsUpdated())
        {
            _timer.Update(1);
            _phaseTimer.Update(1);
        }

        // A finished step hands control back to the director's initial mode, and the state is
        // still returned to the caller.
        if (state == CCameraIF.CAM_STATE.kEND)
        {
            CameraManager.Instance.GameDirector.ReturnInitialGameMode();
        }

        return state;
    }

    public override CCameraIF Clone()
    {
        return null;
    }

    protected virtual bool IsUseSerialEatSettingParam()
    {
        return true;
    }

    /// <summary>
    /// カメラ処理
    /// </summary>
    protected virtual void SetCameraFunc(int flag)
    {
    }

    /// <summary>
    /// 最終的な移動点を取得する
    /// </summary>
    public Vector3 GetTargetPos()
    {
        // _targetPos is written only by the MOVE_IN_CLOSER, MOVE_TO_POSITION and
        // MOVE_TO_RELATIVE_POS cases of CalcMoveToCamPos. Other move types leave the last value,
        // which starts as zero.
        return _targetPos;
    }

    /// <summary>
    /// 連食設定パラメータ取得
    /// </summary>
    protected SerialEatSetParam GetSerialEatSetParam(bool isSp)
    {
        // The serial-eat id from GameFramework indexes the special or the normal table, chosen by
        // isSp, so the id must be a valid index into that table.
        AnimationSettingParam animationParam =
            SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();
        int id = GameFramework.Instance.GetSerialEatId();
        SerialEatSetParam serialEatSetParam =
            isSp ? animationParam._serialEatSpecialSetId[id] : animationParam._serialEatNormalSetId[id];

        return serialEatSetParam;
    }

    /// <summary>
    /// 注視点を算出
    /// </summary>
    protected Vector3 CalcLookAtPoint(CameraInfo param, CountTimer tm = null)
    {
        // When tm is given, it replaces _timer as the clock of the final blend; the switch below
        // only picks the destination point.
        PacmanCharacter pac = GameFramework.Instance.GetPacman() as PacmanCharacter;
        CountTimer timer = (tm == null) ? _timer : tm;
        float localTime = timer.GetTime();
        Vector3 targetPos = Vector3.zero;

        switch (param.Data._camLookAtType)
        {
            case CameraData.LookAtType.POSITION:
                targetPos = param.Data._camLookAtPos;
                break;
            case CameraData.LookAtType.PACMAN:
                targetPos = pac.Pos;
                break;
            // Pacman counts once, and each ghost of Pacman's serial-eat train that is in a 3D
            // serial-eat state adds its position. For example, Pacman at (0,0,0) and two such
            // ghosts at (2,0,0) and (4,0,0) give (6,0,0)/3 = (2,0,0). With no train or no matching
            // ghost, the target is Pacman's position.
            case CameraData.LookAtType.AVERAGE_POS:
                {
                    int cnt = 1;
                    Vector3 pos = pac.Pos;

                    TrainObject target = pac.GetSerialEatTgtTrain();
                    if (target != null)
                    {
                        TrainController tc = target.GetTrainController();

                        for (int i = 0; i < tc.GetGameObjectNum(); ++i)
                        {
                            GhostCharacterBase go = tc.GetGameObject(i) as GhostCharacterBase;
                            if (go != null)
                            {
                                if (go.CurrState == GhostState.kSerialEat3D ||
                                    go.CurrState == GhostState.kSerialEat3DSp)
                                {
                                    pos += go.Pos;
                                    ++cnt;
                                }
                            }
                        }
                    }

                    targetPos = pos / cnt;
                    break;
                }
            // Averages Pacman with every game object that is a BossCharacterBase. cnt starts at 1
            // for Pacman, so with none found the target is Pacman's position.
            case CameraData.LookAtType.AVERAGE_GHOSTS_POS:
                {
                    int cnt = 1;
                    Vector3 pos = pac.Pos;

                    int len = GameFramework.Instance.GetGameObjectNum();
                    for (int i = 0; i < len; ++i)
                    {
                        BossCharacterBase go = GameFramework.Instance.GetGameObject(i) as BossCharacterBase;
                        if (go == null) continue;
                        {
                            pos += go.Pos;
                            ++cnt;
                        }
                    }

                    targetPos = pos / cnt;

                    break;
                }
            // Uses each ghost's flight end point, not its current position, and Pacman's current
            // position, each lifted by its fly height, so the camera aims where the flight lands.
            // If neither Pacman nor any ghost is in a matching state, cnt stays 0 and the division
            // gives non-finite components.
            case CameraData.LookAtType.INIT_TARGET_POS:
                {
                    int cnt = 0;
                    Vector3 pos = Vector3.zero;

                    StatePacmanSerialEat3D state3D = pac.StateCtrl.GetCurState() as StatePacmanSerialEat3D;
                    if (state3D != null)
                    {
                        pos = pac.Pos;
                        pos.z -= state3D.GetFlyHeight();
                        ++cnt;
                    }
                    else
                    {
                        StatePacmanSerialEat3DSp stateSp = pac.StateCtrl.GetCurState() as StatePacmanSerialEat3DSp;
                        if (stateSp != null)
                        {
                            pos = pac.Pos;
                            pos.z -= stateSp.GetFlyHeight();
                            ++cnt;
                        }
                    }

                    // This case requires Pacman to have a serial-eat train target, because target
                    // is dereferenced directly.
                    TrainObject target = pac.GetSerialEatTgtTrain();
                    TrainController tc = target.GetTrainController();
                    for (int i = 0; i < tc.GetGameObjectNum(); ++i)
                    {
                        GhostCharacterBase go = tc.GetGameObject(i) as GhostCharacterBase;
                        if (go != null)
                        {
                            StateGhostSerialEat3D state = go.StateCtrl.GetCurState() as StateGhostSerialEat3D;
                            if (state != null)
                            {
                                Vector3 target3d = state.GetFlyEndPos();
                                target3d.z -= state.GetFlyHeight();
                                pos += target3d;
                                ++cnt;
                            }
                            else
                            {
                                var sp = go.StateCtrl.GetCurState() as StateGhostSerialEat3DSp;
                                if (sp != null)
                                {
                                    Vector3 targetSp = sp.GetFlyEndPos();
                                    targetSp.z -= sp.GetFlyHeight();
                                    pos += targetSp;
                                    ++cnt;
                                }
                            }
                        }
                    }
                    targetPos = pos / cnt;
                    break;
                }
            // Takes the first GhostLeaderCharacter in the game object list; the break leaves only
            // the for loop. With none found, targetPos stays Vector3.zero.
            case CameraData.LookAtType.GHOST_LEADER:
                {
                    int len = GameFramework.Instance.GetGameObjectNum();
                    for (int i = 0; i < len; ++i)
                    {
                        GhostLeaderCharacter pam = GameFramework.Instance.GetGameObject(i) as GhostLeaderCharacter;
                        if (pam == null) continue;
                        {
                            targetPos = pam.Pos;
                            break;
                        }
                    }
                    break;
                }

            // Same first-match search, here for a BossCharacter; with none found, the target stays
            // zero.
            case CameraData.LookAtType.BOSS:
                for (int i = 0; i < GameFramework.Instance.GetGameObjectNum(); ++i)
                {
                    BossCharacter boss = GameFramework.Instance.GetGameObject(i) as BossCharacter;
                    if (boss == null) continue;
                    {
                        targetPos = boss.Pos;
                        break;
                    }
                }
                break;


            // Midpoint of Pacman and the first BossCharacter. With no boss, bossPos stays zero and
            // the target becomes half of Pacman's position: Pacman at (4,0,2) gives (2,0,1).
            case CameraData.LookAtType.PAC_AND_BOSS:
                Vector3 bossPos = Vector3.zero;
                for (int i = 0; i < GameFramework.Instance.GetGameObjectNum(); ++i)
                {
                    BossCharacter boss = GameFramework.Instance.GetGameObject(i) as BossCharacter;
                    if (boss == null) continue;
                    {
                        bossPos = boss.Pos;
                        break;
                    }
                }

                targetPos = (bossPos + pac.Pos) / 2.0f;
                break;
        }

        // Blends from _beginLookAtPos. t is elapsed time over the transition time, clamped to 0..1
        // and then shaped by the curve; time 15 of 30 gives t = 0.5 and k = curve(0.5). A
        // transition time of 0 gives t = 1, so curve(1) applies at once.
        float t = (param.Data._camLookAtPosTransTime == 0) ? 1.0f : localTime / param.Data._camLookAtPosTransTime;
        t = Mathf.Clamp01(t);
        float k = param.Data._camLookAtPosCurve.Evaluate(t);

        Vector3 lookAtPos = Vector3.Lerp(_beginLookAtPos, targetPos, k);

        return lookAtPos;
    }

    /// <summary>
    /// 位置を算出
    /// </summary>
    protected Vector3 CalcCameraPos(CameraInfo param, CountTimer tm = null)
    {
        PacmanCharacter pac = GameFramework.Instance.GetPacman() as PacmanCharacter;
        Vector3 pos = Vector3.zero;
        CountTimer timer = (tm == null) ? _timer : tm;
        float localTime = timer.GetTime();
        // Each case blends from _beginPos with the same clamped time ratio and curve, and only the
        // destination differs. An unlisted type returns Vector3.zero.
        switch (param.Data._camPosType)
        {
            case CameraData.CameraPosType.POSITION:
            {
                float t = (param.Data._camTransTime == 0) ? 1.0f : localTime / param.Data._camTransTime;
                t = Mathf.Clamp01(t);
                float k = param.Data._camPosCurve.Evaluate(t);

                pos = Vector3.Lerp(_beginPos, param.Data._camPos, k);
                break;
            }
            // The destination moves with Pacman every frame: Pacman's current position plus
            // _camPos.
            case CameraData.CameraPosType.PACMAN_RELATIVE:
            {
                float t = (param.Data._camTransTime == 0) ? 1.0f : localTime / param.Data._camTransTime;
                t = Mathf.Clamp01(t);
                float k = param.Data._camPosCurve.Evaluate(t);
                
                pos = Vector3.Lerp(_beginPos, pac.Pos + param.Data._camPos, k);
                break;
            }
            case CameraData.CameraPosType.PACMAN_RELATIVE2:
            {
                float t = (param.Data._camTransTime == 0) ? 1.0f : localTime / param.Data._camTransTime;
                t = Mathf.Clamp01(t);
                float k = param.Data._camPosCurve.Evaluate(t);
                // _camPos is the destination while Pacman stands where it stood at activation,
                // shifted by how far it has moved since. For example, _camPos (0,10,-5) with a
                // start position of (2,0,0) gives the offset (-2,10,-5), and Pacman now at (3,0,0)
                // gives (1,10,-5).
                Vector3 deltaPacPos = param.Data._camPos - _beginPacmanPos;
                
                pos = Vector3.Lerp(_beginPos, pac.Pos + deltaPacPos, k);
                break;
            }
            // The destination is _lookatPoint plus _camPos, read at call time. ExecuteCommon calls
            // this before CalcLookAtPoint and SetLookatPoint for the frame.
            case CameraData.CameraPosType.LOOKAT_RELATIVE:
            {
                float t = (param.Data._camTransTime == 0) ? 1.0f : localTime / param.Data._camTransTime;
                t = Mathf.Clamp01(t);
                float k = param.Data._camPosCurve.Evaluate(t);
                
                pos = Vector3.Lerp(_beginPos, _lookatPoint + param.Data._camPos, k);
                break;
            }
        }

        return pos;
    }

    /// <summary>
    /// 迫る動きを付けるため、フェーズ1の場合は
    /// 更に線形補間を掛けます
    /// </summary>
    protected Vector3 CalcMoveToCamPos(CameraInfo param)
    {
        // Every move here starts from _relayPos and is timed by _phaseTimer, which JUMP_END
        // resets. ExecuteCommon calls this only in phase 1, after the position and look-at point
        // have been set for the frame.
        float phaseTime = _phaseTimer.GetTime();
        Vector3 moveToPos = Vector3.zero;
        switch (param.Data._camMoveType)
        {
            // Returns the position already set this frame, so the camera stays where CalcCameraPos
            // put it.
            case CameraData.CameraMoveType.NONE:
                moveToPos = GetLocalPosition();
                break;
            case CameraData.CameraMoveType.MOVE_IN_CLOSER:
                {
                    float t = (param.Data._camApproachTime == 0) ? 1.0f : phaseTime / param.Data._camApproachTime;
                    t = Mathf.Clamp01(t);
                    float k = param.Data._camApproachCurve.Evaluate(t);

                    // パックマンからカメラに対して線形補間をかける
                    Vector3 pos = GetLookatPoint() - _relayPos;
                    // _camApproachDist is the fraction of the way from _relayPos to the look-at
                    // point: relay (0,0,-10), look-at (0,0,0) and 0.3 give (0,0,-7).
                    pos *= param.Data._camApproachDist;
                    pos += _relayPos;

                    _targetPos = pos;
                    moveToPos = Vector3.Lerp(_relayPos, pos, k);
                    break;
                }
            case CameraData.CameraMoveType.MOVE_TO_POSITION:
                {
                    float t = (param.Data._camMoveToPosTime == 0) ? 1.0f : phaseTime / param.Data._camMoveToPosTime;
                    t = Mathf.Clamp01(t);
                    float k = param.Data._camMoveToPosCurve.Evaluate(t);

                    // Fixed destination; the camera moves from _relayPos to _camMoveToPos.
                    _targetPos = param.Data._camMoveToPos;
                    moveToPos = Vector3.Lerp(_relayPos, param.Data._camMoveToPos, k);
                    break;
                }
            case CameraData.CameraMoveType.MOVE_TO_RELATIVE_POS:
                {
                    float t = (param.Data._camMoveToRelPosTime == 0) ? 1.0f : phaseTime / param.Data._camMoveToRelPosTime;
                    t = Mathf.Clamp01(t);
                    float k = param.Data._camMoveToRelPosCurve.Evaluate(t);

                    Vector3 dir = GetLookatPoint() - _relayPos;
                    // Builds a rotation whose forward axis points from _relayPos to the look-at
                    // point, so the z component of _camMoveToRelPos moves the camera along that
                    // line of sight.
                    Quaternion lookRot = Quaternion.FromToRotation(Vector3.forward, dir);

                    Vector3 relPos = lookRot * param.Data._camMoveToRelPos;

                    _targetPos = _relayPos + relPos;
                    moveToPos = Vector3.Lerp(_relayPos, _targetPos, k);
                    break;
                }
            case CameraData.CameraMoveType.ROTATE:
                {
                    float t = (param.Data._camRotateTime == 0) ? 1.0f : phaseTime / param.Data._camRotateTime;
                    t = Mathf.Clamp01(t);
                    float k = param.Data._camRotateCurve.Evaluate(t);

                    // Orbits the look-at point. The offset from the look-at point to _relayPos is
                    // rotated by _camRotateEuler scaled by k, so the distance stays the same; k =
                    // 0.5 with (0,90,0) turns it 45 degrees about the y axis.
                    Vector3 euler = Vector3.Lerp(Vector3.zero, param.Data._camRotateEuler, k);

                    Quaternion rot = Quaternion.identity;
                    rot.eulerAngles = euler;

                    Vector3 relPos = _relayPos - GetLookatPoint();

                    relPos = rot * relPos;

                    moveToPos = GetLookatPoint() + relPos;
                    break;
                }
            case CameraData.CameraMoveType.ROTATE_AND_CLOSER:
                {
                    float t = (param.Data._camRotateTime == 0) ? 1.0f : phaseTime / param.Data._camRotateTime;
                    t = Mathf.Clamp01(t);
                    float k = param.Data._camRotateCurve.Evaluate(t);

                    Vector3 euler = Vector3.Lerp(Vector3.zero, param.Data._camRotateEuler, k);

                    Quaternion rot = Quaternion.identity;
                    rot.eulerAngles = euler;

                    Vector3 relPos = _relayPos - GetLookatPoint();

                    relPos = rot * relPos;

                    // This t is not clamped, and the clamp is applied after the curve instead.
                    // An approach time of 0 jumps straight to the end.
                    t = (param.Data._camApproachTime == 0) ? 1.0f : phaseTime / param.Data._camApproachTime;
                    k = param.Data._camApproachCurve.Evaluate(t);
                    k = Mathf.Clamp01(k);

                    // Shortens the rotated offset by the fraction _camApproachDist times k. A
                    // length of 10, a fraction of 0.3 and k = 1 give 7, and a fraction of 1 with k
                    // = 1 puts the camera on the look-at point.
                    float dist = relPos.magnitude - relPos.magnitude * param.Data._camApproachDist * k;

                    moveToPos = GetLookatPoint() + relPos.normalized * dist;
                    break;
                }
        }


        return moveToPos;
    }

    /// <summary>
    /// 視野角を算出
    /// </summary>
    protected float CalcViewPers(CameraInfo param)
    {
        // Blends from _beginPers to _camViewPers: 60 to 40 with k = 0.5 gives (40 - 60) * 0.5 + 60
        // = 50.
        float localTime = _timer.GetTime();
        float t = (_cameraInfo.Data._camViewPersTime == 0) ? 1.0f : localTime / _cameraInfo.Data._camViewPersTime;
        t = Mathf.Clamp01(t);
        float k = _cameraInfo.Data._camViewPersCurve.Evaluate(t);
        float viewPers = (_cameraInfo.Data._camViewPers - _beginPers) * k + _beginPers;

        return viewPers;
    }

    /// <summary>
    /// フェーズ0
    /// デフォルト動作
    /// </summary>
    protected CCameraIF.CAM_STATE Execute05(float timeSec)
    {
        // Default step: runs the shared phase logic with this camera's own CameraInfo.
        return ExecuteCommon(_cameraInfo, timeSec);
    }

    /// <summary>
    /// フェーズ共通処理
    /// </summary>
    protected CCameraIF.CAM_STATE ExecuteCommon(CameraInfo param, float timeSec)
    {
        // With no param or no Pacman, nothing is set and the camera keeps its last pose while
        // reporting kRUNNING.
        PacmanCharacter pac = GameFramework.Instance.GetPacman() as PacmanCharacter;

        if (param != null && pac != null)
        {
            float localTime = _timer.GetTime();
            float phaseTime = _phaseTimer.GetTime();

            switch (_phase)
            {
                case 0:
                case 1:
                {
                    //デフォルトカメラをベースに補填
                    if (!_isEatGhost &&
                        param.Data._camNotMoveInJump)
                    {
                        // Copies the raw POV from CameraManager, aims at its look-at point and
                        // turns the slant adjustment off. This path ignores the timers, returns at
                        // once, and is skipped after a ghost has been eaten.
                        CCameraPOV cameraPOV = CameraManager.Instance.GetPOV();

                        SetLocalPosition(cameraPOV.RawPOV.localPosition);
                        SetLookatPoint(cameraPOV.RawPOV.lookAtPos);
                        Vector3 pos = GetLookatPoint() - GetLocalPosition();
                        Quaternion qua = Quaternion.LookRotation(pos);
                        SetRotation(qua.eulerAngles);
                        SetViewPers(cameraPOV.RawPOV.viewPers);
                        _isApplySlantParam = false;
                        return CCameraIF.CAM_STATE.kRUNNING;
                    }

                    _isApplySlantParam = true;
                    // The position is computed before the look-at point; phase 1 then replaces the
                    // position using the look-at point just set.
                    Vector3 camPos = CalcCameraPos(param);
                    SetLocalPosition(camPos);

                    Vector3 lookat = CalcLookAtPoint(param);
                    SetLookatPoint(lookat);

                    if (_phase == 1)
                    {
                        Vector3 closerCamPos = CalcMoveToCamPos(param);
                        SetLocalPosition(closerCamPos);
                    }

                    // The rotation is derived only after both points are final, so the camera
                    // faces the look-at point.
                    Vector3 dir = GetLookatPoint() - GetLocalPosition();
                    Quaternion q = Quaternion.LookRotation(dir);
                    SetRotation(q.eulerAngles);
                    // Unlike the helpers, the clamp is applied after the curve.
                    float t = (param.Data._camViewPersTime == 0) ? 1.0f : localTime / param.Data._camViewPersTime;
                    float k = param.Data._camViewPersCurve.Evaluate(t);
                    k = Mathf.Clamp01(k);
                    float viewPers = (param.Data._camViewPers - _beginPers) * k + _beginPers;
                    SetViewPers(viewPers);
                    break;
                }
                case 2:
                case 3:
                {
                    _isApplySlantParam = true;
                    //着地の補填フェーズ
                    //t段階式の補填仕様です
                    CCameraGameDirector.MODE mode = CameraManager.Instance.GameDirector.GetInitialCameraMode();
                    CCamera cam = CameraManager.Instance.GameDirector.GetCamera(mode);

                    // Position, look-at and field of view each use their own time and curve, with
                    // ratio phaseTime over that time, so 10 of 20 gives 0.5. The ratio itself is
                    // not clamped, but k is.
                    float localTimeDash = phaseTime / param.Data._camLandingTransTime;
                    float k = param.Data._camLandingPosCurve.Evaluate(localTimeDash);
                    k = Mathf.Clamp01(k);
                    Vector3 worldPos = Vector3.Lerp(_beginPos, cam.GetLocalPosition(), k);
                    SetLocalPosition(worldPos);

                    float lookAtTimeDash = phaseTime / param.Data._camLandingLookAtPosTransTime;
                    k = param.Data._camLandingLookAtPosCurve.Evaluate(lookAtTimeDash);
                    k = Mathf.Clamp01(k);
                    Vector3 lookAtPos = Vector3.Lerp(_beginLookAtPos, cam.GetLookatPoint(), k);
                    SetLookatPoint(lookAtPos);

                    Vector3 dir = GetLookatPoint() - GetLocalPosition();
                    Quaternion q = Quaternion.LookRotation(dir);
                    SetRotation(q.eulerAngles);

                    float viewPersTimeDash = phaseTime / param.Data._camLandingViewPersTime;
                    k = param.Data._camLandingViewPersCurve.Evaluate(viewPersTimeDash);
                    k = Mathf.Clamp01(k);
                    float viewPers = (cam.GetViewPers() - _beginPers) * k + _beginPers;
                    SetViewPers(viewPers);

                    // kEND comes only when all three ratios reach 1, so the longest of the three
                    // times decides the end; Execute then returns the director to its initial
                    // mode.
                    if (localTimeDash >= 1.0f && lookAtTimeDash >= 1.0f && viewPersTimeDash >= 1.0f)
                    {
                        return CCameraIF.CAM_STATE.kEND;
                    }

                    break;
                }
            }
        }

        return CCameraIF.CAM_STATE.kRUNNING;
    }
}
