/*
 * Runs a single ghost that roams the map without joining a train. The constructor installs a state
 * table whose attribute flags drive the hit, eat, turn and model queries. Notify turns game
 * messages into state requests. Each frame the speed and the target position are derived from
 * Pacman, the ghost's colour and its mode. SelectTurnDirection then picks the direction that
 * brings it closest to that target. StorePosToModel keeps the registered GhostModel's look in line
 * with the current state.
 */
using UnityEngine;
using System.Collections.Generic;
using PCE2;
using CharacterModel = PCE2.CharacterModel;
using Define = PCE2.Define;



// 普通のゴースト.
public class GhostStrayCharacter : GhostCharacterBase {
    /// <summary>
    /// Colour variant. It selects the model, the home offset, the territory quadrant and the
    /// chase-target rule.
    /// </summary>
    protected ColorType _colorType;
    /// <summary>
    /// Why the ghost is heading to the nest: kMiss after Pacman dies, kPowerCookie after being
    /// eaten.
    /// </summary>
    protected CauseNest _causeOfNest;
    /// <summary>
    /// Counts how often this ghost has been eaten. Eaten increments it and only SetEatenCnt resets
    /// it.
    /// </summary>
    private int _eatenCnt;
    /// <summary>
    /// Stays at the origin until SetLandingPos is called.
    /// </summary>
    private Vector3 _landingPos = Vector3.zero;

    /// <summary>
    /// The controller starts in StateGhostGameWait. The table is installed before the first state
    /// is requested, and the character is linked last.
    /// </summary>
    public GhostStrayCharacter(int id) : base(id) {
        _ghostStateController = new GhostStateController(typeof(StateGhostGameWait));
        _ghostStateController.SetupStateTable(_StateTable, false);
        _ghostStateController.SetNextState(GhostState.kGameWait);
        _ghostStateController.SetCharacter(this);
    }

