using System;

using UnityEngine;

using PCE2;
using PCE2.MapFunctions;

public class StatePacmanSerialEat3DSp : StatePacmanBase
{
    int _trainCountLimit = 10;

    protected ExecuteFunc[] _execTbl;
    protected ExecuteFunc[] _execTbl2;
    protected ExecuteFunc _execFunc;

    Vector3 _dirVec = Vector3.zero;
    protected SerialEatJumpUpData _jumpUpData;
    protected SerialEatWorkingData _workingData;
    protected SerialEatLandingData _landingData;
    int _trainCount;

    Vector3 _beginPos;
    Vector3 _endPos;
    Vector3 _flyEndPos;
    int _phase;
    float _flyHeight;
    float _flyTime;
    float _landTime;
    protected CountTimer _phaseTimer = new CountTimer(false);
    protected CountTimer _phaseTimer2 = new CountTimer(false);
    int _autoEatEndTime;
    bool _isEnableEat;
    bool _isVibrateWorking;
    bool _isAchievementChecked;

    float _eatDistance;
    float _curDistance;
    float _lastSpeed = 0.0f;
    float _eatEndTime = 0.0f;
    Vector3 _afterEatTargetPos = Vector3.zero;

    public StatePacmanSerialEat3DSp()
    {
        _modeCnt.Reset(false);
        _execTbl = new ExecuteFunc[]{
            Exec00,
            Exec01,
            Exec02,
            Exec03,
            Exec04,
        };
        _execTbl2 = new ExecuteFunc[]
        {
            Exec10,
        };
    }

    public override void Init()
    {
        // 被弾をリセットします.
        Pacman.Hit.Reset();
        if (Singleton<Property>.Instance.GameSetting.GetGameModeSetting().IsDigDugSkin())
        {
            Pacman.ModelScale = Vector3.one;
        }

        // 3Dモデルを表示します.
        Pacman.SetModelMode3D();
        Pacman.Model.SetCommonAction(PCE2.Pacman.Animation.PacmanCommonActionList.AirLaunch_01);

        // コンボ数をアチーブメントに送ります.
        _trainCount = this.GetTrainGhostNum();
        if (_trainCount >= 30 && !Singleton<Property>.Instance.ReplayParam.IsReplayMode())
        {
            Framework.Instance.currentUserProfile.HeroStats.SendCombo30();
        }

        // 遷移処理を初期化します.
        if (IsUseSerialEatSettingParam() == true)
        {
            // SerialEatSettingParamの設定を使う場合は関数を変える.
            _execFunc = _execTbl2[0];
        }
        else
        {
            // AnimationSettingParamの設定を使う場合はスペシャル用の設定から関数を変える.
 
            SerialEatSetParam setParam = GetSerialEatSetParam();
            _execFunc = _execTbl[setParam._execId];
        }
        _execFunc(true, null);

        _modeCnt.Reset(true);
        _isAchievementChecked = false;

        if (null != Pacman.Model)
        {
            GameObject effectNode = Pacman.Model.Model;
            Transform effectPivot = Pacman.Model.GetEffectPivot();
            if (effectPivot != null)
            {
                effectNode = effectPivot.gameObject;
            }

            GameFramework.Instance.EffectGenerator.CreateEffect(Effect.EffectID.PACMAN_TRAIL, effectNode.transform);
        }

        MapObject mapObj = GameFw.GetCurrentMapObj();
        if (mapObj != null)
        {
            mapObj.ShowGhostPass(false);
        }
    }

    public override void Update()
    {
        TrainObject target = Pacman.GetSerialEatTgtTrain();
        // トレインが消えてるなら通常状態へ遷移
        if (target == null)
        {
            GameFw.Notify(GameFramework.NotifyLabel.SERIAL_EAT_END);
            Pacman.StateCtrl.SetNextState(PacmanState.kNormal);
            return;
        }

        GhostCharacterBase tgtGhost = target.GetEatableHeadGhost();

        bool isEnd = _execFunc.Invoke(false, tgtGhost);

        PlayInfo.ExtendPowerup(1);
        _modeCnt.Update();
        _phaseTimer.Update();

        if (isEnd)
        {
            PlayInfo.ScoreMng.NotifyEndSerialEat3DSp(Pacman.Pos);
            GameFw.GetSerialEatUtil().EndSpSerialEat();
            GameFw.Notify(GameFramework.NotifyLabel.SERIAL_EAT_END);
            Pacman.StateCtrl.SetNextState(PacmanState.kNormal);
            MapObject mapObj = GameFw.GetCurrentMapObj();
            if (mapObj != null)
            {
                Pacman.Pos = mapObj.GetPos(mapObj.GetPacmanHomeBlockPos());
            }
        }
    }

    public override void Term()
    {
        Pacman.PosZ = 0f;
        Pacman.SetSerialEatTgtTrain(null);
        Pacman.Stop();
        GameFramework.Instance.EffectGenerator.StopEffect(Effect.EffectID.PACMAN_TRAIL);

        if (null != Pacman.Model)
        {
            Transform effectPivot = Pacman.Model.GetEffectPivot();
            if (effectPivot != null)
            {
                Singleton<EffectGenerator>.Instance.CreateEffect(Effect.EffectID.PACMAN_LANDING, null, effectPivot.position);
            }
        }
        Pce2Input.SetVibrate(Pce2Input.VibrateType.SERIAL_EAT_LANDING);

        QuestController.NotifyEatGhostLeader();
    }

    private bool IsUseSerialEatSettingParam()
    {

       return true;
    }

    protected AnimationSettingParam GetAnimParam()
    {
        return Framework.Instance.GetAnimationSettingParam();
    }
    protected int GetTrainGhostNum()
    {
        SerialEatUtil util = GameFramework.Instance.GetSerialEatUtil();
        int ghostNum = util.GetTrainRemainNum();
        return ghostNum;
    }
    protected float GetTrainDistance()
    {
        SerialEatUtil util = GameFw.GetSerialEatUtil();
        TrainObject target = Pacman.GetSerialEatTgtTrain();
        TrainController trainContorller = target.GetTrainController();
        int num = trainContorller.GetGameObjectNum();
        float dist = util.GetDistance();
        Vector3 pacmanPos = Pacman.Pos;
        for (int i = num - 1; i >= 0; --i)
        {
            GhostCharacterBase ghost = trainContorller.GetGameObject(i) as GhostCharacterBase;

            if (ghost is MinionsCharacter && (ghost.CurrState == GhostState.kSerialEat3DSp))
            {
                Vector3 ghostPos = util.GetGhostPos(ghost.GetTrainIndex());
                dist += (ghostPos - pacmanPos).magnitude;
                break;
            }
        }
#if UNITY_EDITOR
        Debug.Log("dist = " + dist);
#endif
        return dist;
    }

