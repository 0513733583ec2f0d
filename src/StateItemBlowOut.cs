/*
 * Throws the item in an arc toward the side of the map it is on and deletes it after 100 timer
 * ticks, or at once if there is no map.
 */
using UnityEngine;

public class StateItemBlowOut : StateItemBase
{
	public StateItemBlowOut() { _modeCnt.Reset(false); }

	public override void Init()
	{
		CharaObj.SetModelMode2D();

		_modeCnt.Reset(true);

		_beginPos = CharaObj.Pos;
	}

	public override void Update()
	{
		const int moveDtTime = 100;
		// t runs from 0 to 1 as the timer goes from 0 to 100; a time of 50 gives 0.5.
		float t = (float)(_modeCnt.GetTime() % (moveDtTime + 1)) / moveDtTime;

		var mapObj = GameFw.GetCurrentMapObj();

		// マップデータが無い場合は消す
		if (mapObj == null)
		{
			CharaObj.RequestDelete();
			return;
		}

		// 水平方向の移動
		var dx = (mapObj.GetMapBlockWidth() / 2.0f * ((_beginPos.x > 0) ? 1.5f : -1.5f) - _beginPos.x);
		var dy = (-1.0f -_beginPos.y);
		// UP is used for the first half of the flight and DOWN for the second half.
		CharaObj.CurrDir = (t < 0.5f) ? Direction.DIR.UP : Direction.DIR.DOWN;
		CharaObj.PosX = _beginPos.x + dx * t;

		// 垂直方向の移動
		var jumpH = 15.0f;
		var jumpTerm = Mathf.Abs(dx) / jumpH;
		// This reduces to 15 - 60(0.5 - t)², an arc that adds 0 at both ends and 15 at t 0.5.
		var jumpOverTerm = (Mathf.Abs(dx / jumpTerm) + ((dx < 0) ? 1.0f : -1.0f) * ((dx) * (0.5f - t)) * ((dx) * (0.5f - t)) / ((jumpTerm * dx) / 4.0f));
		CharaObj.PosY = _beginPos.y + dy * t + jumpOverTerm;

		if (_modeCnt.GetTime() >= moveDtTime) { CharaObj.RequestDelete(); }

		_modeCnt.Update();
	}

	public override void Term() { }

	// 開始位置
	private Vector3 _beginPos;
}
