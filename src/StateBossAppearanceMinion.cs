/*
 * Drives one boss piece through the entrance. A piece with index >= 0 starts at a random point
 * near the camera and flies along a curve, delayed by its index, to its pivot target around the
 * boss. It then sways near that target, and during Compress it follows the target as it moves
 * toward the boss, deleting itself at the end. The piece with a negative index is placed on its
 * target at once and, if it is the leader, plays a demo animation. Every piece deletes itself on
 * ApproachBoss or WaitGame, or as soon as the game is playing or the demo is skipped.
 */
using UnityEngine;
using PCE2;
using PCE2_Const;
using CharacterModel = PCE2.CharacterModel;
using Model = PCE2.Model;

/// <summary>
/// アピアランス
/// </summary>
public class StateBossAppearanceMinion : StateBossBase
{
	Vector3 _startPos = Vector3.zero;
	Vector3 _targetPos = Vector3.zero;
	AnimationCurve _animationCurve = new AnimationCurve();
	Vector3 _Velocity = Vector3.zero;
	/// <summary>
	/// Per-axis sway periods in frames, chosen in OnCombine and passed to GetCycleOffset.
	/// </summary>
	Vector3 _CycleTime = Vector3.zero;
	float _CycleRange = 1.0f;
	CountTimer _CycleTimer = new CountTimer(false);
	SubState _subState = SubState.Appear;
	int _animationTime = 0;
	float _appearDistance = 0.0f;
	float _scaleRate = 0.0f;

	enum SubState
	{
		None,       //無し.
		Appear,     //出現.
		Combine,    //合体.
		Compress,   //圧縮.
		Approach,   //接近.
		WaitGame,   //本編開始待ち.
		Max,        //最大数.
	}

	/// <summary>
	/// 公開プロパティ
	/// </summary>
	public BossMinionsCharacter MinionObj { get { return ((BossStateController)_parentController).GetCharacter() as BossMinionsCharacter; } }

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public StateBossAppearanceMinion()
	{
		_modeCnt.Reset(false);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Init()
	{
		CharaObj.SetModelMode3D();
		// OnAppear already sets the position and resets _modeCnt. _startPos is captured afterward
		// so it reflects that position.
		OnAppear();
		_startPos = CharaObj.Pos;
		_modeCnt.Reset(true);
		_CycleTimer.Reset(true);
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
			case SubState.Approach:
				{
				}
				break;
			case SubState.WaitGame:
				{
					//ゲーム開始通知が来るまで何もしない
				}
				break;
		}

		this._modeCnt.Update(1);

		// This check runs every frame after the sub-state update, so a skip or the game starting
		// removes the piece in any sub-state.
		if (GameFw.IsPlaying() || PlayInfo.BossDemoSkip)
		{
			CharaObj.RequestDelete();
		}
	}

	/// <summary>
	/// 終期化
	/// </summary>
	public override void Term()
	{
	}

