/*
 * Implements a ghost that rides in a ghost train, with its own state table loaded into a
 * GhostStateController. Game events arrive through Notify, which mostly turns each message into a
 * state request. SetNextState refuses requests while the current state has the Exit flag, so
 * states such as kBlowOut or kEscapeTrain are final. Hit, eat and model queries read the current
 * state's GSAtr flags. On each update StorePosToModel picks the model's look, visibility and
 * walk-animation period, and SetAnimDuration staggers the animation phase by distance from the
 * train leader. When eaten, the ghost either joins a same-coloured merge train and deletes itself,
 * or blows out.
 */
using UnityEngine;
using PCE2;
using CharacterModel = PCE2.CharacterModel;
using Define = PCE2.Define;

//********************************************************************************
/// <summary>
/// キャラクタを構成するメインのクラス(ゴーストトレイン版)
/// </summary>
//********************************************************************************
public class MinionsCharacter : GhostTrainCharacterBase {
  //============================================================
  //構造体
  //============================================================

  //マニオンズモデルの状態テーブル
  private static readonly PCE2.GhostStatePair[] _StateTable =
  {
    //状態設定
    new PCE2.GhostStatePair( PCE2.GhostState.kNormal            , new PCE2.GhostStateParam( typeof(StateGhostNormal)           , PCE2.GSAtr.HitCheck |
                                                                                                                                     PCE2.GSAtr.EatCheck |
                                                                                                                                     PCE2.GSAtr.InField  |
                                                                                                                                     PCE2.GSAtr.TrainTgt |
                                                                                                                                     PCE2.GSAtr.MoveMap  |
                                                                                                                                     PCE2.GSAtr.Freeze   |
                                                                                                                                     PCE2.GSAtr.Normal   )),
    new PCE2.GhostStatePair( PCE2.GhostState.kNestLoop          , new PCE2.GhostStateParam( typeof(StateGhostNestLoop)         , PCE2.GSAtr.TrainTgt |
                                                                                                                                     PCE2.GSAtr.MoveMap  |
                                                                                                                                     PCE2.GSAtr.Freeze   |
                                                                                                                                     PCE2.GSAtr.InNest   )),
    new PCE2.GhostStatePair( PCE2.GhostState.kNestExit          , new PCE2.GhostStateParam( typeof(StateGhostNestExit)         , PCE2.GSAtr.TrainTgt |
                                                                                                                                     PCE2.GSAtr.MoveMap  |
                                                                                                                                     PCE2.GSAtr.Freeze   |
                                                                                                                                     PCE2.GSAtr.InNest   )),
    new PCE2.GhostStatePair( PCE2.GhostState.kMergeTrainFly     , new PCE2.GhostStateParam( typeof(StateGhostMergeTrainFly)    , PCE2.GSAtr.InField  |
                                                                                                                                     PCE2.GSAtr.MoveMap  |
                                                                                                                                     PCE2.GSAtr.Merge    )),
    new PCE2.GhostStatePair( PCE2.GhostState.kMergeTrainRun     , new PCE2.GhostStateParam( typeof(StateGhostMergeTrainRun)    , PCE2.GSAtr.InField  |
                                                                                                                                     PCE2.GSAtr.MoveMap  |
                                                                                                                                     PCE2.GSAtr.Merge    )),
    new PCE2.GhostStatePair( PCE2.GhostState.kMergeTrainPassWall, new PCE2.GhostStateParam( typeof(StateGhostMergeTrainPassWall), PCE2.GSAtr.InField  |
                                                                                                                                     PCE2.GSAtr.MoveMap  |
                                                                                                                                     PCE2.GSAtr.Merge    )),
    new PCE2.GhostStatePair( PCE2.GhostState.kBlowOut           , new PCE2.GhostStateParam( typeof(StateGhostBlowOut)          , PCE2.GSAtr.Medama |
                                                                                                                                     PCE2.GSAtr.Exit     )),
    new PCE2.GhostStatePair( PCE2.GhostState.kEscapeTrain       , new PCE2.GhostStateParam( typeof(StateGhostEscapeTrain)      , PCE2.GSAtr.TrainTgt |
                                                                                                                                     PCE2.GSAtr.Exit     )),
    new PCE2.GhostStatePair( PCE2.GhostState.kToAngry           , new PCE2.GhostStateParam( typeof(StateGhostToAngry)          , PCE2.GSAtr.InField  |
                                                                                                                                     PCE2.GSAtr.TrainTgt |
                                                                                                                                     PCE2.GSAtr.MoveMap  |
                                                                                                                                     PCE2.GSAtr.EatCand  )),
    new PCE2.GhostStatePair( PCE2.GhostState.kSerialEat2D       , new PCE2.GhostStateParam( typeof(StateGhostSerialEat2D)      , PCE2.GSAtr.EatCheck |
                                                                                                                                     PCE2.GSAtr.InField  |
                                                                                                                                     PCE2.GSAtr.TrainTgt |
                                                                                                                                     PCE2.GSAtr.Freeze   )),
    new PCE2.GhostStatePair( PCE2.GhostState.kSerialEat3D       , new PCE2.GhostStateParam( typeof(StateGhostSerialEat3D)      , PCE2.GSAtr.EatCheck |
                                                                                                                                     PCE2.GSAtr.InField  |
                                                                                                                                     PCE2.GSAtr.TrainTgt |
                                                                                                                                     PCE2.GSAtr.Freeze   )),
    new PCE2.GhostStatePair( PCE2.GhostState.kSerialEat3DSp     , new PCE2.GhostStateParam( typeof(StateGhostSerialEat3DSp)    , PCE2.GSAtr.EatCheck |
                                                                                                                                     PCE2.GSAtr.InField  |
                                                                                                                                     PCE2.GSAtr.TrainTgt )),
    new PCE2.GhostStatePair( PCE2.GhostState.kMoveSameMap       , new PCE2.GhostStateParam( typeof(StateGhostMoveSameMap)      , PCE2.GSAtr.InField  |
                                                                                                                                     PCE2.GSAtr.TrainTgt |
                                                                                                                                     PCE2.GSAtr.MoveMap  )),
    new PCE2.GhostStatePair( PCE2.GhostState.kMoveSameMapAdd    , new PCE2.GhostStateParam( typeof(StateGhostMoveSameMapAdd)   , PCE2.GSAtr.InField  |
                                                                                                                                     PCE2.GSAtr.TrainTgt |
                                                                                                                                     PCE2.GSAtr.MoveMap  )),
    new PCE2.GhostStatePair( PCE2.GhostState.kMoveSameMapDel    , new PCE2.GhostStateParam( typeof(StateGhostMoveSameMapDelete), PCE2.GSAtr.TrainTgt |
                                                                                                                                     PCE2.GSAtr.Exit     )),
    new PCE2.GhostStatePair( PCE2.GhostState.kMoveOtherMap      , new PCE2.GhostStateParam( typeof(StateGhostMoveOtherMap)     , PCE2.GSAtr.InField  |
                                                                                                                                     PCE2.GSAtr.TrainTgt |
                                                                                                                                     PCE2.GSAtr.MoveMap  )),
    new PCE2.GhostStatePair( PCE2.GhostState.kMoveOtherMapAdd   , new PCE2.GhostStateParam( typeof(StateGhostMoveOtherMapAdd)  , PCE2.GSAtr.InField  |
                                                                                                                                     PCE2.GSAtr.TrainTgt |
                                                                                                                                     PCE2.GSAtr.MoveMap  )),
    new PCE2.GhostStatePair( PCE2.GhostState.kMoveOtherMapDel   , new PCE2.GhostStateParam( typeof(StateGhostMoveOtherMapDelete),PCE2.GSAtr.TrainTgt |
                                                                                                                                     PCE2.GSAtr.Exit     )),
    new PCE2.GhostStatePair( PCE2.GhostState.kFindRoad          , new PCE2.GhostStateParam( typeof(StateGhostFindRoad)         , PCE2.GSAtr.InField  |
                                                                                                                                     PCE2.GSAtr.TrainTgt |
                                                                                                                                     PCE2.GSAtr.MoveMap  |
                                                                                                                                     PCE2.GSAtr.EatCand  )),
    new PCE2.GhostStatePair( PCE2.GhostState.kReturnNestFly     , new PCE2.GhostStateParam( typeof(StateGhostReturnNestFly)    , PCE2.GSAtr.TrainTgt |
                                                                                                                                     PCE2.GSAtr.MoveMap  |
                                                                                                                                     PCE2.GSAtr.InNest   |
                                                                                                                                     PCE2.GSAtr.EatCand  )),
    new PCE2.GhostStatePair( PCE2.GhostState.kReturnNestWarp    , new PCE2.GhostStateParam( typeof(StateGhostReturnNestWarp)   , PCE2.GSAtr.TrainTgt |
                                                                                                                                     PCE2.GSAtr.MoveMap  |
                                                                                                                                     PCE2.GSAtr.InNest   |
                                                                                                                                     PCE2.GSAtr.EatCand  )),
    new PCE2.GhostStatePair( PCE2.GhostState.kGetOutNestFly     , new PCE2.GhostStateParam( typeof(StateGhostGetOutNestFly)    , PCE2.GSAtr.TrainTgt |
                                                                                                                                     PCE2.GSAtr.MoveMap  |
                                                                                                                                     PCE2.GSAtr.InNest   |
                                                                                                                                     PCE2.GSAtr.EatCand  )),
    new PCE2.GhostStatePair( PCE2.GhostState.kDestruction       , new PCE2.GhostStateParam( typeof(StateGhostBossDestruction)  , PCE2.GSAtr.TrainTgt  )),
    new PCE2.GhostStatePair( PCE2.GhostState.kBossAppearance    , new PCE2.GhostStateParam( typeof(StateGhostBossAppearance)   , PCE2.GSAtr.None       )),
    new PCE2.GhostStatePair( PCE2.GhostState.kBossExit          , new PCE2.GhostStateParam( typeof(StateGhostBossExit)         , PCE2.GSAtr.None       )),
    new PCE2.GhostStatePair( PCE2.GhostState.kGameWait          , new PCE2.GhostStateParam( typeof(StateGhostGameWait)         , PCE2.GSAtr.MoveMap   )),
    new PCE2.GhostStatePair( PCE2.GhostState.kGameEnd           , new PCE2.GhostStateParam( typeof(StateGhostGameEnd)          , PCE2.GSAtr.None     )),
  };