    /// <summary>
    /// ジャンプの高さを取得します.
    /// </summary>
    /// <returns>ジャンプの高さ</returns>
    public float GetFlyHeight()
    {
        return _flyHeight;
    }

    /// <summary>
    /// ジャンプ中の時間を取得します.
    /// </summary>
    /// <returns>ジャンプ中の時間</returns>
    public float GetFlyTime()
    {
        return _flyTime;
    }

    /// <summary>
    /// 着地中の時間を取得します.
    /// </summary>
    /// <returns>着地中の時間</returns>
    public float GetLandTime()
    {
        return _landTime;
    }

    /// <summary>
    /// 飛ぶ前の座標を取得します.
    /// </summary>
    /// <returns>飛ぶ前の座標</returns>
    public Vector3 GetBeginPos()
    {
        return _beginPos;
    }

    /// <summary>
    /// 着地点の座標を取得します.
    /// </summary>
    /// <returns>着地点の座標</returns>
    public Vector3 GetEndPos()
    {
        return _endPos;
    }

    /// <summary>
    ///  animationSetting.asset から設定パラメータを取得。
    /// </summary>
    protected SerialEatSetParam GetSerialEatSetParam()
    {
        int stateId = GameFramework.Instance.GetSerialEatId();
        SerialEatSetParam setParam = GetAnimParam()._serialEatSpecialSetId[stateId];
        return setParam;
    }


    /// <summary>
    /// 指定方向に対して、モデルの正面が向くように回転を掛けます.
    /// </summary>
    /// <param name="dirVec"></param>
    protected void SetModelQuat(Vector3 dirVec)
    {
        Quaternion q = Quaternion.identity;
        Quaternion q2 = Quaternion.identity;
        q.SetFromToRotation(Vector3.up, Vector3.back);
        q2.SetFromToRotation(Vector3.left, dirVec);
        Pacman.ModelQuat = (q2 * q);
    }

    /// <summary>
    /// 食べ終わったあとの目標座標
    /// </summary>
    /// <returns>食べ終わったあとの目標座標</returns>
    protected Vector3 GetAfterEatTargetPos()
    {
        SerialEatUtil util = GameFramework.Instance.GetSerialEatUtil();
        Vector3 targetPos = Vector3.zero;
        switch (_workingData._pacmanAfterEatBasePos)
        {
            case SerialEatWorkingData.AfterEatTargetPos.CAMERA:
                {
                    CameraPOV cameraPOV = new CameraPOV();
                    CameraManager.Instance.GameDirector.GetCameraPOV(ref cameraPOV);
                    Vector3 posOffset = Vector3.zero;
                    posOffset = (cameraPOV.localPosition - Pacman.Pos) * 100.0f;
                    targetPos = cameraPOV.localPosition + posOffset;
                }
                break;
            case SerialEatWorkingData.AfterEatTargetPos.ORIGIN:
                targetPos = _workingData._pacmanAfterPos;
                break;
            case SerialEatWorkingData.AfterEatTargetPos.GHOST_POS:
                {
                    Vector3 posOffset = (util.GetEndPos() - util.GetFirstPos()) * 100.0f;
                    targetPos = util.GetEndPos() + posOffset;
                }
                break;
            case SerialEatWorkingData.AfterEatTargetPos.STRAIGHT:
                targetPos = Pacman.Pos + (_dirVec * 100.0f);
                break;
        }
        return targetPos;
    }

    public void NotifyGameEnd()
    {
        _isGameEnd = true;
    }
    bool _isGameEnd;

    private void Aim(Vector3 pos, float v, bool checkEat = true)
    {
        if (v == 0f)
        {
            return;
        }

        Vector3 curPos = Pacman.Pos;
        Vector3 tgtPos = pos;

        Vector3 diffVec = tgtPos - curPos;
        _dirVec = diffVec.normalized;
        Vector3 newPos = _dirVec * Mathf.Clamp(v, 0, diffVec.magnitude) + curPos;

        Pacman.Pos = newPos;
        if (checkEat)
        {
            bool isEat = Pacman.CheckSerialEatGhost(true, false, true);
            if (isEat)
            {
                CameraManager.Instance.Notify(CameraManager.NotifyLabel.EAT_GHOST);

                if (!_isVibrateWorking)
                {
                    Pce2Input.SetVibrate(Pce2Input.VibrateType.SERIAL_EAT);
                    _isVibrateWorking = true;
                }
            }
        }

    }