    /// <summary>
    /// Attribute flags per state are what the queries below test. Only kNormal carries HitCheck,
    /// EatCheck and Normal. Medama marks BlowOut and the eye states. Exit marks BlowOut and the two
    /// Del states. InNest marks NestLoop and the return and get-out nest states. EatCand marks the
    /// nest, road-finding and return states.
    /// </summary>
    private static readonly GhostStatePair[] _StateTable = {
        new GhostStatePair(GhostState.kNormal,          new GhostStateParam(typeof(StateGhostNormal),    GSAtr.HitCheck | GSAtr.EatCheck | GSAtr.InField | GSAtr.MoveMap | GSAtr.Freeze | GSAtr.Normal)),
        new GhostStatePair(GhostState.kBlowOut,         new GhostStateParam(typeof(StateGhostBlowOut),   GSAtr.Medama | GSAtr.Exit)),
        new GhostStatePair(GhostState.kNestLoop,        new GhostStateParam(typeof(StateGhostNestLoop),  GSAtr.MoveMap | GSAtr.Freeze | GSAtr.InNest | GSAtr.EatCand)),
        new GhostStatePair(GhostState.kNestExit,        new GhostStateParam(typeof(StateGhostNestExit),  GSAtr.MoveMap | GSAtr.Freeze | GSAtr.EatCand)),

        new GhostStatePair(GhostState.kMoveSameMap,     new GhostStateParam(typeof(StateGhostMoveSameMap),        GSAtr.InField | GSAtr.MoveMap)),
        new GhostStatePair(GhostState.kMoveSameMapAdd,  new GhostStateParam(typeof(StateGhostMoveSameMapAdd),     GSAtr.InField | GSAtr.MoveMap)),
        new GhostStatePair(GhostState.kMoveSameMapDel,  new GhostStateParam(typeof(StateGhostMoveSameMapDelete),  GSAtr.Exit)),

        new GhostStatePair(GhostState.kMoveOtherMap,    new GhostStateParam(typeof(StateGhostMoveOtherMap),       GSAtr.InField | GSAtr.MoveMap)),
        new GhostStatePair(GhostState.kMoveOtherMapAdd, new GhostStateParam(typeof(StateGhostMoveOtherMapAdd),    GSAtr.InField | GSAtr.MoveMap)),
        new GhostStatePair(GhostState.kMoveOtherMapDel, new GhostStateParam(typeof(StateGhostMoveOtherMapDelete), GSAtr.Exit)),

        new GhostStatePair(GhostState.kFindRoad,        new GhostStateParam(typeof(StateGhostFindRoad),           GSAtr.InField | GSAtr.MoveMap | GSAtr.EatCand)),

        new GhostStatePair(GhostState.kEyeRun,          new GhostStateParam(typeof(StateGhostEyeNestRun),         GSAtr.Medama | GSAtr.MoveMap | GSAtr.Freeze)),
        new GhostStatePair(GhostState.kEyeNestEnter,    new GhostStateParam(typeof(StateGhostEyeNestEnter),       GSAtr.Medama | GSAtr.MoveMap | GSAtr.Freeze)),
        new GhostStatePair(GhostState.kEyeNestEnterHome, new GhostStateParam(typeof(StateGhostEyeNestEnterHome),   GSAtr.Medama | GSAtr.MoveMap | GSAtr.Freeze)),
        new GhostStatePair(GhostState.kEyePassWall,     new GhostStateParam(typeof(StateGhostEyeNestPassWall),    GSAtr.Medama | GSAtr.MoveMap)),

        new GhostStatePair(GhostState.kReturnNestFly,   new GhostStateParam(typeof(StateGhostReturnNestFly),      GSAtr.MoveMap | GSAtr.InNest | GSAtr.EatCand)),
        new GhostStatePair(GhostState.kReturnNestWarp,  new GhostStateParam(typeof(StateGhostReturnNestWarp),     GSAtr.MoveMap | GSAtr.InNest | GSAtr.EatCand)),

        new GhostStatePair(GhostState.kGetOutNestFly,   new GhostStateParam(typeof(StateGhostGetOutNestFly),      GSAtr.MoveMap | GSAtr.InNest | GSAtr.EatCand)),

        new GhostStatePair(GhostState.kDestruction,     new GhostStateParam(typeof(StateGhostBossDestruction),    GSAtr.None)),
        new GhostStatePair(GhostState.kBossAppearance,  new GhostStateParam(typeof(StateGhostBossAppearance),     GSAtr.None)),
        new GhostStatePair(GhostState.kBossExit,        new GhostStateParam(typeof(StateGhostBossExit),           GSAtr.None)),

        new GhostStatePair(GhostState.kGameWait,        new GhostStateParam(typeof(StateGhostGameWait),           GSAtr.MoveMap)),
        new GhostStatePair(GhostState.kGameEnd,         new GhostStateParam(typeof(StateGhostGameEnd),            GSAtr.None))
    };


    ~GhostStrayCharacter() {
    }

    /// <summary>
    /// Maps each colour to its model. Any other value falls back to the Akabei model.
    /// </summary>
    protected override CharacterModel.ModelList GetModelType() {
        switch(_colorType) {
        case ColorType.kAkabei:  return CharacterModel.ModelList.AkabeiTrain;
        case ColorType.kPinky:   return CharacterModel.ModelList.PinkyTrain;
        case ColorType.kAosuke:  return CharacterModel.ModelList.AosukeTrain;
        case ColorType.kGuzuta:  return CharacterModel.ModelList.GuzutaTrain;
        }
        return CharacterModel.ModelList.AkabeiTrain;
    }

    public override Define.ObjType GetObjType() {
        return Define.ObjType.Stray;
    }

    /// <summary>
    /// A stray ghost belongs to no train. The train members below ignore their input, return null,
    /// 0, a zero vector or false, and report the ghost as its own head.
    /// </summary>
    public override void SetParentTrainObject(TrainObject trainObj) {
        // 使用しない.
    }

    public override TrainObject GetParentTrainObject() {
        return null;
    }

    public override void SetTrainTargetPos(Vector3 targetPos, int index, bool isHead = false) {
        // 使用しない.
    }

    public override bool IsEnableTrainTraget() {
        return false;
    }

    public override int GetTrainIndex() {
        return 0;
    }

    public override Vector3 GetTrainTargetPos() {
        return Vector3.zero;   // 使用しないので適当な値.
    }

