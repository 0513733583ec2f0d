/*
 * Flies a ghost from its current position back to its home position in an arc, then switches to
 * kNestLoop. Init records the start and end points and takes an index from the train, so later
 * ghosts fly one frame longer each. Every unfrozen frame computes progress from the fly timer: X
 * and Y move linearly plus a vertical bulge, and Z is lifted along an animation curve. Term stops
 * the fly timer and clears the train's IsEatedPacman flag, as Update also does each frame.
 */
using UnityEngine;

public class StateGhostReturnNestFly : StateGhostBase
{
	private int _flyIndex;
	private int _flyNum;
	private float _height;
	private AnimationCurve _animCurve;

	private Vector3 _beginPos = new Vector3();
	private Vector3 _endPos = new Vector3();

	public StateGhostReturnNestFly()
	{
	}

	// 初期化処理
	public override void Init()
	{
		CharaObj.StartFlyTimer();
		_modeCnt.Reset(true);

		_beginPos = CharaObj.Pos;
		_endPos = CharaObj.GetHomePos();
		_height = AnimSetting._AngryJumpGhostHeight;
		_animCurve = AnimSetting._AngryJumpGhostCurve;
		// The nudge keeps the X width away from zero, which would make width2 zero and divide by
		// zero in the bulge formula.
		if (Mathf.Abs(_beginPos.x - _endPos.x) <= 0.01f)
		{
			_beginPos.x += 0.030f;
		}
		_flyIndex = 0;
		TrainObject trainObj = CharaObj.GetParentTrainObject();
		if (trainObj != null)
		{
			_flyIndex = CharaObj.GetTrainIndex();
		}
		CharaObj.ModelQuat = Quaternion.identity;
	}
	
	// 更新処理
	public override void Update()
	{
		if( CharaObj.FreezeCnt.IsRunning() )
			return;

		// モデルをデフォルト表示にする
		if( CharaObj.GetModelMode() == PCE2.CharacterModel.CharaMode.Mode2D )
		{
			CharaObj.SetModelMode3D();
		}

		if (CharaObj.Model != null && CharaObj.Model.IsVisible) {
			CharaObj.SetModelMode( PCE2.CharacterModel.CharaMode.ModeVisible );
		}

		if (CharaObj.GetParentTrainObject() != null)
		{
			CharaObj.GetParentTrainObject().IsEatedPacman = false;
		}

		// A miss uses Pac-Man's death animation length and any other cause uses 75 frames. Index 2
		// with a 75 base gives flyTimeMax 77.
		int flyTimeBase = (CharaObj.GetCauseOfNest() == GhostCharacterBase.CauseNest.kMiss) ? Tuning._pacmanDeadAnimTime : 75;
		int flyTimeMax = flyTimeBase + _flyIndex * 1;
		// Progress is fly time over flyTimeMax, clamped to 0..1. At fly time 77 of 77 it is 1.
		float flyRate = Mathf.Clamp01((float)(CharaObj.GetFlyTime() % (flyTimeMax + 1)) / (float)flyTimeMax);
		float width = _endPos.x - _beginPos.x;
		float height = _endPos.y - _beginPos.y;
		float height2 = _endPos.z - _beginPos.z;
		float t = _animCurve.Evaluate(flyRate);
		// Z moves linearly toward the end and is offset by _height scaled by the curve value.
		CharaObj.PosZ = -this._height * t + height2 * flyRate + _beginPos.z;
		// The ghost faces right for the first half of the flight and left for the second.
		CharaObj.CurrDir = (flyRate < 0.5f) ? Direction.DIR.RIGHT : Direction.DIR.LEFT;
		CharaObj.PosX = _beginPos.x + width * flyRate;
		float dx = 15f;
		float width2 = Mathf.Abs(width) / dx;
		// Parabolic Y bulge: it is 0 at both ends and rises to dx (15) at mid-flight, whatever the
		// width, so the arc bends in Y as well.
		float t2 = Mathf.Abs(width / width2) + ((width < 0f) ? 1f : -1f) * width * (0.5f - flyRate) * (width * (0.5f - flyRate)) / (width2 * width / 4f);
		CharaObj.PosY = _beginPos.y + height * flyRate + t2;

		// The check runs before the timer advances, so the ghost snaps exactly onto the home
		// position on the final frame.
		if( CharaObj.GetFlyTime() >= flyTimeMax )
		{
			CharaObj.Pos = _endPos;
			CharaObj.StateCtrl.SetNextState( PCE2.GhostState.kNestLoop );
		}
		
		CharaObj.UpdateFlyTimer();
		_modeCnt.Update(1);
	}

	// ステート終了時、次のステートを設定できる最後のタイミング
	public override void Term()
	{
		CharaObj.StopFlyTimer();
		if (CharaObj.GetParentTrainObject() != null)
		{
			CharaObj.GetParentTrainObject().IsEatedPacman = false;
		}
	}
}