    private void Aim2(Vector3 tgtPos, float v, bool checkEat = true)
    {
        if (v != 0f)
        {
            Vector3 curPos = Pacman.Pos;

            Vector3 diffVec = tgtPos - curPos;
            _dirVec = diffVec.normalized;
            Vector3 newPos = _dirVec * v + curPos;

            Pacman.Pos = newPos;
        }
        if (checkEat)
        {
            bool isEat = Pacman.CheckSerialEatGhost(true, false, true);
            if (isEat)
            {
                CameraManager.Instance.Notify(CameraManager.NotifyLabel.EAT_GHOST);

                if (!_isVibrateWorking)
                {
                    Pce2Input.SetVibrate(Pce2Input.VibrateType.SERIAL_EAT);
                    _isVibrateWorking = true;
                }

                SerialEatUtil util = GameFramework.Instance.GetSerialEatUtil();
                int trainNum = util.GetTrainRemainNum();
                util.SetTrainRemainNum(Math.Max(0, trainNum - 1));

        
            }
        }
    }
    private bool Exec00(bool isInit, GhostCharacterBase tgtGhost)
    {

        bool isEnd = false;
        AnimationSettingParam param = GetAnimParam();
        if (isInit == true)
        {
            // 初期化.
            _flyTime = param._SerialEatSp00JumpTimePacman;
            _landTime = param._SerialEatSp00LandingTimePacman;
            _flyHeight = param._SerialEatSp00JumpHeight;

            _beginPos = Pacman.Pos;
            _autoEatEndTime = 0;
            MapObject mapObj = GameFw.GetCurrentMapObj();
            if (mapObj != null)
            {
                _endPos = mapObj.GetPos(mapObj.GetPacmanHomeBlockPos());
            }
            else
            {
                _endPos = Pacman.Pos;
            }

            _isEnableEat = false;
            _phase = 0;
        }
        else
        {
            // 更新.
            switch (_phase)
            {
                case 0: // 発射！！
                    float pacSpeed = Pacman.Speed * param._SerialEatSp00PacmanSpeedRate;
                    float t = Mathf.Clamp01(_modeCnt.GetTime() / _flyTime);
                    float weght = param._SerialEatSp00JumpAnimCurve.Evaluate(t);

                    // Pos.
                    Aim(Vector3.zero, pacSpeed, false);
                    Pacman.PosZ = _beginPos.z - (_flyHeight * weght);

                    // 回転.
                    Vector3 vec = new Vector3(0, 0, _beginPos.z - _flyHeight);
                    SetModelQuat(vec);

                    if (t >= 1f)
                    {
#if UNITY_EDITOR
                        CPlayInfo.putDebugLog(string.Format("入り -> 食べる \n"));
                        CPlayInfo.putDebugLog(string.Format("Pac ({0:F2}, {1:F2})\n", Pacman.Pos.x, Pacman.Pos.y));
#endif
                        CameraManager.Instance.Notify(CameraManager.NotifyLabel.JUMP_END);
                        _phase = 1;
                    }
                    break;
                case 1: // 食べまくり！！殺しんしゃい.
                    if (tgtGhost == null)
                    {
#if UNITY_EDITOR
                        CPlayInfo.putDebugLog(string.Format("食べるを中断！オバケが居なくなった。\n"));
#endif
                        CameraManager.Instance.Notify(CameraManager.NotifyLabel.EAT_LAST_GHOST);
                        _phase = 2;
                        _autoEatEndTime = _modeCnt.GetTime();
                        _beginPos = Pacman.Pos;

                        Pce2Input.StopVibrate();
                    }
                    else
                    {
                        // 食べるー.
                        float pacSp = Pacman.Speed * param._SerialEatSp00PacmanSpeedRate;
                        Pacman.Speed = GameFramework.Instance.GetGamePlayInfo().GetPacmanSpeed();

                        // [0,_trainCountLimit]の値を[1,0]にして、割合に治す。
                        int trainGhostNum = GetTrainGhostNum();
                        int ghostNum = Mathf.Clamp(_trainCount - trainGhostNum, 0, _trainCountLimit);
                        float rate = Mathf.Clamp((_trainCount > 0) ? ((float)ghostNum / (float)_trainCountLimit) : 1f, 0.01f, 1f);

                        // 割合に応じた速度にして、パックマンの速さに掛け合わす.
                        float p = param._SerialEatSp00SpeedUpPacman.Evaluate(rate);
                        pacSp *= p;

                        Aim(tgtGhost.Pos, pacSp);
                        SetModelQuat(tgtGhost.Pos - Pacman.Pos);
                    }
                    break;
                case 2: // ジャンプ待ち.

                    if ((_modeCnt.GetTime() - _autoEatEndTime) < param._SerialEatSp00WaitAfterEatTimePacman)
                    {
                        // 食べたとこを弱視する.
                    }
                    else
                    {
                        // 弱視中.
                        float t2 = 1f - Mathf.Clamp01((_modeCnt.GetTime() - _autoEatEndTime - param._SerialEatSp00WaitAfterEatTimePacman) / _landTime);

                        float weight2 = param._SerialEatSp00JumpAnimCurve.Evaluate(t2);
                        Vector3 diff = _endPos - _beginPos;
                        // Pos.
                        Pacman.PosX = _beginPos.x + (diff.x * (1f - t2));
                        Pacman.PosY = _beginPos.y + (diff.y * (1f - t2));

                        // Pos.
                        Pacman.PosZ = _endPos.z - (diff.z * weight2);

                        // 回転.
                        SetModelQuat(diff);
                    }

                    if ((_modeCnt.GetTime() - _autoEatEndTime) > (int)_landTime + (int)param._SerialEatSp00WaitAfterEatTimePacman)
                    {
                        CameraManager.Instance.Notify(CameraManager.NotifyLabel.LANDING);
                        _phase = 3;

                        isEnd = true;
                    }

                    break;
            }
        }

        return isEnd;
    }


