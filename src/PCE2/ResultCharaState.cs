using UnityEngine;
using PCE2;

namespace PCE2
{

/// <summary>
/// リザルトキャラのステート用の構造体
/// </summary>
public struct ResultCharaStateParam {
    /// <summary>
    /// The state class that the controller creates for this entry.
    /// </summary>
    public System.Type stateType;
    /// <summary>
    /// The attribute bits tested by CheckStateAttr.
    /// </summary>
    public RCSAtr attribute;
    public ResultCharaStateParam( System.Type type, RCSAtr attr ) {
        stateType   = type;
        attribute   = attr;
    }
}

/// <summary>
/// ステートとテーブルを組み合わせる構造体
/// </summary>
public struct ResultCharaStatePair {
    public ResultCharaState      state;
    public ResultCharaStateParam stateParam;

    public ResultCharaStatePair( ResultCharaState s, ResultCharaStateParam p ) {
        state      = s;
        stateParam = p;
    }
}

/// <summary>
/// ResultCharaの制御テーブル
/// </summary>
public struct ResultCharaStateBase
{
    /// <summary>
    /// Each entry uses its own state as its key, and a later entry with the same key would
    /// overwrite an earlier one in the dictionary.
    /// </summary>
    public static readonly ResultCharaStatePair[] Table = new ResultCharaStatePair[]
    {
        new ResultCharaStatePair(ResultCharaState.kNone,   new ResultCharaStateParam( typeof(StateResultCharaBase)  , RCSAtr.None )),
        new ResultCharaStatePair(ResultCharaState.kNormal, new ResultCharaStateParam( typeof(StateResultCharaNormal), RCSAtr.Normal ))
    };
}

} // namespace End

/// <summary>
/// リザルトキャラ用のステート制御
/// </summary>
public class ResultCharaStateController : StateController<StateResultCharaBase>
{
    private ResultCharacter                                                _character         = null;
    private System.Collections.Generic.Dictionary<ResultCharaState, ResultCharaStateParam> _stateTable        = null;
    private ResultCharaState                                               _currState         = ResultCharaState.kNone;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ResultCharaStateController( System.Type initState ) : base( initState ) {
        // The table is cleared before it is filled, so every new controller starts from the shared
        // table only.
        SetupStateTable( ResultCharaStateBase.Table, true );
    }

    /// <summary>
    /// デストラクタ
    /// </summary>
    ~ResultCharaStateController() {
    }

    /// <summary>
    /// 実行するキャラクタークラスの設定
    /// </summary>
    public void SetCharacter( ResultCharacter characterBase ) {
        _character = characterBase;
    }

    /// <summary>
    /// 実行するキャラクタークラスの取得
    /// </summary>
    public ResultCharacter GetCharacter() {
        return _character;
    }

    /// <summary>
    /// 前更新
    /// </summary>
    public override void PreUpdate()
    {
    }

    /// <summary>
    /// 後更新
    /// </summary>
    public override void PostUpdate()
    {
    }

    /// <summary>
    /// キャラクターステート状態遷移テーブルの初期設定
    /// </summary>
    public void SetupStateTable(ResultCharaStatePair[] statePairTable, bool initialize = false)
    {
        // The dictionary is created lazily, so a later call without initialize adds or overwrites
        // entries on top of the current ones.
        if (_stateTable == null) {
            _stateTable = new System.Collections.Generic.Dictionary<ResultCharaState, ResultCharaStateParam>();
        }

        if( initialize ) {
            _stateTable.Clear();
        }

        foreach( var p in statePairTable ) {
            // The indexer assignment replaces duplicate keys instead of throwing.
            _stateTable[p.state] = p.stateParam;
        }
    }

    /// <summary>
    /// 次ステートの予約
    /// </summary>
    public void SetNextState( ResultCharaState state )
    {
        // An unknown state is ignored, and both the queued state and _currState stay as they were.
        if( _stateTable.ContainsKey( state ) ) {
            SetNextState( _stateTable[state].stateType );
            // _currState is updated when the state is queued, not when it starts, so CurrState can
            // be ahead of the running state for a moment.
            _currState = state;
        }
    }

    /// <summary>
    /// 指定属性チェック
    /// </summary>
    public bool CheckStateAttr( RCSAtr attribute )
    {
        if( _stateTable.ContainsKey( _currState ) ) {
            // All the requested bits must be present. Passing None is always true while the
            // current state is in the table.
            if( (_stateTable[_currState].attribute & attribute) == attribute ) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// ステートの取得
    /// </summary>
    public ResultCharaState CurrState { get { return _currState; } }
}

/// <summary>
/// ResultChara用のステートの基底クラス
/// </summary>
public abstract class StateResultCharaBase : StateBase
{
    protected PCE2.CountTimer _modeCnt = new PCE2.CountTimer(false);


    /// <summary>
    /// コンストラクタ
    /// </summary>
    public StateResultCharaBase()
    {
        _modeCnt.Reset( false );
    }

    // 派生クラス用のメンバ変数を用意-------------

    /// <summary>
    /// キャラクターオブジェクトの取得
    /// </summary>
    public ResultCharacter CharaObj { get { return (((ResultCharaStateController)_parentController).GetCharacter()); } }

    /// <summary>
    /// ゲームフレームワークの取得
    /// </summary>
    public GameFramework GameFw { get { return (GameFramework)CharaObj.GetParentFramework(); } }

    /// <summary>
    /// プレイ情報の取得
    /// </summary>
    public GamePlayInfo PlayInfo { get { return GameFw.GetGamePlayInfo(); } }

    /// <summary>
    /// チューニング値の取得
    /// </summary>
    public GameTuningParam Tuning { get { return SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam(); } }

    /// <summary>
    /// アニメーション設定の取得
    /// </summary>
    public AnimationSettingParam AnimSetting { get { return SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam(); } }
}

/// <summary>
/// リザルトキャラのステートの通常状態を表すクラス
/// </summary>
public class StateResultCharaNormal : StateResultCharaBase
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public StateResultCharaNormal( )
    {
        _modeCnt.Reset( false );
    }

    /// <summary>
    /// ステート開始
    /// </summary>
    public override void Init()
    {
        CharaObj.SetModelMode2D();
        // The timer is started here, not in the constructor, so it counts from when the state
        // begins.
        _modeCnt.Reset( true );
    }

    /// <summary>
    /// ステート更新
    /// </summary>
    public override void Update()
    {
        // The timer advances one tick per update call.
        _modeCnt.Update(1);
    }

    /// <summary>
    /// ステート終了
    /// </summary>
    public override void Term()
    {
    }
}
