/*
 * Runs the bomb jump. Init reads the start and landing positions, height and curve, works out the
 * jump duration from distance and speed, and fires the vibration, sound, HUD and effect requests.
 * Update moves the character each tick along a straight XY line, with the height taken from the
 * curve, and switches the model to 3D for the jump and back to 2D on arrival. Term runs the
 * landing side effects. All timing comes from _modeCnt, which Init resets and each Update advances
 * by one after reading it.
 */
using UnityEngine;

public class StatePacmanBombJump : StatePacmanBase {

	//ジャンプのアニメカーブ
	private AnimationCurve _animCurve = null;
	//開始時のウェイト時間
	private float _waitTimeStart = 0.0f;
	//終了時のウェイト時間
	private float _waitTimeEnd = 0.0f;
	//始点座標
	private Vector3 _beginPos = Vector3.zero;
	//終了座標
	private Vector3 _endPos = Vector3.zero;
	//ジャンプの高さ
	private float _height = 30.0f;
	//ジャンプのアニメ時間
	private float _animTime = 1.0f;
	//ジャンプの方向
	private Vector3 _jumpVec = Vector3.zero;
	//3D動作最高点へのオフセット
	private Vector3 _flyTopOffset = Vector3.zero;


	public StatePacmanBombJump()
	{
		_modeCnt.Reset(false);
	}