    private bool Exec01(bool isInit, GhostCharacterBase tgtGhost)
    {
        bool isEnd = false;
        AnimationSettingParam param = GetAnimParam();
        PacmanCharacter pacman = (PacmanCharacter)GameFramework.Instance.GetPacman();
        if (isInit == true)
        {
            // 初期化.
            _flyTime = param._SerialEatSp01JumpTimePacman;
            _landTime = param._SerialEatSp01LandingTimePacman;
            _flyHeight = param._SerialEatSp01JumpHeight;

            _beginPos = pacman.Pos;
            _autoEatEndTime = 0;
            MapObject mapObj = GameFw.GetCurrentMapObj();
            if (mapObj != null)
            {
                _endPos = mapObj.GetPos(mapObj.GetPacmanHomeBlockPos());
            }
            else
            {
                _endPos = Pacman.Pos;
            }
            _isEnableEat = false;
            _phase = 0;
        }
        else
        {
            // 更新.
            switch (_phase)
            {
                case 0: // 発射！！
                    float pacSpeed = Pacman.Speed * param._SerialEatSp01PacmanSpeedRate;
                    float t = Mathf.Clamp01(_modeCnt.GetTime() / _flyTime);
                    float weght = param._SerialEatSp01JumpAnimCurve.Evaluate(t);

                    // Pos.
                    Aim(Vector3.zero, pacSpeed, false);
                    Pacman.PosZ = _beginPos.z - (_flyHeight * weght);

                    // 回転.
                    Vector3 vec = new Vector3(0, 0, _beginPos.z - _flyHeight);
                    SetModelQuat(vec);

                    if (t >= 1f)
                    {
#if UNITY_EDITOR
                        CPlayInfo.putDebugLog(string.Format("入り -> 食べる \n"));
                        CPlayInfo.putDebugLog(string.Format("Pac ({0:F2}, {1:F2})\n", Pacman.Pos.x, Pacman.Pos.y));
#endif
                        CameraManager.Instance.Notify(CameraManager.NotifyLabel.JUMP_END);
                        _phase = 1;
                    }
                    break;
                case 1: // 食べまくり！！殺しんしゃい.
                    if (tgtGhost == null)
                    {
#if UNITY_EDITOR
                        CPlayInfo.putDebugLog(string.Format("食べるを中断！オバケが居なくなった。\n"));
#endif
                        CameraManager.Instance.Notify(CameraManager.NotifyLabel.EAT_LAST_GHOST);
                        _phase = 2;
                        _autoEatEndTime = _modeCnt.GetTime();
                        _beginPos = pacman.Pos;

                        Pce2Input.StopVibrate();
                    }
                    else
                    {
                        // 食べるー.
                        float pacSp = Pacman.Speed * param._SerialEatSp01PacmanSpeedRate;
                        Pacman.Speed = GameFramework.Instance.GetGamePlayInfo().GetPacmanSpeed();

                        // [0,_trainCountLimit]の値を[1,0]にして、割合に治す。
                        int trainGhostNum = GetTrainGhostNum();
                        int ghostNum = Mathf.Clamp(_trainCount - trainGhostNum, 0, _trainCountLimit);
                        float rate = Mathf.Clamp((_trainCount > 0) ? ((float)ghostNum / (float)_trainCountLimit) : 1f, 0.01f, 1f);

                        // 割合に応じた速度にして、パックマンの速さに掛け合わす.
                        float p = param._SerialEatSp01SpeedUpPacman.Evaluate(rate);
                        pacSp *= p;

                        Aim(tgtGhost.Pos, pacSp);
                        SetModelQuat(tgtGhost.Pos - Pacman.Pos);
                    }
                    break;
                case 2: // ジャンプ待ち.

                    if ((_modeCnt.GetTime() - _autoEatEndTime) < param._SerialEatSp01WaitAfterEatTimePacman)
                    {
                        // 食べたとこを弱視する.
                    }
                    else
                    {
                        // 弱視中.
                        float t2 = 1f - Mathf.Clamp01((_modeCnt.GetTime() - _autoEatEndTime - param._SerialEatSp01WaitAfterEatTimePacman) / _landTime);

                        float weight2 = param._SerialEatSp01JumpAnimCurve.Evaluate(t2);
                        Vector3 diff = _endPos - _beginPos;
                        // Pos.
                        Pacman.PosX = _beginPos.x + (diff.x * (1f - t2));
                        Pacman.PosY = _beginPos.y + (diff.y * (1f - t2));

                        // Pos.
                        Pacman.PosZ = _endPos.z - (diff.z * weight2);

                        // 回転.
                        SetModelQuat(diff);
                    }

                    if ((_modeCnt.GetTime() - _autoEatEndTime) > (int)_landTime + (int)param._SerialEatSp01WaitAfterEatTimePacman)
                    {
                        CameraManager.Instance.Notify(CameraManager.NotifyLabel.LANDING);
                        _phase = 3;

                        isEnd = true;
                    }

                    break;
            }
        }
        return isEnd;
    }

    private bool Exec02(bool isInit, GhostCharacterBase tgtGhost)
    {
        bool isEnd = false;
        AnimationSettingParam param = GetAnimParam();
        PacmanCharacter pacman = (PacmanCharacter)GameFramework.Instance.GetPacman();
        if (isInit == true)
        {
            // 初期化.
            _flyTime = param._SerialEatSp02JumpTimePacman;
            _landTime = param._SerialEatSp02LandingTimePacman;
            _flyHeight = param._SerialEatSp02JumpHeight;

            _beginPos = pacman.Pos;
            _autoEatEndTime = 0;
            MapObject mapObj = GameFw.GetCurrentMapObj();
            if (mapObj != null)
            {
                _endPos = mapObj.GetPos(mapObj.GetPacmanHomeBlockPos());
            }
            else
            {
                _endPos = Pacman.Pos;
            }
            _isEnableEat = false;
            _phase = 0;
        }
        else
        {
            // 更新.
            switch (_phase)
            {
                case 0: // 発射！！
                    float pacSpeed = Pacman.Speed * param._SerialEatSp02PacmanSpeedRate;
                    float t = Mathf.Clamp01(_modeCnt.GetTime() / _flyTime);
                    float weght = param._SerialEatSp02JumpAnimCurve.Evaluate(t);

                    // Pos.
                    Aim(Vector3.zero, pacSpeed, false);
                    Pacman.PosZ = _beginPos.z - (_flyHeight * weght);

                    // 回転.
                    Vector3 vec = new Vector3(0, 0, _beginPos.z - _flyHeight);
                    SetModelQuat(vec);


                    if (t >= 1f)
                    {
#if UNITY_EDITOR
                        CPlayInfo.putDebugLog(string.Format("入り -> 食べる \n"));
                        CPlayInfo.putDebugLog(string.Format("Pac ({0:F2}, {1:F2})\n", Pacman.Pos.x, Pacman.Pos.y));
#endif
                        CameraManager.Instance.Notify(CameraManager.NotifyLabel.JUMP_END);
                        _phase = 1;
                    }
                    break;
                case 1: // 食べまくり！！殺しんしゃい.
                    if (tgtGhost == null)
                    {
#if UNITY_EDITOR
                        CPlayInfo.putDebugLog(string.Format("食べるを中断！オバケが居なくなった。\n"));
#endif
                        CameraManager.Instance.Notify(CameraManager.NotifyLabel.EAT_LAST_GHOST);
                        _phase = 2;
                        _autoEatEndTime = _modeCnt.GetTime();
                        _beginPos = pacman.Pos;

                        Pce2Input.StopVibrate();
                    }
                    else
                    {
                        // 食べるー.
                        float pacSp = Pacman.Speed * param._SerialEatSp02PacmanSpeedRate;
                        Pacman.Speed = GameFramework.Instance.GetGamePlayInfo().GetPacmanSpeed();
                        int trainGhostNum = GetTrainGhostNum();
                        int ghostNum = Mathf.Clamp(_trainCount - trainGhostNum, 0, _trainCountLimit);
                        float rate = Mathf.Clamp((_trainCount > 0) ? ((float)ghostNum / (float)_trainCountLimit) : 1f, 0.01f, 1f);
                        float p = param._SerialEatSp02SpeedUpPacman.Evaluate(rate);
                        pacSp *= p;

                        Aim(tgtGhost.Pos, pacSp);
                        SetModelQuat(tgtGhost.Pos - Pacman.Pos);
                    }
                    break;
                case 2: // ジャンプ待ち.

                    if ((_modeCnt.GetTime() - _autoEatEndTime) < param._SerialEatSp02WaitAfterEatTimePacman)
                    {
                        // 食べたとこを弱視する.
                    }
                    else
                    {
                        // 弱視中.
                        float t2 = 1f - Mathf.Clamp01((_modeCnt.GetTime() - _autoEatEndTime - param._SerialEatSp02WaitAfterEatTimePacman) / _landTime);

                        float weight2 = param._SerialEatSp02JumpAnimCurve.Evaluate(t2);
                        Vector3 diff = _endPos - _beginPos;
                        // Pos.
                        Pacman.PosX = _beginPos.x + (diff.x * (1f - t2));
                        Pacman.PosY = _beginPos.y + (diff.y * (1f - t2));

                        // Pos.
                        Pacman.PosZ = _endPos.z - (diff.z * weight2);

                        // 回転.
                        SetModelQuat(diff);
                    }

                    if ((_modeCnt.GetTime() - _autoEatEndTime) > (int)_landTime + (int)param._SerialEatSp02WaitAfterEatTimePacman)
                    {
                        CameraManager.Instance.Notify(CameraManager.NotifyLabel.LANDING);
                        _phase = 3;

                        isEnd = true;
                    }

                    break;
            }
        }
        return isEnd;
    }