  //============================================================
  //メンバー変数
  //============================================================
    private GameObjectController _nextController;  //集合完了時に、どのGameObjControllerつけるか
    /// <summary>
    /// Raw culling flag; IsCullModel can override it depending on the current state.
    /// </summary>
    private bool _isCullModel;                     //車両描画をカリングするか

  //============================================================
  //public関数
  //============================================================
  //------------------------------------------------------------
  //コンストラクタ
  //------------------------------------------------------------
  public MinionsCharacter( int id ) : base(id)
  {
    // The controller starts on StateGhostGameWait, and at this point its table holds only the base
    // kNormal row.
    _ghostStateController = new GhostStateController( typeof(StateGhostGameWait) );	//状態遷移テーブルを生成
    // Appends without clearing, so the base kNormal row stays first and this table's kNormal row
    // follows it. This row includes every flag of the base row, so attribute checks for kNormal
    // give the same answer as this row alone.
    _ghostStateController.SetupStateTable(_StateTable);
    // Records kGameWait as the current enum, so CurrState and attribute checks match the initial
    // state type.
    _ghostStateController.SetNextState( PCE2.GhostState.kGameWait );
    // States reach this character through the controller, so this link has to exist before any of
    // them reads CharaObj.
    _ghostStateController.SetCharacter(this);
  }

