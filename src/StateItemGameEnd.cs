/// <summary>
/// Requests the item's deletion as soon as the state starts, and Update only advances the timer.
/// </summary>
public class StateItemGameEnd : StateItemBase
{
	public StateItemGameEnd() { _modeCnt.Reset(false); }

	public override void Init()
	{
		CharaObj.RequestDelete();

		_modeCnt.Reset(true);
	}

	public override void Update()
	{
		_modeCnt.Update();
	}

	public override void Term() { }
}
