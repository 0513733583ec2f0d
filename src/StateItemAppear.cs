/*
 * Lowers an item into place. Init loads height, duration and curve from the animation settings and
 * starts a spotlight at the slanted appear position, handing its id to a 1UP character so Notify
 * can stop it. Update sets Z from the curve and switches to kNormal once the timer reaches the
 * duration.
 */
using UnityEngine;

public class StateItemAppear : StateItemBase
{
	public StateItemAppear() { _modeCnt.Reset(false); }

	public override void Init()
	{
		CharaObj.SetModelMode2D();

		_modeCnt.Reset(true);

		// Start and end are the same point, so X and Y stay fixed and only Z moves.
		_beginPos = _endPos = CharaObj.GetAppearPos();

		_height = AnimSetting._1UPAppearHeight;
		_animTime = AnimSetting._1UPAppearTime;
		_animCurve = AnimSetting._1UPAppearCurve;

		var effectPos = GameFramework.Instance.CalcSlantPos(_endPos);

		int? genId = Singleton<EffectGenerator>.Instance.CreateEffect(Effect.EffectID.SPOTLIGHT_1UP, null, effectPos, null, false, false);

		var _1upCharaObj = CharaObj as ItemOneUpCharacter;
		if (_1upCharaObj != null) { _1upCharaObj.SpotLightGenId = genId; }
	}

	public override void Update()
	{
		var t = Mathf.Clamp01(_modeCnt.GetTime() / _animTime);	// t∈[0, 1]
		var z = _animCurve.Evaluate(t);							// z∈[0, 1]

		// xとyは線形補間
		var dx = _endPos.x - _beginPos.x;
		var dy = _endPos.y - _beginPos.y;
		CharaObj.PosX = _beginPos.x + dx * t;
		CharaObj.PosY = _beginPos.y + dy * t;
		// For example, a _height of 150 and a curve value of 0.5 give a Z of -75.
		CharaObj.PosZ = (-_height * z);

		if (_modeCnt.GetTime() >= _animTime) { CharaObj.StateCtrl.SetNextState(PCE2.ItemState.kNormal); }

		_modeCnt.Update();
	}

	public override void Term() { }

	private AnimationCurve _animCurve;

	// 開始〜終了位置
	private Vector3 _beginPos = Vector3.zero;
	private Vector3 _endPos = Vector3.zero;
	private float _animTime = 70.0f;
	private float _height = 150.0f;
}