  //------------------------------------------------------------
  //デストラクタ
  //------------------------------------------------------------
  ~MinionsCharacter()
  {
  }

  //------------------------------------------------------------
  //キャラクター固有のモデル生成
  //------------------------------------------------------------
  protected override PCE2.CharacterModel.ModelList GetModelType()
  {
    switch( _colorType )
    {
      case ColorType.kAkabei:  return PCE2.CharacterModel.ModelList.AkabeiTrain;
      case ColorType.kPinky:   return PCE2.CharacterModel.ModelList.PinkyTrain;
      case ColorType.kAosuke:  return PCE2.CharacterModel.ModelList.AosukeTrain;
      case ColorType.kGuzuta:  return PCE2.CharacterModel.ModelList.GuzutaTrain;
    }
    // Any colour not listed above falls back to the AkabeiTrain model.
    return PCE2.CharacterModel.ModelList.AkabeiTrain;
  }

  //----------------------------------------------------------
  //オブジェクトタイプ取得
  //----------------------------------------------------------
  public override Define.ObjType GetObjType()
  {
    return Define.ObjType.Minions;
  }


  //----------------------------------------------------------
  //ヒットチェック用の半径を取得
  //----------------------------------------------------------
  public override float GetHitCheckRange( HitRangeType rangeType, float range = -1 )
  {
    switch( rangeType )
    {
      case HitRangeType.Normal:   return TuningGhost._hitRangePacGhost;
      case HitRangeType.Eaten:    return TuningGhost._hitRangePacIjikeMinionGhost;
      // Other range types return the caller's value, which is -1 when the argument is omitted.
      default:                    return range;
    }
  }