    public override bool IsTrainHead() {
        return true;   // 使用しないので適当な値.
    }

    /// <summary>
    /// Starts from the block one step above the nest block and shifts it by a fixed per-colour
    /// offset. It returns the origin when there is no current map.
    /// </summary>
    public override Vector3 GetHomePos() {
        Vector3 pos = Vector3.zero;

        MapObject mapObj = GetCurrentMapObj();
        if(mapObj != null) {
            pos = mapObj.GetPos(mapObj.GetNestBlockPos() + Vector2.up);
            // 機構隊らしからぬ場所に戻す為に、個別の調整をしている.
            switch(GetColorType()) {
            case ColorType.kAkabei: pos += new Vector3(   0.0f,  -1.49f, 0.0f );  break;
            case ColorType.kPinky:  pos += new Vector3(   0.0f,  -4.49f, 0.0f );  break;
            case ColorType.kAosuke: pos += new Vector3(  -2.00f, -2.99f, 0.0f );  break;
            case ColorType.kGuzuta: pos += new Vector3(   2.00f, -2.99f, 0.0f );  break;
            }
        }

        return pos;
    }

    public override Vector3 GetTerritoryPos() {
        Vector3 pos = Vector3.zero;

        MapObject mapObj = GameFw.GetCurrentMapObj();
        if(mapObj != null) {
            // Integer quadrant picks. With a 32-block-wide map x is 8 when the colour shares bits
            // with kPinky, otherwise 24. With a 16-block-high map y is 6 when the colour shares
            // bits with kAosuke, otherwise 10.
            int x = ((GetColorType() & ColorType.kPinky ) != 0) ?  mapObj.GetMapBlockWidth() *  4 / 16 : mapObj.GetMapBlockWidth() * 12 / 16;
            int y = ((GetColorType() & ColorType.kAosuke) != 0) ?  mapObj.GetMapBlockHeight() * 3 /  8 : mapObj.GetMapBlockHeight() * 5 /  8;
            pos = mapObj.GetPos(new Vector2(x, y));
        }

        return pos;
    }

    public override Vector3 GetLandingPos() {
        return _landingPos;
    }

    public override void SetLandingPos(Vector3 pos) {
        _landingPos = pos;
    }

    /// <summary>
    /// Both Pacman-hit rates come straight from ghost tuning, not from this instance.
    /// </summary>
    public override float GetHitPacmanSpeedRate() {
        return TuningGhost._pacHitRoveGhostVelocity;
    }

    public override float GetHitPacmanBrakeRate() {
        return TuningGhost._pacHitRoveGhostSpeedRate;
    }

    public override ColorType GetColorType() {
        return _colorType;
    }

    public override CauseNest GetCauseOfNest() {
        return _causeOfNest;
    }

    public override bool IsEnableTurnReverse() {
        return false;
    }

    /// <summary>
    /// True only while the state has HitCheck, which in this table is only kNormal.
    /// </summary>
    public override bool IsEnableHitCheck() {
        bool ret = StateCtrl.CheckStateAttr(GSAtr.HitCheck);
        return ret;
    }

    public override bool IsEatable(bool expect = true) {
        // All three must hold: frightened (Ijike), power-up active, and either an EatCheck state
        // or, when expect is true, an EatCand state. For example, a frightened ghost in kFindRoad
        // counts as eatable with expect=true but not with expect=false.
        bool ret = IsIjike() && PlayInfo.IsPowerup() && (StateCtrl.CheckStateAttr(GSAtr.EatCheck) || (expect ? StateCtrl.CheckStateAttr(GSAtr.EatCand) : false));
        return ret;
    }

    public override bool IsEnableEatPacman() {
        bool ret = false;
        return ret;
    }

    public override int GetEatenCnt() {
        return _eatenCnt;
    }

    public override void SetEatenCnt(int cnt = 0) {
        _eatenCnt = cnt;
    }

