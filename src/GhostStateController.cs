/*
 * Drives a ghost's state machine from a lookup table that pairs each GhostState value with the
 * state class to run and a set of GSAtr attribute flags. Callers request a state by enum through
 * SetNextState. It finds the matching table rows, passes each row's class type to the base
 * StateController and remembers the enum as the current state. CheckStateAttr then answers flag
 * queries against that remembered enum. StateGhostBase is the parent of each concrete ghost state;
 * it reaches the owning character, the game framework, play info and tuning data through its
 * controller, so SetCharacter must be called before a state reads CharaObj. Boss demo messages are
 * passed on to whichever state object is current.
 */
using UnityEngine;
using System.Collections.Generic;
using PCE2;

/// <summary>
/// ステートコントローラ(ゴースト版).
/// </summary>
public class GhostStateController : StateController<StateGhostBase>
{
  //ステートテーブル
  GhostCharacterBase            _ghostCharacter;
  /// <summary>
  /// Rows are appended in call order and never de-duplicated, so one GhostState can appear in
  /// several rows; the lookups below scan every row.
  /// </summary>
  List<PCE2.GhostStatePair>     _stateTable  = new List<PCE2.GhostStatePair>( 64 ); //遷移ステートリスト
  /// <summary>
  /// Enum of the last state accepted by SetNextState(GhostState). It keeps the enum's default value
  /// until the first accepted request, and the base SetNextState(Type) overload cannot change it
  /// because the field is private here.
  /// </summary>
  PCE2.GhostState								_currState;

  /// <summary>
  /// Loads the shared base table with initialize set, so a new controller starts with exactly the
  /// rows of GhostStateBase.Table; character classes append their own rows afterwards.
  /// </summary>
  public GhostStateController(System.Type initState) : base(initState)
  {
    //ロード用ステートテーブルの初期化
    SetupStateTable( PCE2.GhostStateBase.Table, true);
  }

  ~GhostStateController()
  {
  }

  //----------------------------------------------------------
  //キャラクタ設定
  //----------------------------------------------------------
  public void SetCharacter( GhostCharacterBase character )
  {
    // StateGhostBase.CharaObj resolves the character through this field, so it has to be set
    // before any state reads it.
    _ghostCharacter = character;
  }
  public GhostCharacterBase GetCharacter()
  {
    return _ghostCharacter;
  }

  //----------------------------------------------------------
  //毎フレーム処理
  //---------------------------------------------------------
  public override void PreUpdate()
  {
  }

  //---------------------------------------------------------
  //ステートごとの更新処理実行後呼ばれる更新処理
  //---------------------------------------------------------
  public override void PostUpdate()
  {
  }

  //----------------------------------------------------------
  //ステートテーブル構築
  //引数：ステートの情報テーブル
  //----------------------------------------------------------
  public void SetupStateTable( PCE2.GhostStatePair[] statePairTable, bool initialize = false )
  {
    // Clearing only happens on request. Without it the new rows follow the existing ones, for
    // example the base kNormal row followed by a character's own kNormal row.
    if( initialize ) //初期化処理
    {
      _stateTable.Clear();
    }
    for( int i=0; i<statePairTable.Length; ++i )
    {
      _stateTable.Add( statePairTable[i] );
    }
  }

  //----------------------------------------------------------
  // 次ステート要求
  //----------------------------------------------------------
  public void SetNextState( PCE2.GhostState state )
  {
    // Once the current state carries the Exit flag, every enum request is refused with a warning,
    // so no enum request can move a character out of an exit state.
    if( CheckStateAttr( PCE2.GSAtr.Exit ) )
    {
      PCE2.DebugLog.LogWarning (LogLevel.Level1, "消滅予定のキャラクタに{0}への遷移が要求されました." , state.ToString());
      return;
    }

    // Every row is visited, not just the first match. With duplicate rows for one enum, the base
    // controller receives one type per row, and the last row's type is the one requested last. An
    // enum with no row leaves both the request and _currState unchanged.
    for( int i=0; i<_stateTable.Count; ++i )
    {
      PCE2.GhostStatePair statePair = _stateTable[i];

      if( statePair.state == state )
      {
        SetNextState( statePair.stateParam.stateType );
        _currState = state;
      }
    }
  }

  //----------------------------------------------------------
  // 指定キャラ属性確認チェック
  //----------------------------------------------------------
  public bool CheckStateAttr( PCE2.GSAtr attribute )
  {
    // Scans all rows for the current enum, and returns true if any one of them has the flags. For
    // example, the base table's kNormal row lacks Freeze, but a character's own kNormal row may
    // add it.
    for( int i=0; i<_stateTable.Count; ++i ) //自分のステートの属性チェック
    {
      PCE2.GhostStatePair statePair = _stateTable[i];
      if( statePair.state == _currState )
      {
        // Every requested bit must be present in the same row, so asking for HitCheck | EatCheck
        // needs both flags on one row.
        if( ( statePair.stateParam.attribute & attribute ) == attribute )
        {
          return true;
        }
      }
    }
    return false;
  }