  //----------------------------------------------------------
  //ヒットチェックを受けられるか(正常)
  //----------------------------------------------------------
  public override bool IsEnableHitCheck()
  {
    // Only kNormal carries HitCheck in this table, so hits are checked in that state alone, and
    // not even there while angry; the serial-eat states, for example, get no hit checks.
    bool ret = StateCtrl.CheckStateAttr( GSAtr.HitCheck );
    if( ret )
    {
      //通常怒時は無視
      if( StateCtrl.CheckStateAttr( GSAtr.Normal ) && IsAngry( false ) )
      {
        ret = false;
      }
    }
    return ret;
  }

  //----------------------------------------------------------
  //食われることが可能か
  //----------------------------------------------------------
  public override bool IsEatable( bool expect = true )
  {
    // All three conditions must hold: the ghost is frightened, the player is powered up, and the
    // current state has EatCheck, or EatCand when expect is true. kFindRoad has only EatCand, so
    // it counts as eatable with expect true but not with expect false.
    bool ret = IsIjike();
    ret = ret && PlayInfo.IsPowerup();
    ret = ret && ( StateCtrl.CheckStateAttr( GSAtr.EatCheck ) || ( expect ? StateCtrl.CheckStateAttr( GSAtr.EatCand ) : false ) );
    return ret;
  }

  //----------------------------------------------------------
  //パックマン食えるか
  //----------------------------------------------------------
  public override bool IsEnableEatPacman()
  {
    // Always false for this character type.
    bool ret = false;
    return ret;
  }

  //------------------------------------------------------------
  //捕食数を取得する
  //------------------------------------------------------------
  public override int GetEatenCnt()
  {
    // This type keeps no eaten count; the setter below ignores its argument.
    return 0;
  }

  //------------------------------------------------------------
  //捕食数を設定する
  //------------------------------------------------------------
  public override void SetEatenCnt( int cnt = 0 )
  {
  }


  //************************************************************************
  //「捕食」コール時のフリーズ時間を返す
  //引数：freezeTime フリーズのベースとなる時間
  //返値：
  //説明：
  //************************************************************************
  public override int GetEatenFreezeTime( int freezeTime )
  {
    // No freeze is applied when this type is eaten, whatever base time is passed.
    return 0;
  }