    /// <summary>
    /// The result is also stored in Speed. Example: Pacman speed 2.0, a GetSpeed multiplier of 1.5
    /// and a ghost multiple of 1.0 give 3.0. Without Pacman the speed is 0.
    /// </summary>
    public override float UpdateSpeed() {
        Speed = 0.0f;

        PacmanCharacter pac = GameFw.GetCurrentPacmanChara();
        if(pac == null) {
            return Speed;
        }

        Speed = pac.Speed;
        Speed = GetSpeed(Speed) * PlayInfo.GetGhostSpeedMultiple();
        return Speed;
    }

    /// <summary>
    /// Priority order: the frightened flee target first, then the colour-specific chase target in
    /// chase or angry mode, otherwise the territory point.
    /// </summary>
    public override Vector3 UpdateTargetPos() {
        Vector3 pos = Pos;

        if(IsIjike()) {
            pos = GetTargetIjike();
        }
        else
        if(IsChaseMode() || IsAngry(false)) {
            pos = GetTargetNormal();
        }
        else {
            pos = GetTerritoryPos();
        }
        return pos;
    }

    /// <summary>
    /// Picks the candidate whose neighbouring position is nearest to the target. Ties keep the
    /// earlier direction because the comparison is strict. Example: target (0,0), up leads to (0,1)
    /// at distance 1 and left to (-2,0) at distance 2, so up wins. An empty list or no map keeps
    /// the current direction.
    /// </summary>
    public override Direction.DIR SelectTurnDirection(List<Direction.DIR> dirs, Vector3 targetPos) {
        Direction.DIR retDir = _currDir;  // 移動できる方向が無い場合は、現在のキャラクターの進行方向を使用する.

        MapObject mapObj = GetCurrentMapObj();
        if(mapObj == null) {
            return retDir;
        }

        float wk = float.MaxValue;
        foreach(Direction.DIR dir in dirs) {
            Vector3 offset = GetOffsetPos(dir);
            Vector3 dist   = offset - targetPos;
            float mag = dist.magnitude;
            if(mag < wk) {
                retDir = dir;
                wk = mag;
            }
        }
        return retDir;
    }

    public override TurnCheck.CheckType GetTurnDirCheckType() {
        // 異食の場合、異食モードかどうか、ゴーストが通過できる柵かどうかを、
        // チェックしないように（＝進める方向が調べるように）する.
        TurnCheck.CheckType checkType = TurnCheck.CheckType.GhostFilter;
        if(IsIjike()) {
            checkType |= TurnCheck.CheckType.NoHitGhost;
            if(!StateCtrl.CheckStateAttr(GSAtr.Medama)) {
                checkType |= TurnCheck.CheckType.GhostPass;
            }
        }
        return checkType;
    }

    public override bool CheckEnableMove(Direction.DIR dir) {
        // ブロック間移動中は、常に移動可能.
        return true;
    }

    /// <summary>
    /// Registers a model for this object id with the colour's model type and forces 2D mode. The
    /// cast result is used without a null check.
    /// </summary>
    public override void SetupModel() {
        CharacterModelBase modelBase = Singleton<CharacterModelManager>.Instance.Register<GhostModel>(_objId, GetModelType(), this, 0, 0);
        _model = modelBase as GhostModel;
        _model.SetMode(CharacterModel.CharaMode.Mode2D);
    }

    protected override void StorePosToModel() {
        base.StorePosToModel();

        GhostModel ghostModel = _model as GhostModel;
        if(ghostModel != null) {
            // Priority is eye look, then frightened, then normal. SetState is only called when the
            // look actually changes.
            if(StateCtrl.CheckStateAttr(GSAtr.Medama)) {
                if(ghostModel.State != PCE2.GhostModel.ModelState.Medama) {
                    ghostModel.SetState(PCE2.GhostModel.ModelState.Medama);
                }
            }
            else if(IsIjike()) {
                if(ghostModel.State != PCE2.GhostModel.ModelState.Ijike) {
                    ghostModel.SetState(PCE2.GhostModel.ModelState.Ijike);
                }
            }
            else if(ghostModel.State != PCE2.GhostModel.ModelState.Normal) {
                ghostModel.SetState(PCE2.GhostModel.ModelState.Normal);
            }
            // Z scale follows x and y only in 3D mode and stays at 1.0 in 2D.
            ModelScale = new Vector3(1.23f, 1.23f, ghostModel.Mode == CharacterModel.CharaMode.Mode3D ? 1.23f : 1.0f);
            ghostModel.SetWalkDir(_currDir);
        }
    }

