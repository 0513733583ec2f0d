/// <summary>
/// Idle state: counts ticks and does nothing else.
/// </summary>
public class StateGhostNoMove : StateGhostBase
{
	public StateGhostNoMove()
	{
		_modeCnt.Reset(false);
	}

	// 初期化処理
	public override void Init()
	{
		_modeCnt.Reset(true);
	}
	
	// 更新処理
	public override void Update()
	{
		_modeCnt.Update(1);
	}

	// 終了処理
	public override void Term()
	{	
	}
}