  //----------------------------------------------------------
  //巣落下時間計測スタート
  //----------------------------------------------------------
  public override void StartNestTimer()
  {
  }
  //----------------------------------------------------------
  //巣落下時間計測ストップ
  //----------------------------------------------------------
  public override void StopNestTimer()
  {
  }
  //----------------------------------------------------------
  //巣落下時間計測の更新
  //----------------------------------------------------------
  public override void UpdateNestTimer()
  {
  }

  //----------------------------------------------------------
  //イジケ時間計測スタート
  //----------------------------------------------------------
  public override void StartFlyTimer()
  {
  }
  //----------------------------------------------------------
  //イジケ時間計測ストップ
  //----------------------------------------------------------
  public override void StopFlyTimer()
  {
  }
  //----------------------------------------------------------
  //イジケ時間計測の更新
  //----------------------------------------------------------
  public override void UpdateFlyTimer()
  {
  }


  //************************************************************************
  //アクション通知処理
  //引数：msg 通知メッセージ param 通知メッセージに付随する情報
  //返値：処理結果
  //説明：
  //************************************************************************
  public override int Notify( NotifyMessage msg, int param )
  {
    // Result returned to the sender; messages without a case below return 0.
    int ret = 0;
    switch( msg )
    {
      case NotifyMessage.PacmanDead:    //パックマンが倒されたことをGhostに伝える．
        // Characters already in an exit state ignore the player's death. The others start a freeze
        // countdown of param, fly back to the nest and record a miss as the cause.
        if( !IsExitState() )
        {
          FreezeCnt.InitCountDown( param, true );
          StateCtrl.SetNextState( GhostState.kReturnNestFly );
          SetCauseOfNest( CauseNest.kMiss );
        }
        break;

      case NotifyMessage.HitPacman: //パックマンにヒットしたことを表す．
        // param carries the direction, and the reply is 1 when HitPacman reports a hit, otherwise
        // 0.
        ret = HitPacman( (Direction.DIR)param ) ? 1 : 0;
        break;

      case NotifyMessage.Eaten:     //自分が食われた．
        // param encodes the eat kind by threshold, and the second argument is is3DSp. Traced for
        // param 2: serial = 2 > 0 = true, is3DSp = 2 > 2 = false, is3D = 2 > 1 = true. So 0 is a
        // normal eat, 1 serial, 2 serial 3D and 3 serial 3D special.
        ret = Eaten( param > 0, param > 2, param > 1 );
        break;

      case NotifyMessage.MoveSameMap:    //移動先が今いるマップ
        // Ghosts that are merging into a train or are inside the nest are left alone for a
        // same-map move.
        if( IsEnableMoveMap() && !StateCtrl.CheckStateAttr( PCE2.GSAtr.Merge ) && !StateCtrl.CheckStateAttr( PCE2.GSAtr.InNest ) )
        {
          StateCtrl.SetNextState( GhostState.kMoveSameMap );
        }
        break;

      case NotifyMessage.MoveSameMapAdd: //「今いるマップの追加部分」へ移動する便
        if( IsEnableMoveMap() )
        {
          StateCtrl.SetNextState( GhostState.kMoveSameMapAdd );
        }
        break;

      case NotifyMessage.MoveSameMapDel: //「今いるマップから削除される部分」へ移動する便
        if( IsEnableMoveMap() )
        {
          StateCtrl.SetNextState( GhostState.kMoveSameMapDel );
        }
        break;

      case NotifyMessage.MoveSameMapEnd: //「今いるマップ内移動」が完了した便
        // Finishes a same-map move. After kMoveSameMap the ghost looks for a road, after the other
        // move states it returns to kNormal, and a ghost already in kNormal is left as is. When
        // this test fails and the ghost is in an exit state, it is deleted instead.
        if( IsEnableMoveMap() && !StateCtrl.CheckStateAttr( PCE2.GSAtr.Merge ) && !StateCtrl.CheckStateAttr( PCE2.GSAtr.InNest ) && CurrState != GhostState.kNormal )
        {
          StateCtrl.SetNextState( CurrState == GhostState.kMoveSameMap ? GhostState.kFindRoad : GhostState.kNormal );
        }
        else if( IsExitState() )
        {
          RequestDelete();
        }
        break;

      case NotifyMessage.MoveOtherMap:   //移動先が今いるマップ以外
        if( IsEnableMoveMap() )
        {
          StateCtrl.SetNextState( GhostState.kMoveOtherMap );
        }
        break;

      case NotifyMessage.MoveOtherMapAdd: //「新しいマップの新規登場部分」へ移動する便
        if( IsEnableMoveMap() )
        {
          StateCtrl.SetNextState( GhostState.kMoveOtherMapAdd );
        }
        break;

      case NotifyMessage.MoveOtherMapDel: //「ひとつ前のマップの一番最後の使用部分」へ移動する便
        if( IsEnableMoveMap() )
        {
          StateCtrl.SetNextState( GhostState.kMoveOtherMapDel );
        }
        break;

      case NotifyMessage.MoveOtherMapEnd: //「別のマップに移動」が完了した
        if( IsEnableMoveMap() )
        {
          // After a move to another map the ghost restarts in the nest loop, or is deleted if it
          // was in an exit state.
          StateCtrl.SetNextState( GhostState.kNestLoop );
        }
        else if( IsExitState() )
        {
          RequestDelete();
        }
        break;

      case NotifyMessage.SerialEat2D:       //連鎖高速捕食開始(2D)
        // Serial-eat requests are unconditional here, but SetNextState still refuses them while
        // the current state has Exit.
        StateCtrl.SetNextState( GhostState.kSerialEat2D );
        break;

      case NotifyMessage.SerialEat3D:       //連鎖高速捕食開始(3D)
        StateCtrl.SetNextState( GhostState.kSerialEat3D );
        break;

      case NotifyMessage.SerialEat3DSp:       //連鎖高速捕食開始(3Dボスまたは特殊木彫り)
        StateCtrl.SetNextState( GhostState.kSerialEat3DSp );
        break;

      case NotifyMessage.EndPowerUp:        //「パワーアップ終了」が始まった
        if( StateCtrl.CheckStateAttr( GSAtr.Normal ) )
        {
          // kEscapeTrain carries Exit, so after this no enum request can move the ghost again.
          StateCtrl.SetNextState( GhostState.kEscapeTrain );
        }
        break;

      case NotifyMessage.StartPowerUp:      //「パワーアップ開始」が始まった
        if( StateCtrl.CheckStateAttr( GSAtr.Normal ) )
        {
          // Normal ghosts reverse direction when power-up starts, while ghosts whose train is in
          // the nest or turning angry fly out of the nest.
          TurnReverse();
        }
        else if(GetParentTrainObject().IsInNest() || GetParentTrainObject().IsToAngry() )
        {
          StateCtrl.SetNextState( GhostState.kGetOutNestFly );
        }
        break;

      case NotifyMessage.Destruction:
          // This case and the game-flow messages below switch state without any attribute test of
          // their own.
          StateCtrl.SetNextState( GhostState.kDestruction );
          break;

      case NotifyMessage.BossAppearance:
        StateCtrl.SetNextState( GhostState.kBossAppearance );
        break;

      case NotifyMessage.BossExit:
        StateCtrl.SetNextState( GhostState.kBossExit );
        break;

      case NotifyMessage.GameWait:
        StateCtrl.SetNextState( GhostState.kGameWait );
        break;

      case NotifyMessage.GameEnd:
        StateCtrl.SetNextState( GhostState.kGameEnd );
        break;
    }
    return ret;
  }