    public override int Notify(NotifyMessage msg, int param) {
        int ret = 0;

        switch(msg) {
        case NotifyMessage.PacmanDead:
            // Ghosts already leaving are left alone. Others freeze for param frames and fly back
            // to the nest, marked as a miss.
            if(!IsExitState()) {
                FreezeCnt.InitCountDown(param, true);   // param:凍結フレーム数.
                StateCtrl.SetNextState(GhostState.kReturnNestFly);
                SetCauseOfNest(CauseNest.kMiss);
            }
            break;

        case NotifyMessage.HitPacman:
            // Returns 1 when the hit counts, and 0 when the ghost is frightened.
            ret = HitPacman((Direction.DIR)param) ? 1 : 0;
            break;

        case NotifyMessage.Eaten:
            // Eaten always returns false here, so this case always yields 0.
            ret = Eaten(param > 0 ? true : false) ? 1 : 0;  // パラメーターが 0 より大きい場合は連続食い判定.
            break;

        case NotifyMessage.MoveSameMap:
            if(IsEnableMoveMap() && !StateCtrl.CheckStateAttr(GSAtr.InNest)) {
                StateCtrl.SetNextState(GhostState.kMoveSameMap);
            }
            break;

        case NotifyMessage.MoveSameMapAdd:
            if(IsEnableMoveMap()) {
                StateCtrl.SetNextState(GhostState.kMoveSameMapAdd);
            }
            break;

        case NotifyMessage.MoveSameMapDel:
            if(IsEnableMoveMap()) {
                StateCtrl.SetNextState(GhostState.kMoveSameMapDel);
            }
            break;

        case NotifyMessage.MoveSameMapEnd:
            // After a same-map move ends, a ghost that was in kMoveSameMap looks for a road. Any
            // other non-normal, non-nest state goes to the nest loop. An exiting ghost is deleted
            // instead.
            if(IsEnableMoveMap() && !StateCtrl.CheckStateAttr(GSAtr.InNest) && CurrState != GhostState.kNormal) {
                StateCtrl.SetNextState((CurrState == GhostState.kMoveSameMap ? GhostState.kFindRoad : GhostState.kNestLoop));
            }
            else if(IsExitState()) {
                RequestDelete();
            }
            break;

        case NotifyMessage.MoveOtherMap:
            if(IsEnableMoveMap()) {
                StateCtrl.SetNextState(GhostState.kMoveOtherMap);
            }
            break;

        case NotifyMessage.MoveOtherMapAdd:
            if(IsEnableMoveMap()) {
                StateCtrl.SetNextState(GhostState.kMoveOtherMapAdd);
            }
            break;

        case NotifyMessage.MoveOtherMapDel:
            if(IsEnableMoveMap()) {
                StateCtrl.SetNextState(GhostState.kMoveOtherMapDel);
            }
            break;

        case NotifyMessage.MoveOtherMapEnd:
            if(IsEnableMoveMap()) {
                StateCtrl.SetNextState(GhostState.kNestLoop);
            }
            else if(IsExitState()) {
                RequestDelete();
            }
            break;

        case NotifyMessage.StartPowerUp:
            // A normal ghost reverses on power-up, and a nested ghost is sent out of the nest.
            // Other states ignore it.
            if(StateCtrl.CheckStateAttr(GSAtr.Normal)) {
                TurnReverse();  // 逆方向に方向 転換.
            }
            else if(StateCtrl.CheckStateAttr(GSAtr.InNest)) {
                StateCtrl.SetNextState(GhostState.kGetOutNestFly);
            }
            break;

        case NotifyMessage.Destruction:
            StateCtrl.SetNextState(GhostState.kDestruction);
            break;

        case NotifyMessage.BossAppearance:
            StateCtrl.SetNextState(GhostState.kBossAppearance);
            break;

        case NotifyMessage.BossExit:
            StateCtrl.SetNextState(GhostState.kBossExit);
            break;

        case NotifyMessage.GameWait:
            StateCtrl.SetNextState(GhostState.kGameWait);
            break;
        
        case NotifyMessage.GameEnd:
            StateCtrl.SetNextState(GhostState.kGameEnd);
            break;
        }

        return ret;
    }

