/// <summary>
/// Holds the item, advancing only its timer, until the framework reports play again, then restarts
/// the appear state.
/// </summary>
public class StateItemGameWait : StateItemBase
{
	public StateItemGameWait() { _modeCnt.Reset(false); }

	public override void Init()
	{
		_modeCnt.Reset(true);
	}

	public override void Update()
	{
		if (GameFw.IsPlaying())
		{
			CharaObj.StateCtrl.SetNextState(PCE2.ItemState.kAppear);
			return;
		}

		_modeCnt.Update();
	}

	public override void Term() { }
}