  //======================================================================
  //プライベート関数
  //======================================================================
  //----------------------------------------------------------
  //モデルに座標を設定
  //----------------------------------------------------------
  protected override void StorePosToModel()
  {
    // Base positioning runs first; everything after it applies only when the model is a
    // GhostModel.
    base.StorePosToModel();
    GhostModel ghost = _model as GhostModel;
    if( ghost != null )
    {
      // The model's look has a fixed priority: eyes (Medama, which only kBlowOut has in this
      // table) over frightened over normal. SetState is called only when the look actually
      // changes.
      if( StateCtrl.CheckStateAttr( GSAtr.Medama ) )
      {
        if( ghost.State != PCE2.GhostModel.ModelState.Medama )
        {
          ghost.SetState( PCE2.GhostModel.ModelState.Medama );
        }
      }
      else if( IsIjike() )
      {
        if( ghost.State != PCE2.GhostModel.ModelState.Ijike )
        {
          ghost.SetState( PCE2.GhostModel.ModelState.Ijike );
        }
      }
      else
      {
        if( ghost.State != PCE2.GhostModel.ModelState.Normal )
        {
          ghost.SetState( PCE2.GhostModel.ModelState.Normal );
        }
      }
      ghost.SetWalkDir( _currDir );

      // Culling hides a visible model and skips the visibility and animation logic below for this
      // update.
      if( IsCullModel() ) //カリング
      {
        if( ghost.IsVisible )
        {
          ghost.SetMode( CharacterModel.CharaMode.ModeHide );
        }
      }
      else
      {
        // An angry ghost in a Normal-flagged state is hidden, and a hidden ghost that is not angry
        // is shown again, even while frightened.
        if( StateCtrl.CheckStateAttr( GSAtr.Normal ) && IsAngry( true ) && ghost.IsVisible )
        {
          ghost.SetMode( CharacterModel.CharaMode.ModeHide ); //通常怒り状態は消える
        }
        else if( !IsAngry( true ) && !ghost.IsVisible )
        {
          ghost.SetMode( CharacterModel.CharaMode.ModeVisible ); //イジケても目はだす
        }

        // This is re-enabled on every update, so the PacMania-skin turn check below disables
        // animation timing for a single update only.
        EnableDuration = true;
        // The default period comes from play info; the overrides below apply only while the ghost
        // belongs to a train.
        int duration = PlayInfo.AnimDurationMinion;
        if( GetParentTrainObject() != null )
        {
          if( CurrState == GhostState.kSerialEat3D || CurrState == GhostState.kSerialEat2D || CurrState == GhostState.kSerialEat3DSp ) //リングコンボの時ガイコツにならない
          {
            duration = 119;
          }
          else if( StateCtrl.CheckStateAttr( GSAtr.Normal ) ) //ノーマル時
          {
            // Index 0 is treated as the train head. Followers switch to a period of 9 when the
            // player is powered up or the train holds more than 8 ghosts, for example any follower
            // in a train of 9.
            if( GetTrainIndex() != 0 ) //リーダーじゃない時
            {
              if( PlayInfo.IsPowerup() || GetParentTrainObject().GetTrainGhostNum() > 8 ) //イジケ状態か中盤越え
              {
                duration = 9; //0.9秒で1周しちゃう
              }
            }
            // With the PacMania skin, a turn taken at the current progress time between crossing
            // directions disables timing, so SetAnimDuration gives the model duration 0 for this
            // update.
            if( Singleton<Property>.Instance.GameSetting.GetGameModeSetting().IsPacManiaSkin()
              && _lastTurn._time > 0 && _lastTurn._time == PlayInfo.GetProgressTime()
              && Direction.IsCrossDirection( _lastTurn._dir, _lastTurn._prevDir )
            )
            {
              EnableDuration = false;
            }
          }
        }
        SetAnimDuration( duration );
      }
    }
  }