    private bool Exec03(bool isInit, GhostCharacterBase tgtGhost)
    {
        bool isEnd = false;
        AnimationSettingParam param = GetAnimParam();
        PacmanCharacter pacman = (PacmanCharacter)GameFramework.Instance.GetPacman();
        if (isInit == true)
        {
            // 初期化.
            _flyTime = param._SerialEatSp03JumpTimePacman;
            _landTime = param._SerialEatSp03LandingTimePacman;
            _flyHeight = param._SerialEatSp03JumpHeight;

            _beginPos = pacman.Pos;
            _autoEatEndTime = 0;
            MapObject mapObj = GameFw.GetCurrentMapObj();
            if (mapObj != null)
            {
                _endPos = mapObj.GetPos(mapObj.GetPacmanHomeBlockPos());
            }
            else
            {
                _endPos = Pacman.Pos;
            }
            _isEnableEat = false;
            _phase = 0;
        }
        else
        {
            // 更新.
            switch (_phase)
            {
                case 0: // 発射！！
                    float pacSpeed = Pacman.Speed * param._SerialEatSp03PacmanSpeedRate;
                    float t = Mathf.Clamp01(_modeCnt.GetTime() / _flyTime);
                    float weght = param._SerialEatSp03JumpAnimCurve.Evaluate(t);

                    // Pos.
                    Aim(Vector3.zero, pacSpeed, false);
                    Pacman.PosZ = _beginPos.z - (_flyHeight * weght);

                    // 回転.
                    Vector3 vec = new Vector3(0, 0, _beginPos.z - _flyHeight);
                    SetModelQuat(vec);

                    if (t >= 1f)
                    {
#if UNITY_EDITOR
                        CPlayInfo.putDebugLog(string.Format("入り -> 食べる \n"));
                        CPlayInfo.putDebugLog(string.Format("Pac ({0:F2}, {1:F2})\n", Pacman.Pos.x, Pacman.Pos.y));
#endif
                        CameraManager.Instance.Notify(CameraManager.NotifyLabel.JUMP_END);
                        _phase = 1;
                    }
                    break;
                case 1: // 食べまくり！！殺しんしゃい.
                    if (tgtGhost == null)
                    {
#if UNITY_EDITOR
                        CPlayInfo.putDebugLog(string.Format("食べるを中断！オバケが居なくなった。\n"));
#endif
                        CameraManager.Instance.Notify(CameraManager.NotifyLabel.EAT_LAST_GHOST);
                        _phase = 2;
                        _autoEatEndTime = _modeCnt.GetTime();
                        _beginPos = pacman.Pos;

                        Pce2Input.StopVibrate();
                    }
                    else
                    {
                        // 食べるー.
                        float pacSp = Pacman.Speed * param._SerialEatSp03PacmanSpeedRate;
                        Pacman.Speed = GameFramework.Instance.GetGamePlayInfo().GetPacmanSpeed();
                        int trainGhostNum = GetTrainGhostNum();
                        int ghostNum = Mathf.Clamp(_trainCount - trainGhostNum, 0, _trainCountLimit);
                        float rate = Mathf.Clamp((_trainCount > 0) ? ((float)ghostNum / (float)_trainCountLimit) : 1f, 0.01f, 1f);
                        float p = param._SerialEatSp03SpeedUpPacman.Evaluate(rate);
                        pacSp *= p;

                        Aim(tgtGhost.Pos, pacSp);
                        SetModelQuat(tgtGhost.Pos - Pacman.Pos);
                    }
                    break;
                case 2: // ジャンプ待ち.

                    if ((_modeCnt.GetTime() - _autoEatEndTime) < param._SerialEatSp03WaitAfterEatTimePacman)
                    {
                        // 食べたとこを弱視する.
                    }
                    else
                    {
                        // 弱視中.
                        float t2 = 1f - Mathf.Clamp01((_modeCnt.GetTime() - _autoEatEndTime - param._SerialEatSp03WaitAfterEatTimePacman) / _landTime);

                        float weight2 = param._SerialEatSp03JumpAnimCurve.Evaluate(t2);
                        Vector3 diff = _endPos - _beginPos;
                        // Pos.
                        Pacman.PosX = _beginPos.x + (diff.x * (1f - t2));
                        Pacman.PosY = _beginPos.y + (diff.y * (1f - t2));

                        // Pos.
                        Pacman.PosZ = _endPos.z - (diff.z * weight2);

                        // 回転.
                        SetModelQuat(diff);
                    }

                    if ((_modeCnt.GetTime() - _autoEatEndTime) > (int)_landTime + (int)param._SerialEatSp03WaitAfterEatTimePacman)
                    {
                        CameraManager.Instance.Notify(CameraManager.NotifyLabel.LANDING);
                        _phase = 3;

                        isEnd = true;
                    }

                    break;
            }
        }
        return isEnd;
    }

