/*
 * Plays the boss entrance as a chain of sub-states: Appear, Combine, Compress, Expansion, Approach
 * and WaitGame. Each Update* method only tests its timer and, when it is done, posts the next
 * message through GameFw.NotifyBossAppearMsg. The sub-state changes only when NotifyBossDemo
 * receives a message and runs the matching On* handler, which sets timings, effects and sound and
 * resets _modeCnt. IsEnableMoveMap and IsEnableShowReadyGo read the Approach countdown. Once
 * GameFw.IsPlaying is true in WaitGame, control passes to BossState.kNormal.
 */
using UnityEngine;
using PCE2;
using Boss = PCE2.Boss;

/// <summary>
/// アピアランス
/// </summary>
public class StateBossAppearance : StateBossBase
{
	Vector3 _startPos = Vector3.zero;
	Vector3 _targetPos = Vector3.zero;
	AnimationCurve _animationCurve = new AnimationCurve();
	/// <summary>
	/// This is the number of pieces UpdateCombine spawns per frame. It is also the divisor in
	/// OnCombine's timing formula.
	/// </summary>
	int _CreateMinionCnt = 2;
	SubState _subState = SubState.Appear;
	int _animationTime = 0;
	float _appearDistance = 0.0f;
	/// <summary>
	/// Index of the next pivot piece to spawn. It counts up across Combine frames until it reaches
	/// _createMinionNum.
	/// </summary>
	int _createMinionIdx = 0;
	int _createMinionNum = 0;
	float _startScale = 1.0f;
	/// <summary>
	/// Generation id of the running entrance effect, so the effect can be stopped later. Null means
	/// none is active.
	/// </summary>
	int? _opEffectGenID = null;

	/// <summary>
	/// Kept so the combine sound can be stopped before it is replayed, and again in OnWaitGame.
	/// </summary>
	SoundManager.SEHandle _seHandle = null;