  //----------------------------------------------------------
  //位置からカリングするか
  //----------------------------------------------------------
  public override bool IsCullModel( bool checkFlag=false )
  {
    if( checkFlag )
    {
      return _isCullModel;
    }
    // The raw flag is overridden during the 3D serial-eat states, which keeps the model drawn
    // then; the 2D serial-eat state is still culled. checkFlag skips this and returns the raw
    // value.
    bool ret = _isCullModel && CurrState != GhostState.kSerialEat3D && CurrState != GhostState.kSerialEat3DSp;
    return ret;
  }

  //---------------------------------------------------------
  //車両カリング
  //---------------------------------------------------------
  public override void SetCullModel( bool flag )
  {
    // Only stores the flag; the effective culling is decided in IsCullModel.
    _isCullModel = flag;
  }

  //----------------------------------------------------------
  //アニメの再生速度を設定。
  //----------------------------------------------------------
  public override void SetAnimDuration( int duration )
  {
    // With timing disabled the model gets duration 0, while AnimDuration and AnimOffset keep their
    // values. The next enabled call may therefore see no change and leave the offset as it was.
    if( !EnableDuration )
    {
      if( _model != null )
      {
        _model.SetDuration( 0 );
      }
      return;
    }

    // The phase offset is recomputed only when the period changes.
    bool notify = AnimDuration != duration;

    AnimDuration = duration;
    if( notify )
    {
      //リーダーからの位置でオフセットを決める
      GhostLeaderCharacter leader = GetTrainLeader();
      if( leader != null )
      {
        // The offset is the distance from the leader modulo the period, so ghosts along the train
        // play out of step. With the leader at index 0, this ghost at index 12 and a period of 9,
        // the offset is 3. Without a leader the previous offset is kept.
        AnimOffset = System.Math.Abs( leader.GetTrainIndex() - GetTrainIndex() ) % AnimDuration;
      }
    }
    if( _model != null )
    {
      _model.SetDuration( AnimDuration );
      _model.SetOffset( AnimOffset );
    }
  }

