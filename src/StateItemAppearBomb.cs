/*
 * Moves an item along a curved path from its appear point to Pacman, re-reading Pacman's position
 * every frame so the target follows him. It sends the character an Eaten message when the duration
 * elapses or Pacman is missing.
 */
using UnityEngine;

public class StateItemAppearBomb : StateItemBase
{
	public StateItemAppearBomb() { _modeCnt.Reset(false); }

	public override void Init()
	{
		CharaObj.SetModelMode2D();

		_modeCnt.Reset(true);

		_beginPos = _endPos = CharaObj.GetAppearPos();
		_height = AnimSetting._BombItemAppearHeight;
		_animTime = AnimSetting._BombItemAppearTime;
		_animCurve = AnimSetting._BombItemAppearCurve;
	}

	public override void Update()
	{
		// Once deletion is requested, the state stops moving the item and sending messages.
		if (CharaObj.IsRequestedDelete()) { return; }

		var pacman = GameFw.GetPacman() as PacmanCharacter;
		if (pacman == null)
		{
			CharaObj.Notify(PCE2.NotifyMessage.Eaten);
			return;
		}

		_endPos = pacman.Pos;

		var t = Mathf.Clamp01(_modeCnt.GetTime() / _animTime);	// t∈[0, 1]
		var z = _animCurve.Evaluate(t);							// z∈[0, 1]

		// xとyは線形補間
		var dx = _endPos.x - _beginPos.x;
		var dy = _endPos.y - _beginPos.y;
		CharaObj.PosX = _beginPos.x + dx * t;
		CharaObj.PosY = _beginPos.y + dy * t;
		// The height offset is measured from Pacman's Z rather than from zero.
		CharaObj.PosZ = (_endPos.z - _height * z);

		if (_modeCnt.GetTime() >= _animTime) { CharaObj.Notify(PCE2.NotifyMessage.Eaten); }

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
