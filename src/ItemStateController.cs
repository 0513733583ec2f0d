/*
 * Keeps a per-controller map from ItemState values to state classes and attribute flags, and turns
 * SetNextState(ItemState) into the base controller's type-based transition while remembering the
 * enum in _currState. CheckStateAttr answers from that remembered value, and boss notifications go
 * to the current state object.
 */
using System.Collections.Generic;

// アイテム状態遷移コントローラー
public class ItemStateController : StateController<StateItemBase>
{
	public ItemStateController(System.Type initState) : base(initState)
	{
		// Passing initialize clears the table, so each controller starts with only the kNone
		// default.
		SetupStateTable(PCE2.ItemStateBase.Table, true);
	}

	~ItemStateController() {}

	// キャラクター情報をセット
	public void SetCharacter(ItemCharacterBase characterBase)
	{
		_character = characterBase;
	}

	// キャラクター情報を取得
	public ItemCharacterBase GetCharacter() { return _character; }

	public override void PreUpdate() {}
	public override void PostUpdate() {}

	// ステートの状態定義テーブルを設定
	public void SetupStateTable(PCE2.ItemStatePair[] statePairTable, bool initialize = false)
	{
		if (_stateTable == null) { _stateTable = new Dictionary<PCE2.ItemState, PCE2.ItemStateParam>(); }
		if (initialize) { _stateTable.Clear(); }

		foreach (var it in statePairTable)
		{
			// A later pair for the same state overwrites an earlier one, including the default.
			_stateTable[it.state] = it.stateParam;
		}
	}

	//次のステートを指定
	public void SetNextState(PCE2.ItemState state)
	{
		// Unknown states are ignored, leaving both the running state and _currState unchanged.
		if (_stateTable.ContainsKey(state))
		{
			SetNextState(_stateTable[state].stateType);

			_currState = state;
		}
	}

	// 状態属性の確認
	public bool CheckStateAttr(PCE2.ISAtr attribute)
	{
		if (_stateTable.ContainsKey(_currState))
		{
			// Every requested bit must be set: kNormal (EatCheck | Normal) passes an EatCheck
			// query, while kBlowOut (Exit) fails it.
			if ((_stateTable[_currState].attribute & attribute) == attribute) { return true; }
		}
		return false;
	}

    //-------------------------------------------------------------------
    // ボス関連の通知関数
    //-------------------------------------------------------------------
    public int NotifyBossDemo(PCE2.NotifyMessageBossAppear msg, int param=0)
    {
        StateItemBase item = this.GetCurState() as StateItemBase;

        if(item != null)
            return item.NotifyBossDemo(msg, param);

        // int.MinValue marks that no StateItemBase is current, unlike the states' default reply of
        // 0.
        return int.MinValue;
    }

    public int NotifyBossDemo(PCE2.NotifyMessageBossExit msg, int param=0)
    {
        StateItemBase item = this.GetCurState() as StateItemBase;

        if(item != null)
            return item.NotifyBossDemo(msg, param);

        return int.MinValue;
    }

	///<summary>再生中の状態</summary>
	public PCE2.ItemState CurrState { get { return _currState; } }

	// オーナー
	private ItemCharacterBase _character;

	// 各状態テーブル
	private Dictionary<PCE2.ItemState, PCE2.ItemStateParam> _stateTable;

	// 現在の状態
	private PCE2.ItemState _currState;
}