    private bool Exec04(bool isInit, GhostCharacterBase tgtGhost)
    {

        bool isEnd = false;
        AnimationSettingParam param = GetAnimParam();
        PacmanCharacter pacman = (PacmanCharacter)GameFramework.Instance.GetPacman();
        if (isInit == true)
        {
            // 初期化.
            _flyTime = param._SerialEatSp04JumpTimePacman;
            _landTime = param._SerialEatSp04LandingTimePacman;
            _flyHeight = param._SerialEatSp04JumpHeight;

            _beginPos = pacman.Pos;
            _autoEatEndTime = 0;
            MapObject mapObj = GameFw.GetCurrentMapObj();
            if (mapObj != null)
            {
                _endPos = mapObj.GetPos(mapObj.GetPacmanHomeBlockPos());
            }
            else
            {
                _endPos = Pacman.Pos;
            }
            _isEnableEat = false;
            _phase = 0;
        }
        else
        {
            // 更新.
            switch (_phase)
            {
                case 0: // 発射！！
                    float pacSpeed = Pacman.Speed * param._SerialEatSp04PacmanSpeedRate;
                    float t = Mathf.Clamp01(_modeCnt.GetTime() / _flyTime);
                    float weght = param._SerialEatSp04JumpAnimCurve.Evaluate(t);

                    // Pos.
                    Aim(Vector3.zero, pacSpeed, false);
                    Pacman.PosZ = _beginPos.z - (_flyHeight * weght);

                    // 回転.
                    Vector3 vec = new Vector3(0, 0, _beginPos.z - _flyHeight);
                    SetModelQuat(vec);

                    if (t >= 1f)
                    {
#if UNITY_EDITOR
                        CPlayInfo.putDebugLog(string.Format("入り -> 食べる \n"));
                        CPlayInfo.putDebugLog(string.Format("Pac ({0:F2}, {1:F2})\n", Pacman.Pos.x, Pacman.Pos.y));
#endif
                        CameraManager.Instance.Notify(CameraManager.NotifyLabel.JUMP_END);
                        _phase = 1;
                    }
                    break;
                case 1: // 食べまくり！！殺しんしゃい.
                    if (tgtGhost == null)
                    {
#if UNITY_EDITOR
                        CPlayInfo.putDebugLog(string.Format("食べるを中断！オバケが居なくなった。\n"));
#endif
                        CameraManager.Instance.Notify(CameraManager.NotifyLabel.EAT_LAST_GHOST);
                        _phase = 2;
                        _autoEatEndTime = _modeCnt.GetTime();
                        _beginPos = pacman.Pos;

                        Pce2Input.StopVibrate();
                    }
                    else
                    {
                        // 食べるー.
                        float pacSp = Pacman.Speed * param._SerialEatSp04PacmanSpeedRate;
                        Pacman.Speed = GameFramework.Instance.GetGamePlayInfo().GetPacmanSpeed();
                        int trainGhostNum = GetTrainGhostNum();
                        int ghostNum = Mathf.Clamp(_trainCount - trainGhostNum, 0, _trainCountLimit);
                        float rate = Mathf.Clamp((_trainCount > 0) ? ((float)ghostNum / (float)_trainCountLimit) : 1f, 0.01f, 1f);
                        float p = param._SerialEatSp04SpeedUpPacman.Evaluate(rate);
                        pacSp *= p;

                        Aim(tgtGhost.Pos, pacSp);
                        SetModelQuat(tgtGhost.Pos - Pacman.Pos);
                    }
                    break;
                case 2: // ジャンプ待ち.

                    if ((_modeCnt.GetTime() - _autoEatEndTime) < param._SerialEatSp04WaitAfterEatTimePacman)
                    {
                        // 食べたとこを弱視する.
                    }
                    else
                    {
                        // 弱視中.
                        float t2 = 1f - Mathf.Clamp01((_modeCnt.GetTime() - _autoEatEndTime - param._SerialEatSp04WaitAfterEatTimePacman) / _landTime);

                        float weight2 = param._SerialEatSp04JumpAnimCurve.Evaluate(t2);
                        Vector3 diff = _endPos - _beginPos;
                        // Pos.
                        Pacman.PosX = _beginPos.x + (diff.x * (1f - t2));
                        Pacman.PosY = _beginPos.y + (diff.y * (1f - t2));

                        // Pos.
                        Pacman.PosZ = _endPos.z - (diff.z * weight2);

                        // 回転.
                        SetModelQuat(diff);
                    }

                    if ((_modeCnt.GetTime() - _autoEatEndTime) > (int)_landTime + (int)param._SerialEatSp04WaitAfterEatTimePacman)
                    {
                        CameraManager.Instance.Notify(CameraManager.NotifyLabel.LANDING);
                        _phase = 3;

                        isEnd = true;
                    }

                    break;
            }
        }
        return isEnd;
    }

