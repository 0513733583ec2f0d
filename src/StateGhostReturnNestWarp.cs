/// <summary>
/// Waits until the mode counter passes the Pac-Man death pre-time plus the animation time, then
/// requests kNestLoop, checking before each increment.
/// </summary>
public class StateGhostReturnNestWarp : StateGhostBase
{
	public StateGhostReturnNestWarp()
	{
	}

	// 初期化処理
	public override void Init()
	{
		_modeCnt.Reset(true);
	}
	
	// 更新処理
	public override void Update()
	{
		if( _modeCnt.GetTime() > Tuning._pacmanDeadPreTime + Tuning._pacmanDeadAnimTime )
		{
			CharaObj.StateCtrl.SetNextState( PCE2.GhostState.kNestLoop );
		}
		_modeCnt.Update(1);
	}

	// ステート終了時、次のステートを設定できる最後のタイミング
	public override void Term()
	{	
	}
}