    public override void Term() {
        base.Term();
    }

    public void SetColorType(ColorType colType) {
        _colorType = colType;
    }

    public void SetCauseOfNest(CauseNest cause) {
        _causeOfNest = cause;
    }

    /// <summary>
    /// Target rules: Akabei aims at Pacman. Pinky aims ahead of Pacman's facing by the nose
    /// distance. Aosuke mirrors the ghost nearest to Pacman through Pacman, so Pacman at (5,0) with
    /// the nearest ghost at (3,0) gives (7,0). Without Pacman the ghost targets its own position.
    /// </summary>
    protected Vector3 GetTargetNormal() {
        Vector3 pos = Pos;

        PacmanCharacter pac = Pacman;
        if(pac != null) {
            switch(_colorType) {
            case ColorType.kAkabei:     pos = pac.Pos;                                                                                             break;  // アカベイ.
            case ColorType.kPinky:      pos = pac.Pos + Direction.GetVectorDirection(pac.CurrDir) * Tuning._pinkyNose;                             break;  // ピンキー（このままだと座標と座標なので、もっと飛び出る幹事追加）.
            case ColorType.kAosuke:     pos = pac.Pos + (pac.Pos - pac.GetNearestGhostPos());                                                      break;  // アオスケ.
            case ColorType.kGuzuta:
                Vector3 pacPos = pac.Pos;
                // Manhattan distance to Pacman. Inside the threshold, Guzuta aims 10 units from
                // itself at the angle RandomSeed (radians) instead of at Pacman.
                if(Mathf.Abs(pacPos.x - _Pos.x) + Mathf.Abs(pacPos.y - _Pos.y) < 16.25f) {
                        pos.x = _Pos.x + 10.0f * Mathf.Cos(RandomSeed);
                        pos.y = _Pos.y + 10.0f * Mathf.Sin(RandomSeed);  // サイン・コサインを使用して、ランダムに近い状態を作る.
              }
              else {
                       pos = pac.Pos;                                                                                                             break;  // グズタ.
              }
              break;
            }
        }
        return pos;
    }

    /// <summary>
    /// Returns the origin when there is no Pacman.
    /// </summary>
    protected Vector3 GetTargetIjike() {
        Vector3 pos = new Vector3();

        PacmanCharacter pac = Pacman;
        if(pac == null) {
            return pos;
        }

        Vector3 pacPos = pac.Pos;
        // When Pacman is within the escape distance (Manhattan), the target is the ghost's
        // position reflected away from Pacman. Example: ghost (4,0), Pacman (6,0) gives (2,0).
        if(Mathf.Abs(pacPos.x - _Pos.x) + Mathf.Abs(pacPos.y - _Pos.y) < Tuning._trainIjikeEscapeDistanace) {   // 異食中、一定の範囲まで近づいたら、パックマン-ゴーストの方向に逃げる.
            pos = _Pos + (_Pos - pac.Pos);
        }
        else {
            // Doubling the territory point scales it away from the origin. For example, territory
            // (3,4) becomes a flee target of (6,8).
            Vector3 territoryPos = GetTerritoryPos() * 2.0f;  // テリトリーの逆側に逃げる.
            // 異食中、コースを外れても、安全圏(テリトリーの逆側)に近づいたら停止するようにしておく.
            if(Mathf.Abs(territoryPos.x - _Pos.x) + Mathf.Abs(territoryPos.y - _Pos.y) < Tuning._trainIjikeEscapeDistanace) {
                pos = _Pos + (territoryPos - _Pos);
            }
            else {
                pos = territoryPos;
            }
        }

        return pos;
    }