  //----------------------------------------------------------
  //集合時にどのコントローラーを使おうとしているか
  //----------------------------------------------------------
  public void SetNextController( GameObjectController controller )
  {
    // Only stored and returned in this class.
    _nextController = controller;
  }
  public GameObjectController GetNextController()
  {
    return _nextController;
  }

  //************************************************************************
  //ゴースト捕食リアクション
  //引数：serial 連続捕食かどうか is3D 3D版かどうか
  //返値：処理結果
  //説明：捕食後のリアクション
  //************************************************************************
  private int Eaten( bool serial=false, bool is3DSp=false, bool is3D=false )
  {
    // A non-serial eat of a ghost that is not the train head is the frightened-minion case. If
    // tuning forbids it, 3 is returned at once, with no score, power-up extension or state change.
    bool eatIjickeMinion = false;
    if( !serial && !_trainHead )
    {
      if( !TuningGhost._eatableIjikeMinion )
      {
        return 3;
      }
      eatIjickeMinion = true;
      QuestController.NotifyEatTrainBodyGhost();
    }
    // Every accepted eat extends the power-up and reports the score along with the eat kind.
    PlayInfo.ExtendPowerup( TuningGhost._addIjikeTimeByGhost );
    PlayInfo.ScoreMng.NotifyEatGhost( serial, GetObjType(), Pos, is3D , is3DSp );

    // Non-serial eats slow the train by the tuning multiple divided by its ghost count, with the
    // count taken as at least 1; with 4 ghosts the train gets a quarter of the tuning value.
    if( GetParentTrainObject() != null && !serial )
    {
      GetParentTrainObject().AddEatSpeedDownRate(
        TuningGhost._ijikeTrainEatMomentSpeedDownMultiple / Mathf.Max( 1, GetParentTrainObject().GetTrainGhostNum() )
      );
    }

    // A merge train of the same colour absorbs the ghost: a new minion is added to it before the
    // leader in the flying-merge state, and this one deletes itself. Without such a train the
    // ghost blows out.
    TrainObject train = GameFw.FindMergeTrain( GetColorType(), true );
    if( train != null)
    {
      GameFw.AddMinionsToTrain( train, Pos, GameFramework.NewPosition.BEFORE_LEADER_FIRST, GhostState.kMergeTrainFly );
      RequestDelete();
    }
    else
    {
      StateCtrl.SetNextState( GhostState.kBlowOut );
    }

    QuestController.NotifyEatIjikeGhost();

    // 1 means a frightened minion was eaten; 0 means any other accepted eat.
    return eatIjickeMinion ? 1 : 0;
  }
}
