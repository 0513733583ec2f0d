/*
 * Idle state for an item on the map. For a 1UP character it steps AnimPattern through 0, 1, 2
 * whenever the timer value is even, and StorePosToModel passes that pattern to the model.
 */
using UnityEngine;

public class StateItemNormal : StateItemBase
{
	public StateItemNormal() { _modeCnt.Reset(false); }

	public override void Init()
	{
		CharaObj.SetModelMode2D();

		_modeCnt.Reset(true);
	}

	public override void Update()
	{
		// 1UP用処理
		var charaObj1Up = CharaObj as ItemOneUpCharacter;
		if (charaObj1Up != null)
		{
			if ((_modeCnt.GetTime() % 2) == 0) { charaObj1Up.AnimPattern = (charaObj1Up.AnimPattern + 1) % 3; }
		}

		_modeCnt.Update();
	}

	public override void Term() { }
}