	/// <summary>
	/// 初期化(1回だけ呼ばれる)
	/// </summary>
	public override void Init()
	{
		// モードカウンターリセット.
		_modeCnt.Reset(true);

		// カレントマップ取得.
		MapObject map = GameFw.GetCurrentMapObj();
		if(map == null) {
			// Without a current map the state hands straight back to normal, and the rest of Init
			// is skipped, including the position, curve and duration setup.
			Pacman.StateCtrl.SetNextState(PCE2.PacmanState.kNormal);
			return;
		}

		_beginPos	= Pacman.Pos;
		_endPos		= Pacman.LandingPos;
		_height		= AnimSetting._BombJumpPacmanHeight;
		_animCurve	= AnimSetting._BombJumpPacmanCurve;

		//今回はジャンプの方向はブロックスラップ中では固定にしてみる
		_jumpVec = (_endPos-_beginPos).normalized;
		// When the start and landing positions coincide, normalizing gives zero. Down is used
		// instead so that the model rotation in Update still has a direction.
		if(_jumpVec == Vector3.zero) {
			_jumpVec = Vector3.down;
		}
		Rect territory = new Rect(
			new Vector2(
				0.0f,
				map.GetMapBlockWidth()*0.125f
			),
			new Vector2(
				map.GetMapBlockWidth(),
				map.GetMapBlockHeight()*0.125f
			)
		);

		Vector3 dirOffPos	= (_endPos-_beginPos)*0.5f + _beginPos;
		Vector3 rate		= map.GetPosRate(dirOffPos);
		Vector3 topDirPos	= new Vector3(
			rate.x*territory.width	+ territory.x,
			rate.y*territory.height	+ territory.y,
			_height
		);
		// 方向用補足座標算出
		_flyTopOffset = topDirPos-dirOffPos;

		// Duration is the straight distance plus the climb and descent (twice the height), divided
		// by speed scaled by rank, with the divisor floored at 1. Example: distance 40, height 30,
		// and speed times rate 2 give (40+60)/2 = 50 counter ticks.
		_animTime = ((_endPos-_beginPos).magnitude+_height*2.0f) / Mathf.Max(1.0f, AnimSetting._BombJumpPacmanSpeed*PlayInfo.GetPacmanBaseRankRate());


		//バイブ設定
		PacmanCharacter pacChara = (PacmanCharacter)GameFw.GetPacman();
		GameFw.GetMapFramework().StartVibration(pacChara.CurrDir, 0, MapTransEffect.VibType.BOMB, _animTime);

		//SE
		SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Bomb, null);
		SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Jump, null);

		//HUDにボム演出を依頼
		DisplayGame.Controll controll = GameFw.GetHudControll();
		if(controll != null) {
			controll.UseBombEffect();
		}

		//エフェクト
		if(Pacman.Model != null) {
			Effect.EffectID	effectIdJump	= Effect.EffectID.PACMAN_JUMP;
			Effect.EffectID	effectIdBomb	= Effect.EffectID.PACMAN_BOMB_JUMP;
			Transform		jointTrans		= Pacman.Model.GetEffectPivot();
			if(jointTrans == null) {
				jointTrans					= Pacman.Model.Model.transform;
			}
			//ジャンプ
			GameFramework gf1	= GameFramework.Instance;
			EffectGenerator	eg	= gf1.EffectGenerator;
			eg.CreateEffect(effectIdJump, jointTrans);
			//ボム
			GameFramework gf2	= GameFramework.Instance;
			eg					= gf2.EffectGenerator;
			// The jump effect is attached to the pivot, while the bomb effect is created with no
			// parent at the pivot's current world position.
			eg.CreateEffect(effectIdBomb, null, jointTrans.position);
		}

		//クエストへ通知
		QuestController.NotifyJumpUp();
	}

	/// <summary>
	/// 更新
	/// </summary>
	public override void Update()
	{
		float	time	= _modeCnt.GetTime() - _waitTimeStart;
		float	dtime	= _animTime;
		// The first Update sees time 0, so the switch to 3D happens on the following tick. Once
		// the model is 3D this branch is not taken again, so the jump action is set only once.
		if(time > 0.0f && time < dtime) {
			if(Pacman.Model.Mode == PCE2.CharacterModel.CharaMode.Mode2D) {
				//2D時はここで切り替え
				Pacman.SetModelMode3D();
				SetJumpAction((_endPos-_beginPos).magnitude);
			}
		}

		//ジャンプ
		float	rate	= Mathf.Clamp01(time/_animTime);
		float	add1	= _animCurve.Evaluate(rate);
		//XY補間
		float	sx		= _endPos.x-_beginPos.x;
		float	sy		= _endPos.y-_beginPos.y;
		//高さ
		float	mZ		= _height;
		//Pos
		Pacman.PosX			= _beginPos.x + sx*rate;
		Pacman.PosY			= _beginPos.y + sy*rate;
		// XY moves linearly while height follows the curve. Z is negated, so a larger curve value
		// moves the character toward negative Z.
		Pacman.PosZ			= -(_beginPos.z + mZ*add1);

		//ジャンプ中の回転
		SetModelQuat(_jumpVec, Vector3.back, true);

		// ジャンプ終了
		if(time >= _animTime) {
			// Snaps to the exact landing position so the interpolation cannot leave it short. The
			// 3D check makes the 2D switch happen once, even though this block runs on every tick
			// of the end wait.
			Pacman.Pos = _endPos;
			if(Pacman.Model.Mode == PCE2.CharacterModel.CharaMode.Mode3D) {
				Pacman.Model.BreakAnimation();
				Pacman.SetModelMode2D();
			}
		}

		// ジャンプ終了＋待つ時間
		if(time >= _animTime + _waitTimeEnd) {
			// 通常状態に戻す
			Pacman.StateCtrl.SetNextState(PCE2.PacmanState.kNormal);
		}

		_modeCnt.Update(1);
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	public override void Term()
	{
		//汎用処理：突入完了
		PlayInfo.SetForceTerritoryMode(Tuning._ghostForceTerritoryTimeByBomb);

		//クエストへ通知
		QuestController.NotifyLanding();

		//SE
		SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Landing, null);

		//エフェクト
		if(Pacman.Model != null) {
			Transform	jointTrans		= Pacman.Model.GetEffectPivot();
			if(jointTrans != null) {
				// Unlike Init, there is no fallback to the model transform here, so no landing
				// effect is made when the pivot is missing.
				Singleton<EffectGenerator>.Instance.CreateEffect(Effect.EffectID.PACMAN_LANDING, null, jointTrans.position);
			}
		}

		Pce2Input.SetVibrate(Pce2Input.VibrateType.BOMB_LANDING);

		//HUDにボム終了を通知
		DisplayGame.Controll controll = GameFw.GetHudControll();
		if(controll != null) {
			controll.NotifyBombStock(false);
		}
		
		Pacman.Stop();
	}




	//-------------------------------------------------------------
	//　private関数
	//-------------------------------------------------------------

	/**
	 * ジャンプのアクションをパックマンに指定する
	 */
	private void	SetJumpAction(float distance)
	{
		PCE2.Pacman.Animation.PacmanCommonActionList[,]	table	= {
			{
				PCE2.Pacman.Animation.PacmanCommonActionList.SmallBomJump_01,
				PCE2.Pacman.Animation.PacmanCommonActionList.SmallBomJump_02
			},
			{
				PCE2.Pacman.Animation.PacmanCommonActionList.MiddleBomJump_01,
				PCE2.Pacman.Animation.PacmanCommonActionList.MiddleBomJump_02
			},
			{
				PCE2.Pacman.Animation.PacmanCommonActionList.LargeBomJump_01,
				PCE2.Pacman.Animation.PacmanCommonActionList.LargeBomJump_02
			}
		};
		// The column alternates with the parity of the progress time, giving two variants per
		// size. The row picks the size by distance: at or below DistS picks Small, at or above
		// DistL picks Large, and anything between picks Middle.
		int	n1	= PlayInfo.GetProgressTime() % 2;
		int		n2	= 1;
		if(distance <= AnimSetting._BombJumpPacmanDistS) {
			n2	= 0;
		}
		else if(distance >= AnimSetting._BombJumpPacmanDistL) {
			n2	= 2;
		}
		Pacman.Model.SetCommonAction(table[n2, n1]);
	}
}