    /// <summary>
    /// Returns the input unchanged when Pacman, ghost tuning or the map is missing. Otherwise a
    /// frightened ghost takes a Pacman-linked rate based on the train combo. Any other ghost
    /// multiplies the input, which UpdateSpeed passes as Pacman's speed.
    /// </summary>
    public float GetSpeed(float speed) {
        PacmanCharacter pac = Pacman;
        if(pac == null) {
            return speed;
        }

        GameTuningParamGhost tuningGhost = TuningGhost;
        if(tuningGhost == null) {
            return speed;
        }

        MapObject mapObj = GetCurrentMapObj();
        if(mapObj == null) {
            return speed;
        }

        if(IsIjike()) {
            speed = PlayInfo.GetGhostIjikeSpeedLinkedToPacman(TuningGhost.GetIjikeTrainSpeedRate(PlayInfo.ScoreMng.TrainCombo));

            // ち異食モード時、パックマンの後ろにゴーストが居る場合は、先行しているパックマンの影響でスピードを増やす.
            int distance = mapObj.GetRoadDistance(mapObj.GetBlockPos(Pos), mapObj.GetBlockPos(pac.Pos), (int)(Tuning._maxTrainFollowDistance + 0.5f), CurrDir);
                // A result of -1 never gets the follow boost.
                if(distance != -1 && distance < (int)(Tuning._ijikeTrainFollowDistance + 0.5f)) {
                speed *= Tuning._ijikeTrainFollowSpeedMultiple;
            }
        }
        else {
            // Outside chase mode the territory multiplier applies before any follow multiplier, so
            // the two compound.
            if(!IsChaseMode() && !IsIjike()) {
                // テリトリーに居る間は、速度を増やす.
                speed *= Tuning._trainTerritorySpeedMultiple;
            }
    
            // 日和見、異食モード時、正面にパックマンが居る場合は、パックマンの影響でスピードを増やす.
            int distance = mapObj.GetRoadDistance(mapObj.GetBlockPos(Pos), mapObj.GetBlockPos(pac.Pos), (int)(Tuning._maxTrainFollowDistance + 0.5f), CurrDir);
            if(distance != -1) {
                if(distance < (int)(Tuning._trainFollowDistance + 0.5f)) {
                    speed *= Tuning._trainFollowSpeedMultiple;
                }
            }
            else {
                // パックマンから遠い時の速度調整値を最大値とする.
                speed *= Tuning._trainSpeedUpMultipleMax;
            }
        }

        return speed;
    }

    /// <summary>
    /// A frightened ghost reports no hit and leaves _hitParam untouched. Otherwise it records the
    /// direction, Pacman's speed scaled by the tuning hit velocity, and the brake rate.
    /// </summary>
    protected bool HitPacman(Direction.DIR hitDir) {
        bool ret = true;

        if(IsIjike()) {
            return false;
        }

        _hitParam._HitDir = hitDir;
        _hitParam._Speed  = PlayInfo.GetPacmanSpeed() * TuningGhost._roveGhostHitVelocity;
        _hitParam._BrakeRate = TuningGhost._roveGhostHitSpeedRate;

        return ret;
    }

    /// <summary>
    /// Extends the power-up, scores the eat, sends the eyes running to the nest, records the power
    /// cookie as the cause, and counts the eat. It always returns false.
    /// </summary>
    private bool Eaten(bool serial = false) {
        PlayInfo.ExtendPowerup(TuningGhost._addIjikeTimeByLeader);  // リーダー車両（頭）は、最終形態タイマーが増える.
        PlayInfo.ScoreMng.NotifyEatGhost(serial, GetObjType(), Pos, false, false);
        StateCtrl.SetNextState(GhostState.kEyeRun);
        SetCauseOfNest(CauseNest.kPowerCookie);
        _eatenCnt++;
        QuestController.NotifyEatIjikeGhost();
        return false;
    }

    /// <summary>
    /// Looks for a train of the same colour. If one is found, the ghost is added to it at this
    /// position as a minion before the leader and this object is deleted. Otherwise it blows out.
    /// </summary>
    public void MergeTrain() {
        TrainObject trainObj = GameFw.FindMergeTrain(GetColorType(), true);
        if(trainObj != null) {
            GameFw.AddMinionsToTrain(trainObj, Pos, GameFramework.NewPosition.BEFORE_LEADER_FIRST, GhostState.kMergeTrainFly);
            RequestDelete();
        }
        else {
            StateCtrl.SetNextState(GhostState.kBlowOut);
        }
    }
}
