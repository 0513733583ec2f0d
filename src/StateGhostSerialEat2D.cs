/// <summary>
/// Shows the ghost in 2D and only advances the mode counter; it never moves the ghost or changes
/// state.
/// </summary>
public class StateGhostSerialEat2D : StateGhostBase
{
	public StateGhostSerialEat2D()
	{
		_modeCnt.Reset(false);
	}

	// 初期化処理
	public override void Init()
	{
		CharaObj.SetModelMode2D();
		_modeCnt.Reset(true);
	}
	
	// 更新処理
	public override void Update()
	{
		this._modeCnt.Update( 1 );
	}

	// ステート終了時、次のステートを設定できる最後のタイミング
	public override void Term()
	{	
	}
}