  //----------------------------------------------------------
  // ボス登場時演出通知処理
  //----------------------------------------------------------
  public int NotifyBossDemo( PCE2.NotifyMessageBossAppear msg, int param = 0 )
  {
    // int.MinValue marks that no StateGhostBase was current, which keeps it distinct from the 0
    // that the default state handlers return.
    int ret = int.MinValue;
    StateGhostBase state = ( GetCurState() as StateGhostBase );
    if ( state != null )
    {
      ret = state.NotifyBossDemo( msg, param );
    }
    return ret;
  }

  //----------------------------------------------------------
  // ボス退場時演出通知処理
  //----------------------------------------------------------
  public int NotifyBossDemo( PCE2.NotifyMessageBossExit msg, int param = 0 )
  {
    int ret = int.MinValue;
    StateGhostBase state = ( GetCurState() as StateGhostBase );
    if( state != null )
    {
      ret = state.NotifyBossDemo( msg, param );
    }
    return ret;
  }

  /// <summary>
  /// Returns the enum remembered by SetNextState, not the runtime type of the running state object.
  /// </summary>
  public PCE2.GhostState CurrState
  {
    get { return _currState; }
  }
}

//********************************************************************************
/// <summary>
/// ステートクラス(ゴースト版)
/// </summary>
//********************************************************************************
public abstract class StateGhostBase : StateBase
{
  //************************************************************************
  //コンストラクタ
  //引数：なし
  //返値：なし
  //説明：
  //************************************************************************
  public StateGhostBase()
  {
    // Stops the per-state frame counter at construction; subclasses such as StateGhostBlowOut
    // restart it with Reset(true) in Init.
    _modeCnt.Reset( false );
  }

  //=========================================================================
  //継承クラスで実装する関数
  //=========================================================================
  //************************************************************************
  //更新処理
  //引数：なし
  //返値：なし
  //説明：
  //************************************************************************
  public override void Update()
  {
  }

  //---------------------------------------------------------------------
  //共通メンバー関数
  //---------------------------------------------------------------------
  //------------------------------------------------------------
  // アニメーションパラメータ
  //------------------------------------------------------------
  protected AnimationSettingParam GetAnimParam()
  {
    return SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();
  }

  //----------------------------------------------------------
  // ボス登場時演出通知処理
  //----------------------------------------------------------
  public virtual int NotifyBossDemo( PCE2.NotifyMessageBossAppear msg, int param = 0 )
  {
    // Default reply for states with no boss-appearance behaviour; overriding states return their
    // own codes.
    int ret = 0;
    return ret;
  }

  //----------------------------------------------------------
  // ボス退場時演出通知処理
  //----------------------------------------------------------
  public virtual int NotifyBossDemo( PCE2.NotifyMessageBossExit msg, int param = 0 )
  {
    int ret = 0;
    return ret;
  }

  //---------------------------------------------------------------------
  // プロパティ
  //---------------------------------------------------------------------
  public GhostCharacterBase CharaObj
  {
    // Requires the state to be owned by a GhostStateController whose character has been set;
    // otherwise the result is null or the access throws.
    get{ return ( _parentController as GhostStateController ).GetCharacter(); }
  }

  public GameFramework GameFw
  {
    // These accessors are evaluated on every read, walking from character to framework to play
    // info, so they follow the current play session instead of caching it.
    get{ return CharaObj.GetParentFramework() as GameFramework; }
  }

  public GamePlayInfo PlayInfo
  {
    get{ return GameFw.GetGamePlayInfo(); }
  }

  public GameTuningParam Tuning
  {
    get{ return SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam(); }
  }

  public GameTuningParamGhost TuningGhost
  {
    // Ghost tuning comes from the current play info, whereas Tuning above is read from the global
    // Framework singleton.
    get{ return PlayInfo.GetTuningParamGhost(); }
  }

  public AnimationSettingParam AnimSetting
  {
    get { return SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam(); }
  }

  //============================================================
  //プロテクト変数
  //============================================================
  protected PCE2.CountTimer     _modeCnt = new PCE2.CountTimer(false);   //くりかえし処理の中で使うフレームカウント


  //********************************************************************************
  //ステートのパラメーター基底クラス
  //********************************************************************************
  public class ParamBase
  {
    //************************************************************************
    //コンストラクタ
    //引数：なし
    //返値：なし
    //説明：
    //************************************************************************
    public ParamBase()
    {
    }

    //************************************************************************
    //デストラクタ
    //引数：なし
    //返値：なし
    //説明：
    //************************************************************************
    ~ParamBase()
    {
    }
  }
}
