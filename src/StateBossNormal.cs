/*
 * Runs the boss's idle state. Each update checks for destruction or attack, moves the boss along a
 * looping hover path built from animation curves, and keeps a wait sound running until play stops.
 * Init captures settings and the start position and makes the model visible; Term stops the sound.
 */
using UnityEngine;
using CharacterModel = PCE2.CharacterModel;

public class StateBossNormal : StateBossBase
{
	int _waitTime;
	int _waitTransTime;
	AnimationCurve _waitCurveX;
	AnimationCurve _waitCurveY;
	float _waitMoveX;
	float _waitMoveY;
	float _waitDistance;

	Vector3 _startPos = Vector3.zero;

	SoundManager.SEHandle _moveSEHandle = new SoundManager.SEHandle();

	public StateBossNormal()
	{
		_modeCnt.Reset( false );
	}

	public override void Init()
	{
		_modeCnt.Reset( true );

		_waitTime = AnimSetting._BossWaitLoopTime;
		_waitTransTime = AnimSetting._BossWaitTransTime;
		_waitCurveX = AnimSetting._BossWaitCurveX;
		_waitCurveY = AnimSetting._BossWaitCurveY;
		_waitMoveX = AnimSetting._BossWaitMoveX;
		_waitMoveY = AnimSetting._BossWaitMoveY;
		_waitDistance = AnimSetting._BossWaitDistance;

		_startPos = CharaObj.Pos;

		var model = CharaObj.Model as BossModel;
		if( model != null ){
			model.SetMode( CharacterModel.CharaMode.ModeVisible );
		}

		_moveSEHandle = SoundManager.Instance.Play( SETagEnum.SETag.Boss_Wait, null );
	}

	public override void Update()
	{
		if( !CharaObj.CheckDestruction( PlayInfo.GetTimer().GetTime() ) ){
			CharaObj.CheckAttack();
		}
		
		// Gives the loop phase in 0..1 from game progress time: with a loop of 120 and progress
		// 300, 300 % 120 = 60 gives 0.5.
		var wait = Mathf.Clamp01( (float)( PlayInfo.GetProgressTime(true) % _waitTime ) / (float)_waitTime );
		var pos = new Vector3( _waitMoveX * _waitCurveX.Evaluate( wait ), _waitMoveY * _waitCurveY.Evaluate( wait ), _waitDistance );
		// For the first _waitTransTime ticks the boss blends from its start position toward the
		// hover point. The counter advances by one at the end of Update, so the first frame stays
		// at the start.
		if( _modeCnt.GetTime() < _waitTransTime ){
			wait = (float)_modeCnt.GetTime() / (float)_waitTransTime;
			CharaObj.Pos = Vector3.Lerp( _startPos, pos, wait );
		}
		else {
			CharaObj.Pos = pos;
		}

		if( !GameFw.IsPlaying() ){
			if( _moveSEHandle.handle > 0 ){
				SoundManager.Instance.Stop( ref _moveSEHandle );
				// Setting the handle to -1 keeps Stop from being called again here or in Term.
				_moveSEHandle.handle = -1;
			}
		}

		_modeCnt.Update( 1 );
	}

	public override void Term()
	{
		if( _moveSEHandle.handle > 0 ){
			SoundManager.Instance.Stop( ref _moveSEHandle );
			_moveSEHandle.handle = -1;
		}
	}
}
