/*
 * Maps each BossState to a state type and attribute flags, and drives the generic state controller
 * through that map. The constructor loads BossStateBase.Table into a dictionary.
 * SetNextState(BossState) looks up the entry, passes its state type to the base controller and
 * records the BossState in _currState, which CheckStateAttr and CurrState read. The notify and
 * query methods forward to the current state object when it is a StateBossBase, and otherwise
 * return fixed fallback values. States that read GetCharacter get null until SetCharacter has been
 * called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PCE2;

//ボスのステートコントローラ
public class BossStateController : StateController<StateBossBase>
{
	#region メンバ変数

	/// <summary>
	/// 自分自身
	/// </summary>
	BossCharacterBase _bossCharacter = null;
	/// <summary>
	/// ステートテーブル
	/// </summary>
	Dictionary<BossState, BossStateParam> _stateTable = null;
	/// <summary>
	/// 現在のステート
	/// </summary>
	BossState _currState = BossState.kNone;

	#endregion メンバ変数

	#region パブリック関数

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="initState">初期化ステートを指定</param>
	public BossStateController(Type initState) : base(initState)
	{
		// The table is filled at construction, so SetNextState and CheckStateAttr can find entries
		// before any other setup runs.
		SetupStateTable(BossStateBase.Table, true);
	}

	/// <summary>
	/// デストラクタ
	/// </summary>
	~BossStateController()
	{
	}

	/// <summary>
	/// ステートを制御するキャラクターをセットする
	/// </summary>
	/// <param name="character"></param>
	public void SetCharacter(BossCharacterBase character)
	{
		_bossCharacter = character;
	}

	/// <summary>
	/// ステートを制御するキャラクターの取得
	/// </summary>
	public BossCharacterBase GetCharacter()
	{
		return _bossCharacter;
	}

	/// <summary>
	///	更新前関数
	///	</summary>
	public override void PreUpdate()
	{
		base.PreUpdate();
	}

	/// <summary>
	///	更新後関数
	///	</summary>
	public override void PostUpdate()
	{
		base.PostUpdate();
	}

	/// <summary>
	/// ステートテーブルの初期化
	/// </summary>
	/// <param name="statePairTable"></param>
	/// <param name="initialize"></param>
	public void SetupStateTable(BossStatePair[] statePairTable, bool initialize = false)
	{
		if (this._stateTable == null)
		{
			this._stateTable = new Dictionary<BossState, BossStateParam>();
		}

		if (initialize)
		{
			this._stateTable.Clear();
		}

		foreach (BossStatePair statePair in statePairTable)
		{
			// The indexer overwrites rather than throws. A state listed twice keeps its last pair,
			// and when initialize is false, new pairs replace matching entries that are already in
			// the table.
			this._stateTable[statePair.state] = statePair.stateParam;
		}
	}

	/// <summary>
	/// 次に変更するステートをセットする
	/// </summary>
	/// <param name="state"></param>
	public void SetNextState(BossState state)
	{
		// An unknown state is ignored: no transition is requested and _currState keeps its old
		// value.
		if (this._stateTable.ContainsKey(state))
		{
			SetNextState(this._stateTable[state].stateType);
			// _currState is updated as soon as the change is requested, so CheckStateAttr reflects
			// the requested state from this point on.
			_currState = state;
		}
	}

	/// <summary>
	/// 現ステートが指定の属性を持っているかどうか
	/// </summary>
	/// <returns></returns>
	public bool CheckStateAttr(BSAtr attribute)
	{
		if (this._stateTable.ContainsKey(this._currState) == true)
		{
			// Every bit in attribute must be set. Two flags ORed together match only a state that
			// has both, and an attribute of 0 matches any state in the table.
			if ((this._stateTable[this._currState].attribute & attribute) == attribute)
			{
				return true;
			}
		}

		return false;
	}

	public int NotifyBossDemo(NotifyMessageBossAppear msg, int param = 0)
	{
		StateBossBase state = GetCurState() as StateBossBase;
		if (state != null)
			return state.NotifyBossDemo(msg, param);

		// int.MinValue means no StateBossBase is current. The shown handlers return 0, so the two
		// cases stay distinguishable.
		return int.MinValue;
	}

	public int NotifyBossDemo(NotifyMessageBossExit msg, int param = 0)
	{
		StateBossBase state = GetCurState() as StateBossBase;
		if (state != null)
			return state.NotifyBossDemo(msg, param);

		return int.MinValue;
	}

	public bool IsEnableMoveMap()
	{
		StateBossBase state = GetCurState() as StateBossBase;
		if (state != null)
		{
			return state.IsEnableMoveMap();
		}
		// With no StateBossBase current, map scrolling is reported as not allowed.
		return false;
	}

	public bool IsEnableShowReadyGo(bool isGo)
	{
		StateBossBase state = GetCurState() as StateBossBase;
		if (state != null)
		{
			return state.IsEnableShowReadyGo(isGo);
		}
		return false;
	}

	public bool IsEnableBossDemoSkip()
	{
		StateBossBase state = GetCurState() as StateBossBase;
		if (state != null)
		{
			return state.IsEnableBossDemoSkip();
		}
		return false;
	}
	#endregion パブリック関数

	#region プロパティ
	public BossState CurrState { get { return this._currState; } }
	#endregion プロパティ
}