	/// <summary>
	/// 各Notify処理用ユーティリティ
	/// </summary>
	/// <param name="msg"></param>
	/// <param name="param"></param>
	/// <returns></returns>
	public override int NotifyBossDemo(NotifyMessageBossAppear msg, int param = 0)
	{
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
				}
				break;
			case NotifyMessageBossAppear.ApproachBoss:
				{
					this.CharaObj.RequestDelete();
				}
				break;
			case NotifyMessageBossAppear.WaitGame:
				{
					this.CharaObj.RequestDelete();
				}
				break;
		}
		return result;
	}

	Vector3 GetTargetPos(float scale = 1.0f)
	{
		Vector3 result = Vector3.zero;
		if (this.MinionObj != null)
		{
			// The piece's offset is added to the boss position. The scale is passed through so
			// Compress can pull the target in. Without a character, the result is Vector3.zero.
			result = this.MinionObj.GetTargetPos(scale) + this.MinionObj.ParentBoss.Pos;
		}
		return result;
	}

	#region Appear

	/// <summary>
	/// 出現.
	/// </summary>
	private void OnAppear()
	{
		if (MinionObj.GetIndex() >= 0)
		{
			CameraPOV pov;
			pov = new CameraPOV();
			SingletonMonoBehaviour<CameraManager>.Instance.GameDirector.GetCameraPOV(ref pov);

			// The distance is 1 to 1.5 times the range. The direction's z lies between -0.5 and
			// -1, and the vector is normalized, so the length is exactly the distance.
			float distance = Random.Range(1.0f, 1.5f) * AnimSetting._BossAppearBossMinionAppearRange;
			Vector3 dirVec = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), Random.Range(-0.5f, -1.0f));
			CharaObj.Pos = pov.localPosition + (dirVec.normalized * distance);
		}
		else
		{
			CharaObj.Pos = GetTargetPos();

			GhostModel ghostModel = CharaObj.Model as GhostModel;
			if (MinionObj.IsLeader == true && ghostModel != null)
			{
				CharaObj.SetModelMode3D();
				ghostModel.SetGeneralAction(Model.Animation.GeneralActionList.BossDemo_01);
			}
		}

		this._subState = SubState.Appear;
		this._modeCnt.Reset(true);
	}

	/// <summary>
	/// 出現更新.
	/// </summary>
	private void UpdateAppear()
	{
		if (CharaObj.Model != null)
		{
			CharaObj.SetModelMode3D();
			if (MinionObj.GetIndex() >= 0)
			{
				// The piece stays hidden until OnCombine makes it visible.
				CharaObj.SetModelMode(CharacterModel.CharaMode.ModeHide);
			}
		}
		// Indexed pieces leave Appear on their first update. The negative-index piece stays in
		// Appear until a message arrives.
		if (MinionObj.GetIndex() >= 0)
		{
			this.OnCombine();
		}
	}

	#endregion Appear

	#region Combine

	/// <summary>
	/// 合体.
	/// </summary>
	private void OnCombine()
	{
		CharaObj.SetModelMode(CharacterModel.CharaMode.ModeVisible);
		CharaObj.Scale = Vector3.one * 1.6f;
		_startPos = CharaObj.Pos;
		_targetPos = GetTargetPos();

		// The negative-index piece keeps 1 frame. Mathf.Max keeps a pivot count of 0 from dividing
		// by zero.
		this._animationTime = 1;
		if (MinionObj.GetIndex() >= 0)
		{
			float index = (float)MinionObj.GetIndex() / (float)Mathf.Max(MinionObj.GetPivotCount(), 1);
			// This matches the curve term in the boss's own combine timing. For example, with 4
			// pivots and index 2, the time is curve(0.5) times the combine time.
			this._animationTime = (int)(AnimSetting._BossAppearBossCombineTimeCurve.Evaluate(index) *
													 AnimSetting._BossAppearBossCombineTime);
		}
		this._animationCurve = AnimSetting._BossAppearBossCombineCurve;
		// The integer Random.Range excludes its max, so each period is 20 to 59 frames.
		int min = 20;	//20.frame
		int max = 60;	//60.frame
		this._CycleTime = new Vector3((float)Random.Range(min, max), (float)Random.Range(min, max), (float)Random.Range(min, max));
		//揺れ幅に差を付ける
		this._CycleRange = Random.Range(0.5f, 1.0f);

		this._subState = SubState.Combine;
		this._modeCnt.Reset(true);
	}

	/// <summary>
	/// 合体更新.
	/// </summary>
	private void UpdateCombine()
	{
		float scale = Mathf.Clamp01((float)_modeCnt.GetTime() / (float)_animationTime);
		if (scale < 1.0f)
		{
			Vector3 pos;
			pos = Vector3.Lerp(_startPos, _targetPos, this._animationCurve.Evaluate(scale));
			_Velocity = pos - CharaObj.Pos;
			CharaObj.Pos = pos;
		}
		else
		{
			if (MinionObj.GetIndex() >= 0)
			{
				// The sway timer advances only after arrival, so every piece's sway starts from
				// count 1.
				_CycleTimer.Update(1);
				int count = _CycleTimer.GetTime();
				CharaObj.Pos = _targetPos + CharaObj.GetCycleOffset(count, _CycleTime, _CycleRange);
			}
		}
		if (this.MinionObj.ParentBoss != null)
		{
			Vector3 parentPos = this.MinionObj.ParentBoss.Pos;
			// The turn weight is 0 for the first half of the flight and full at the end. For
			// example, scale 0.75 gives 0.5.
			SetModelQuatLerp(Vector3.forward, CharaObj.Pos - parentPos, Mathf.Clamp01((scale - 0.5f) * 2f), Vector3.up);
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
		this._animationCurve = AnimSetting._BossAppearBossCombineCompressCurve;
		this._scaleRate = AnimSetting._BossAppearBossCombineCompressScale;

		this._subState = SubState.Compress;
		this._modeCnt.Reset(true);
	}

	/// <summary>
	/// 圧縮更新.
	/// </summary>
	private void UpdateCompress()
	{
		float scale = Mathf.Clamp01((float)_modeCnt.GetTime() / (float)_animationTime);
		// Only indexed pieces move here. Once scale reaches 1, every piece deletes itself.
		if (scale < 1.0f)
		{
			if (MinionObj.GetIndex() >= 0)
			{
				float animeScale = Mathf.Clamp01(this._animationCurve.Evaluate(scale));
				// The target moves from the compress-scale offset toward the full offset as the
				// curve rises.
				float resultScale = Mathf.Lerp(this._scaleRate, 1.0f, animeScale);
				this._targetPos = GetTargetPos(resultScale);

				_CycleTimer.Update(1);
				int count = _CycleTimer.GetTime();
				CharaObj.Pos = _targetPos + CharaObj.GetCycleOffset(count, _CycleTime, _CycleRange);
				if (this.MinionObj.ParentBoss != null)
				{
					Vector3 parentPos = this.MinionObj.ParentBoss.Pos;
					// The piece turns back to forward, fully by scale 0.25, because the weight is
					// 4 times the scale.
					SetModelQuatLerp(CharaObj.Pos - parentPos, Vector3.forward, Mathf.Clamp01(4.0f * scale), Vector3.up);
				}
			}
		}
		else
		{
			//自分はここで削除.
			CharaObj.RequestDelete();
		}
	}
	#endregion Compress
}