	enum SubState
	{
		None,       //無し.
		Appear,     //出現.
		Combine,    //合体.
		Compress,   //圧縮.
		Expansion,  //膨張.
		Approach,   //接近.
		WaitGame,   //本編開始待ち.
		Max,        //最大数.
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public StateBossAppearance()
	{
		_modeCnt.Reset(false);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Init()
	{
		_modeCnt.Reset(true);
		//初期化.
		CharaObj.Pos = new Vector3(0.0f, 0.0f, AnimSetting._BossAppearDistance);
		// The body stays hidden until Compress ends. The number of model pivots sets how many
		// pieces Combine spawns.
		BossModel bossModel = CharaObj.Model as BossModel;
		if (bossModel != null)
		{
			bossModel.VisibleBody(false);
			// If the model is not a BossModel, this stays 0, and Combine then creates only the
			// piece with index -1.
			_createMinionNum = bossModel.GetPivotList().Count;
		}
	}

	/// <summary>
	/// 毎フレームの更新処理
	/// </summary>
	public override void Update()
	{
		switch (this._subState)
		{
			case SubState.Appear:
				{
					this.UpdateAppear();
				}
				break;
			case SubState.Combine:
				{
					this.UpdateCombine();
				}
				break;
			case SubState.Compress:
				{
					this.UpdateCompress();
				}
				break;
			case SubState.Expansion:
				{
					this.UpdateExpansion();
				}
				break;
			case SubState.Approach:
				{
					this.UpdateApproach();
				}
				break;
			case SubState.WaitGame:
				{
					//ゲーム開始通知が来るまで何もしない
					this.UpdateWaitGame();
				}
				break;
		}


		// The counter advances after the sub-state update, so an On* handler called from an
		// Update* method resets it before this advance and the next update reads time 1.
		this._modeCnt.Update(1);
	}

	/// <summary>
	/// 終期化
	/// </summary>
	public override void Term()
	{
		BossModel bossModel = CharaObj.Model as BossModel;
		if (bossModel != null)
		{
			bossModel.VisibleBody(true);
			// Term restores body visibility and the Wait action whatever sub-state the sequence
			// was left in.
			bossModel.SetAction(Boss.Animation.BossActionList.Wait);
		}
	}

	/// <summary>
	/// 迷路をスクロール処理可能かどうか
	/// </summary>
	/// <returns></returns>
	public override bool IsEnableMoveMap()
	{
		bool result = false;
		if (_subState == SubState.WaitGame)
		{
			result = true;
		}
		else if (_subState == SubState.Approach)
		{
			// The Approach timer covers the expansion wait plus the approach time, because
			// UpdateApproach subtracts the wait first. totalTime minus elapsed time is the number
			// of frames left. For example, with approach 60, wait 30 and a move start of 20,
			// scrolling is allowed from frame 71, since 90 - 71 = 19 < 20.
			int totalTime = (AnimSetting._BossAppearBossApproachTime + AnimSetting._BossAppearBossCombineExpansionWaitTime);
			if ((totalTime - _modeCnt.GetTime()) < AnimSetting._BossAppearMazeMoveStartTime)
			{
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// ReadyGoの表示を許可するかどうか
	/// </summary>
	/// <returns></returns>
	public override bool IsEnableShowReadyGo(bool isGo)
	{
		bool result = false;
		if (_subState == SubState.Approach)
		{
			int totalTime = (AnimSetting._BossAppearBossApproachTime + AnimSetting._BossAppearBossCombineExpansionWaitTime);
			if (isGo == true)
			{
				// Go uses its own threshold on the same countdown as Ready. Each flag turns true
				// once fewer frames than its setting remain.
				if ((totalTime - _modeCnt.GetTime()) < AnimSetting._BossAppearShowGoTime)
				{
					result = true;
				}
			}
			else
			{
				if ((totalTime - _modeCnt.GetTime()) < AnimSetting._BossAppearShowReadyTime)
				{
					result = true;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// 各Notify処理用ユーティリティ
	/// </summary>
	/// <param name="msg"></param>
	/// <param name="param"></param>
	/// <returns></returns>
	public override int NotifyBossDemo(NotifyMessageBossAppear msg, int param = 0)
	{
		// The result is 0 for every message, whether or not it is handled.
		int result = 0;
		switch (msg)
		{
			case NotifyMessageBossAppear.Start:
				{
					this.OnAppear();
				}
				break;
			case NotifyMessageBossAppear.CombineBossMinion:
				{
					this.OnCombine();
				}
				break;
			case NotifyMessageBossAppear.CompressBossMinion:
				{
					this.OnCompress();
				}
				break;
			case NotifyMessageBossAppear.ExpandBoss:
				{
					this.OnExpansion();
				}
				break;
			case NotifyMessageBossAppear.ApproachBoss:
				{
					this.OnApproach();
				}
				break;
			case NotifyMessageBossAppear.WaitGame:
				{
					this.OnWaitGame();
				}
				break;
		}
		return result;
	}

	private GhostCharacterBase.ColorType GetBossMinionsColor()
	{
		GhostCharacterBase.ColorType color = GhostCharacterBase.ColorType.kAkabei;
		if (PlayInfo.GetTuningParamCource() == null)
		{
			return color;
		}

		// Skin ids 0 to 3 select a color. Any other id, or a missing course, gives kAkabei.
		switch (PlayInfo.GetTuningParamCource().defBossSkinId)
		{
			case 0:	//赤
				color = GhostCharacterBase.ColorType.kAkabei;
				break;
			case 1:	//ピンク
				color = GhostCharacterBase.ColorType.kPinky;
				break;
			case 2:	//青
				color = GhostCharacterBase.ColorType.kAosuke;
				break;
			case 3:	//オレンジ
				color = GhostCharacterBase.ColorType.kGuzuta;
				break;
			default:
				color = GhostCharacterBase.ColorType.kAkabei;
				break;
		}

		return color;
	}

	#region Appear

	/// <summary>
	/// 出現.
	/// </summary>
	private void OnAppear()
	{
		BossModel bossModel = CharaObj.Model as BossModel;
		if (bossModel != null)
		{
			bossModel.VisibleBody(false);
		}
		CharaObj.Pos = new Vector3(0.0f, 0.0f, AnimSetting._BossAppearDistance);
		this._animationTime = AnimSetting._BossAppearWaitTime;
		this._subState = SubState.Appear;
		this._modeCnt.Reset(true);
	}

	/// <summary>
	/// 出現更新.
	/// </summary>
	private void UpdateAppear()
	{
		// The message is posted on every update while the timer is at or past the wait time, until
		// the sub-state changes.
		float scale = Mathf.Clamp01((float)_modeCnt.GetTime() / (float)_animationTime);
		if (scale >= 1.0f)
		{
			GameFw.NotifyBossAppearMsg(NotifyMessageBossAppear.CombineBossMinion);
		}
	}

	#endregion Appear

	#region Combine

	/// <summary>
	/// 合体.
	/// </summary>
	private void OnCombine()
	{
		BossMinionsCharacter minionObj;
		// The piece with index -1 and flag true is created once here. The pivot-indexed pieces are
		// spawned a few per frame in UpdateCombine.
		minionObj = GameFw.CreateBossMinions(GetBossMinionsColor(), CharaObj as BossCharacter, -1, true);
		if (minionObj != null)
		{
			minionObj.SetPivotCount(_createMinionNum);
			minionObj.SetTotalCount(_createMinionNum);
			minionObj.Notify(NotifyMessage.BossAppearance);
		}
		//Time計算.
		_animationTime = 0;
		for (int idx = 0; idx < _createMinionNum; idx++)
		{
			// (idx + cnt - 1) / cnt is integer ceiling division, standing in for the frame the
			// piece spawns on. The curve term is the same travel time each piece computes for
			// itself from index / pivot count. For example, with 6 pieces, 2 per frame and idx 5:
			// (5 + 1) / 2 = 3, plus curve(5/6) times the combine time. The largest value over all
			// pieces is kept.
			int timeStep = ((idx + (_CreateMinionCnt - 1)) / _CreateMinionCnt) +
						   ((int)(AnimSetting._BossAppearBossCombineTimeCurve.Evaluate((float)idx / (float)_createMinionNum) *
						   (float)AnimSetting._BossAppearBossCombineTime));
			if (timeStep > _animationTime)
			{
				_animationTime = timeStep;
			}
		}
		_animationTime += AnimSetting._BossAppearBossCombineWaitTime;

		// カメラ通知
		CameraManager.Instance.Notify(CameraManager.NotifyLabel.BOSS_UNITE);

		//サウンド.
		if (_seHandle != null)
		{
			// Stopping the old handle first means only one combine sound is tracked at a time.
			SingletonMonoBehaviour<SoundManager>.Instance.Stop(ref _seHandle);
			_seHandle = null;
		}
		_seHandle = SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Boss_Combine);

		if (CharaObj.Model != null)
		{
			Effect.EffectID effectID = Effect.EffectID.BOSS_OP_RED;
			GhostCharacterBase.ColorType color = GetBossMinionsColor();
			switch (color)
			{
				case GhostCharacterBase.ColorType.kAosuke:	//青
					effectID = Effect.EffectID.BOSS_OP_BLUE;
					break;
				case GhostCharacterBase.ColorType.kGuzuta:	//オレンジ
					effectID = Effect.EffectID.BOSS_OP_ORANGE;
					break;
				case GhostCharacterBase.ColorType.kPinky:	//ピンク
					effectID = Effect.EffectID.BOSS_OP_PINK;
					break;
			}

			// If the model has no effect pivot, the effect is placed at the model root instead.
			Transform pivotBone = CharaObj.Model.GetEffectPivot();
			if (pivotBone == null)
			{
				pivotBone = CharaObj.Model.Model.transform;
			}
			// The id is kept so OnExpansion or OnWaitGame can stop this effect.
			_opEffectGenID = Singleton<EffectGenerator>.Instance.CreateEffect(effectID, null, pivotBone.position, null, false, true, null);
		}

		//Update処理に移行する.
		this._subState = SubState.Combine;
		this._modeCnt.Reset(true);
	}

	/// <summary>
	/// 合体更新.
	/// </summary>
	private void UpdateCombine()
	{
		//ボスのパーツを出現.
		bool createFlag = false;
		// Pieces spawn _CreateMinionCnt per frame. With 5 pivots and 2 per frame, the spawn frames
		// create 2, 2 and 1 pieces.
		for (int cnt = 0; cnt < _CreateMinionCnt; cnt++)
		{
			if (_createMinionIdx < _createMinionNum)
			{
				BossMinionsCharacter minionObj;
				minionObj = GameFw.CreateBossMinions(GetBossMinionsColor(), CharaObj as BossCharacter, _createMinionIdx, false);
				if (minionObj != null)
				{
					minionObj.SetPivotCount(_createMinionNum);
					minionObj.SetTotalCount(_createMinionNum);
					minionObj.Notify(NotifyMessage.BossAppearance);
				}
				_createMinionIdx++;
				createFlag = true;
			}
		}
		if (createFlag == false)
		{
			// The wait is only checked on frames that spawn nothing. _modeCnt has run since
			// OnCombine, so spawn frames count toward the time, and the threshold adds the combine
			// wait on top of _animationTime.
			if (_modeCnt.GetTime() > (_animationTime + AnimSetting._BossAppearBossCombineWaitTime))
			{
				GameFw.NotifyBossAppearMsg(NotifyMessageBossAppear.CompressBossMinion);
			}
		}
	}

	#endregion Combine

	#region Compress

	/// <summary>
	/// 圧縮.
	/// </summary>
	private void OnCompress()
	{
		this._animationTime = AnimSetting._BossAppearBossCombineCompressTime;

		CameraManager.Instance.Notify(CameraManager.NotifyLabel.BOSS_SHRINK);

		this._subState = SubState.Compress;
		this._modeCnt.Reset(true);
	}

	/// <summary>
	/// 圧縮更新.
	/// </summary>
	private void UpdateCompress()
	{
		// The body becomes visible with the Default action only when Compress ends, just before
		// the Expansion message is posted.
		float scale = Mathf.Clamp01((float)_modeCnt.GetTime() / (float)_animationTime);
		if (scale >= 1.0f)
		{
			BossModel bossModel = CharaObj.Model as BossModel;
			if (bossModel != null)
			{
				bossModel.VisibleBody(true);
				bossModel.SetAction(Boss.Animation.BossActionList.Default);
			}

			GameFw.NotifyBossAppearMsg(NotifyMessageBossAppear.ExpandBoss);
		}
	}

	#endregion Compress

	#region Expansion

	/// <summary>
	/// 膨張.
	/// </summary>
	private void OnExpansion()
	{
		this._animationTime = AnimSetting._BossAppearBossCombineExpansionTime;
		this._animationCurve = AnimSetting._BossAppearBossCombineExpansionCurve;
		this._startScale = AnimSetting._BossAppearBossCombineCompressScale;
		// The boss starts at the same compress scale that the pieces use as their shrink rate,
		// then grows back to 1 in UpdateExpansion.
		CharaObj.Scale = Vector3.one * this._startScale;

		CameraManager.Instance.Notify(CameraManager.NotifyLabel.BOSS_TO_GAME);

		// The combine effect is stopped before the wave effect reuses the same id field.
		if (_opEffectGenID != null)
		{
			Singleton<EffectGenerator>.Instance.StopEffectByGenerateID(_opEffectGenID.Value, true);
			_opEffectGenID = null;
		}

		if (CharaObj.Model != null)
		{
			Effect.EffectID effectID = Effect.EffectID.BOSS_WAVE_RED;
			GhostCharacterBase.ColorType color = GetBossMinionsColor();
			switch (color)
			{
				case GhostCharacterBase.ColorType.kAosuke:	//青
					effectID = Effect.EffectID.BOSS_WAVE_BLUE;
					break;
				case GhostCharacterBase.ColorType.kGuzuta:	//オレンジ
					effectID = Effect.EffectID.BOSS_WAVE_ORANGE;
					break;
				case GhostCharacterBase.ColorType.kPinky:	//ピンク
					effectID = Effect.EffectID.BOSS_WAVE_PINK;
					break;
			}

			Transform pivotBone = CharaObj.Model.GetEffectPivot();
			if (pivotBone == null)
			{
				pivotBone = CharaObj.Model.Model.transform;
			}
			_opEffectGenID = Singleton<EffectGenerator>.Instance.CreateEffect(effectID, null, pivotBone.position, null, false, true, null);
		}

		this._subState = SubState.Expansion;
		this._modeCnt.Reset(true);
	}

	/// <summary>
	/// 膨張更新.
	/// </summary>
	private void UpdateExpansion()
	{
		// The ratio is left unclamped so that any time past the end sets the scale to exactly 1.
		// For example, with a start scale of 0.5 and a curve value of 0.5, the scale is 0.75.
		float scale = (float)_modeCnt.GetTime() / (float)_animationTime;
		if (scale <= 1.0f)
		{
			float animeScale = Mathf.Clamp01(_animationCurve.Evaluate(scale));
			float resultScale = Mathf.Lerp(_startScale, 1.0f, animeScale);
			CharaObj.Scale = Vector3.one * resultScale;
		}
		else
		{
			CharaObj.Scale = Vector3.one;
		}
		// Using >= posts the message on the final frame itself, the same frame the curve reaches
		// 1.
		if (_modeCnt.GetTime() >= _animationTime)
		{
			GameFw.NotifyBossAppearMsg(NotifyMessageBossAppear.ApproachBoss);
		}
	}

	#endregion Expansion

	#region Approach

	/// <summary>
	/// 接近.
	/// </summary>
	private void OnApproach()
	{
		_animationTime = AnimSetting._BossAppearBossApproachTime;
		_animationCurve = AnimSetting._BossAppearBossApproachCurve;
		_appearDistance = AnimSetting._BossAppearDistance;

		BossModel bossModel = CharaObj.Model as BossModel;
		if (bossModel != null)
		{
			bossModel.SetAction(Boss.Animation.BossActionList.Default);
		}

		this._subState = SubState.Approach;
		this._modeCnt.Reset(true);
	}

	/// <summary>
	/// 接近更新.
	/// </summary>
	private void UpdateApproach()
	{
		// During the first _BossAppearBossCombineExpansionWaitTime frames this value is negative.
		// It clamps to 0, so the boss holds at curve(0) times the distance. The approach ends at
		// wait + approach frames, which is the totalTime used by the query methods.
		int animationTime = _modeCnt.GetTime() - AnimSetting._BossAppearBossCombineExpansionWaitTime;
		float scale = Mathf.Clamp01((float)animationTime / (float)_animationTime);
		CharaObj.PosZ = _appearDistance * _animationCurve.Evaluate(scale);

		if (scale >= 1.0f)
		{
			GameFw.NotifyBossAppearMsg(NotifyMessageBossAppear.WaitGame);
		}
	}

	#endregion Approach

	#region WaitGame

	/// <summary>
	/// 本編開始待ち
	/// </summary>
	private void OnWaitGame()
	{
		BossModel bossModel = CharaObj.Model as BossModel;
		if (bossModel != null)
		{
			bossModel.VisibleBody(true);
		}

		if (_seHandle != null)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.Stop(ref _seHandle);
			_seHandle = null;
		}
		//演出で出したエフェクトを止める
		if (_opEffectGenID != null)
		{
			Singleton<EffectGenerator>.Instance.StopEffectByGenerateID(_opEffectGenID.Value, true);
			_opEffectGenID = null;
		}

		this._subState = SubState.WaitGame;
		this._modeCnt.Reset(true);
	}

	/// <summary>
	/// 本編開始待ち更新
	/// </summary>
	private void UpdateWaitGame()
	{
		//Gameが始まるまで待機
		if (GameFw.IsPlaying())
		{
			// Moving to kNormal runs Term, which shows the body and sets the Wait action.
			CharaObj.StateCtrl.SetNextState(BossState.kNormal);
		}
	}

	#endregion WaitGame
}