    /// <summary>
    /// 遷移期間のコントロールを行います.
    /// </summary>
    /// <param name="isInit">初期化と更新のフラグ</param>
    /// <param name="tgtGhost">食べるターゲットのゴースト</param>
    /// <returns>続けるときはfalse、終わるときはtrue</returns>
    private bool Exec10(bool isInit, GhostCharacterBase tgtGhost)
    {
        bool isEnd = false;

        AnimationSettingParam param = GetAnimParam();
        PacmanCharacter pacman = (PacmanCharacter)GameFramework.Instance.GetPacman();

        if (_isGameEnd)
        {
            _phase = 99;
        }


        if (isInit == true)
        {
            // 初期化.
            SerialEatUtil util = GameFramework.Instance.GetSerialEatUtil();
            _jumpUpData = util.GetCurPacmanJumpUpData();
            _workingData = util.GetCurWorkingData();
            _landingData = util.GetCurLandingData();
            _flyTime = _jumpUpData._jumpUpTime;
            _landTime = _landingData._landingTime;

            _beginPos = pacman.Pos;
            switch (_workingData._pacmanBasePos)
            {
                case SerialEatWorkingData.BasePosition.PACMAN_RELATIVE:
                    _flyEndPos = Pacman.Pos + _workingData._pacmanJumpUpPos;
                    break;
                case SerialEatWorkingData.BasePosition.ORIGIN_POSITION:
                    _flyEndPos = _workingData._pacmanJumpUpPos;
                    break;
            }

            MapObject mapObj = GameFw.GetCurrentMapObj();
            if (mapObj != null)
            {
                _endPos = mapObj.GetPos(mapObj.GetPacmanHomeBlockPos());
            }
            else
            {
                _endPos = Pacman.Pos;
            }
            _isEnableEat = false;

            _phaseTimer.Reset(true);
            _phase = 0;
#if UNITY_EDITOR
            CPlayInfo.putDebugLog(string.Format("対象ID : {0:D3}\n", util.GetTargetId()));
            CPlayInfo.putDebugLog(string.Format("入り で食べられる個数 : {0}\n", util.GetTrainRemainNum()));
#endif
        }
        else
        {
            // 更新.
            switch (_phase)
            {
                case 0: // 発射！！

                    if (_modeCnt.GetTime() >= _flyTime)
                    {
                        // ジャンプ時間が経過したら飛ぶのを終了
                        Pacman.Pos = _flyEndPos;
                        _eatDistance = GetTrainDistance();
                        CameraManager.Instance.Notify(CameraManager.NotifyLabel.JUMP_END);
#if UNITY_EDITOR
                        CPlayInfo.putDebugLog(string.Format("入り -> 食べる \n"));
                        CPlayInfo.putDebugLog(string.Format("終わった時間 {0:F2} / やっぱり {1:F2}\n", _modeCnt.GetTime(), _flyTime));
                        CPlayInfo.putDebugLog(string.Format("Pac ({0:F2}, {1:F2})\n", Pacman.Pos.x, Pacman.Pos.y));
#endif
                        Pacman.Model.SetCommonAction(PCE2.Pacman.Animation.PacmanCommonActionList.AirEating_01);
                        _phaseTimer.Reset(true);
                        _phase = 1;
                    }
                    else
                    {
                        float flyT = Mathf.Clamp01(_modeCnt.GetTime() / _flyTime);
                        float weght = _jumpUpData._jumpUpCurve.Evaluate(flyT);

                        // Pos.
                        Pacman.Pos = Vector3.Lerp(_beginPos, _flyEndPos, weght);

                        // オバケ向く処理
                        SerialEatUtil curUtil = GameFramework.Instance.GetSerialEatUtil();
                        int index = curUtil.GetFirstGhostIndex();
                        TrainObject target = Pacman.GetSerialEatTgtTrain();
                        TrainController trainContorller = target.GetTrainController();
                        GhostCharacterBase ghost = trainContorller.GetGameObject(index) as GhostCharacterBase;
                        if (ghost != null)
                        {
                            Vector3 diff = Vector3.zero;
                            diff = ghost.Pos - Pacman.Pos;
                            float absX = Mathf.Abs(diff.x);
                            float absY = Mathf.Abs(diff.y);
                            if (absX > 0.1f || absY > 0.1f)
                            {
                                // 回転.
                                Vector3 newRot = Vector3.zero;
                                if (absX > absY)
                                {
                                    if (diff.x > 0)
                                    {
                                        newRot.y = 180.0f;
                                    }
                                    else
                                    {
                                        newRot.y = 0.0f;
                                    }
                                }
                                else
                                {
                                    if (diff.y > 0)
                                    {
                                        newRot.y = 90.0f;
                                    }
                                    else
                                    {
                                        newRot.y = 270.0f;
                                    }
                                }

                                Quaternion ghostRot = Quaternion.identity;
                                ghostRot.eulerAngles = newRot;
                                Quaternion mapRot = Quaternion.identity;
                                mapRot.eulerAngles = GameFramework.Instance.GetWorldRotation();

                                Quaternion baseModelQ = Quaternion.identity;
                                baseModelQ.SetFromToRotation(Vector3.up, Vector3.back);
                                Pacman.ModelQuat = (baseModelQ * mapRot * ghostRot);
                            }
                        }


                    }
                    break;

                case 1: // 食べる

                    bool isEatState = (_phaseTimer.GetTime() > _workingData._serialEatTime);
                    if (isEatState)
                    {
                        if (tgtGhost != null)
                        {
                            // 食べる時間が過ぎた場合、残ったオバケを食べられた状態にします.
                            TrainObject tagTrain = Pacman.GetSerialEatTgtTrain();
                            TrainController trainContorller = tagTrain.GetTrainController();
                            for (int i = trainContorller.GetGameObjectNum() - 1; i >= 0; --i)
                            {
                                GhostCharacterBase ghost = trainContorller.GetGameObject(i) as GhostCharacterBase;
                                if (ghost != null && ghost.CurrState == GhostState.kSerialEat3DSp)
                                {
                                    ghost.Notify(NotifyMessage.Eaten, 3);
                                }
                            }
                        }

                        Exec10_SetPhase(3);
                    }
                    else
                    {
                        int trainGhostNum = GetTrainGhostNum();
                        float ghostNumRate = (float)(_trainCount - trainGhostNum) / (float)_trainCount;
                        ghostNumRate = Mathf.Clamp01(ghostNumRate);
                        float rate = _workingData._pacmanSpeedRateCurve.Evaluate(ghostNumRate);
                        float speed = _workingData._pacmanSpeedBase * rate;

                        Vector3 eatGhostPos = Vector3.zero;
                        if (tgtGhost != null)
                        {
                            _eatEndTime = 0.0f;

                            
                            eatGhostPos = tgtGhost.Pos;

                            SerialEatUtil util = GameFramework.Instance.GetSerialEatUtil();
                            SerialEatUtil.GhostPos pos = util.GetGhostPosParam(tgtGhost.GetTrainIndex());
                            if (pos != null && pos._warpType != SerialEatUtil.GhostPos.WarpType.NONE)
                            {
                                Pacman.Pos = tgtGhost.Pos;
                                speed = 0.0f;
                            }
                            else
                            {
                                // WARPモードだと、Lessの速度が変なのでワープのときはスピードをあげない。
                                _lastSpeed = speed;
                            }


                            float diffDistance = (eatGhostPos - Pacman.Pos).magnitude;

                            if (speed > diffDistance)
                            {
                                speed = diffDistance; 
                        
                            }


                        }
                        else
                        {
                            _phase = 2;
                            _autoEatEndTime = _modeCnt.GetTime();
                            _beginPos = pacman.Pos;

                            _phaseTimer.Reset(true);

                            break;
                        }

                        Aim2(eatGhostPos, speed);
                        SetModelQuat(_dirVec);
                    }
                    break;
                case 2: // クリア後の移動
                    if (_phaseTimer.GetTime() <= 1)
                    {
                        CameraManager.Instance.Notify(CameraManager.NotifyLabel.EAT_LAST_GHOST);

                        Pce2Input.StopVibrate();
                        _afterEatTargetPos = GetAfterEatTargetPos();
                    }

                    Vector3 targetPos = Vector3.zero;
                    targetPos = _afterEatTargetPos;

                    float t = 1.0f;
                    if (_workingData._pacmanAfterTime > 0.0f)
                    {
                        t = Mathf.Clamp01(_phaseTimer.GetTime() / _workingData._pacmanAfterTime);
                    }
                    float speedRate = _workingData._pacmanAfterSpeedCurve.Evaluate(t);

                    float speed2 = _lastSpeed * speedRate;

                    
                    Aim2(targetPos, speed2, false);
                    SetModelQuat(_dirVec);

                    // 終了判定
                    Vector3 vs = GameFramework.Instance.CalcSlantPos(pacman.Pos);
                    bool isOut = false;
                    if (t >= 1.0f)
                    {
                        isOut = true;
                    }
                    if (isOut == false)
                    {
                        CameraPOV pov = new CameraPOV();
                        CameraManager.Instance.GameDirector.GetCameraPOV(ref pov);
                        Vector3 vec1 = Vector3.zero;
                        vec1 = pov.lookAtPos - pov.localPosition;
                        vec1.Normalize();
                        Vector3 vec2 = Vector3.zero;
                        vec2 = vs - pov.localPosition;
                        vec2.Normalize();
                        float result = Vector3.Dot(vec1, vec2);
                        if (result < 0.0f)
                        {
                            isOut = true;
                        }
                    }
                    if (isOut == false)
                    {
                        Camera camera = BellaZaSet.Instance.FindCamera(BellaZaSet.CameraLabel.CHARA);
                        if (camera != null)
                        {
                            // メインカメラ基準ビューポート座標.
                            Vector3 viewPos = camera.WorldToViewportPoint(vs);
                            if ((viewPos.x < 0f) || (1f < viewPos.x) || (viewPos.y < 0f) || (1f < viewPos.y))
                            {
                                if (_phaseTimer2.IsStop() == true)
                                {
                                    _phaseTimer2.Reset(true);
                                }
                                if (_phaseTimer2.GetTime() >= _workingData._pacmanOutViewportTime)
                                {
                                    isOut = true;
                                }
                                _phaseTimer2.Update();
                            }
                        }
                    }
                    if (isOut == true)
                    {
                        Exec10_SetPhase(3);
                    }

                    break;
                case 3: // 終わり.

                    if ((Singleton<EffectGenerator>.Instance.GetActiveEffectNum(Effect.EffectID.PACMAN_TRAIL) == 0)
                        && (_phaseTimer.GetTime() >= 2 && null != Pacman.Model))
                    {
                        Singleton<EffectGenerator>.Instance.CreateEffect(Effect.EffectID.PACMAN_TRAIL, Pacman.Model.GetEffectPivot());
                    }


                    // 時間経過した場合
                    if (_phaseTimer.GetTime() >= _landingData._landingTime)
                    {
                        Pacman.Pos = _endPos;
                        CameraManager.Instance.Notify(CameraManager.NotifyLabel.LANDING);
                        _phase = 3;

                        isEnd = true;
                    }
                    else
                    {
                        float landT = Mathf.Clamp01((float)_phaseTimer.GetTime() / (float)_landingData._landingTime);
                        Vector3 diff2 = _endPos - _beginPos;

                        Pacman.Pos = _beginPos + (diff2 * landT);
                        // 回転.
                        SetModelQuat(diff2);
                    }
                    break;
                case 99:
                    Pacman.ModelQuat = Pacman.ModelQuat;
                    break;
            }
        }

        return isEnd;
    }

    protected void Exec10_SetPhase(int newPhase)
    {
        PacmanCharacter pacman = (PacmanCharacter)GameFramework.Instance.GetPacman();

        if (newPhase == 3)
        {
            CameraManager.Instance.Notify(CameraManager.NotifyLabel.EAT_TIME_END);
            _phase = 3;
            _autoEatEndTime = _modeCnt.GetTime();

            // トレイルを削除して着地のエフェクトを出す.
            Singleton<EffectGenerator>.Instance.StopEffect(Effect.EffectID.PACMAN_TRAIL, null, true);

            Vector3 pos = pacman.Pos;
            pos.x = Mathf.Clamp(pos.x, -31, 31);
            pos.y = Mathf.Clamp(pos.y, -15, 15);
            pos.z = _landingData._landingPosZ;
            pacman.Pos = pos;
            _beginPos = pacman.Pos;

            _phaseTimer.Reset(true);

            Pacman.Model.SetCommonAction(PCE2.Pacman.Animation.PacmanCommonActionList.AirLanding_01);
        }

        _phase = newPhase;
    }

    protected delegate bool ExecuteFunc(bool isInit, GhostCharacterBase tgtGhost);
}
