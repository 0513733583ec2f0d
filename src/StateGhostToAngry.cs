/*
 * Moves a ghost in an arcing jump to a landing spot when it turns angry. Init picks the landing
 * point, works out the arc's top offset from the map, and, for a train leader, starts jump and
 * landing effects in its color. Update takes its progress from the train's angry timer, switches
 * the ghost to 3D for the jump, and moves it along the arc. When that time runs out it lands the
 * ghost, returns it to 2D and asks for the normal state. Term stops the leader's landing marker.
 */
using UnityEngine;

public class StateGhostToAngry : StateGhostBase
{
	public StateGhostToAngry()
	{
		// 計時開始
		_modeCnt.Reset(false);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Init()
	{
		if(CharaObj == null)
		{
			return;
		}
		MapObject currMap  = GameFw.GetCurrentMapObj();
		if(currMap == null || CharaObj == null)
		{
			// Without a map there is nowhere to land, so the jump is skipped and the ghost returns
			// to the normal state.
			CharaObj.StateCtrl.SetNextState(PCE2.GhostState.kNormal);
			return;
		}

		// 着地点を決める
		CharaObj.CurrDir = Direction.DIR.NOTHING;
		CharaObj.Hit.Reset();
		_beginPos = CharaObj.Pos;
		// Searches from the train's angry start position for a spot where a ghost can land. If
		// none is found, the start position itself is used.
		if(currMap.FindSpace(ref _endPos,
							CharaObj.GetParentTrainObject().GetAngryStartPos(),
							CharaObj.CurrDir,
							MapParam.Attr.kGhostCanLanding) == false)
		{
			_endPos = CharaObj.GetParentTrainObject().GetAngryStartPos();
		}

		// ジャンプの設定を取得
		_height = AnimSetting._AngryJumpGhostHeight; 
		// The peak height and the height curve come from the animation settings, replacing the
		// default height of 30.
		_animCurve = AnimSetting._AngryJumpGhostCurve;
		
		// 飛行範囲を求める
		Rect diff = new  Rect(new Vector2(0.0f, currMap.GetMapBlockWidth() * 0.125f),
							  new Vector2(currMap.GetMapBlockWidth(), currMap.GetMapBlockHeight()));
		// 頂点座標
		Vector3 middle = ((_endPos - _beginPos) * 0.5f + _beginPos);
		// The rate from GetPosRate is scaled by one map block's width and height, and y is raised
		// by an eighth of the block width.
		Vector3 normal = currMap.GetPosRate(middle);
		Vector3 flyTop = new Vector3(normal.x * diff.width  + diff.x,
									 normal.y * diff.height + diff.y,
									 _height);
		// The offset from the straight-line midpoint to the arc's top. Update adds it in
		// proportion to the curve value.
		_flyTopOffset = flyTop - middle;

		// 計時開始
		_modeCnt.Reset(true);
		
		// エフェクト生成
		PCE2.Define.ObjType type = CharaObj.GetObjType();
		// Only a train leader that has a model creates effects. An unmatched color keeps the red
		// ones.
		if(CharaObj.Model != null && type == PCE2.Define.ObjType.GhostLeader)
		{
			// 使用するエフェクトを決定
			Effect.EffectID jumpEffect = Effect.EffectID.GHOST_JUMP_RED;
			Effect.EffectID landingEffect = Effect.EffectID.LANDING_POINT_RED;
			GhostCharacterBase.ColorType colorType = CharaObj.GetColorType();
			switch(colorType)
			{
				case GhostCharacterBase.ColorType.kAkabei:
					jumpEffect		= Effect.EffectID.GHOST_JUMP_RED;
					landingEffect	= Effect.EffectID.LANDING_POINT_RED;
					break;

				case GhostCharacterBase.ColorType.kPinky:
					jumpEffect		= Effect.EffectID.GHOST_JUMP_PINK;
					landingEffect	= Effect.EffectID.LANDING_POINT_PINK;
					break;

				case GhostCharacterBase.ColorType.kAosuke:
					jumpEffect		= Effect.EffectID.GHOST_JUMP_BLUE;
					landingEffect	= Effect.EffectID.LANDING_POINT_BLUE;
					break;

				case GhostCharacterBase.ColorType.kGuzuta:
					jumpEffect		= Effect.EffectID.GHOST_JUMP_ORANGE;
					landingEffect	= Effect.EffectID.LANDING_POINT_ORANGE;
					break;
				default:
					break;
			}
			// The model's own transform is used when no effect pivot is available.
			Transform pivot = CharaObj.Model.GetEffectPivot();
			if(pivot == null)
			{
				// ロードされていない可能性あり
				pivot = CharaObj.Model.Model.transform;
			}

			// ジャンプ発生エフェクト
			GameFramework.Instance.EffectGenerator.CreateEffect(  jumpEffect, 
																pivot, 
																null, 
																null);
			// 着地点エフェクト
			Vector3 slantEndPos = GameFramework.Instance.CalcSlantPos(_endPos);
			// The landing marker is placed at the slant-projected end point. Term stops it.
			GameFramework.Instance.EffectGenerator.CreateEffect(  landingEffect,
																null,
																slantEndPos);
		}
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	public override void Update()
	{
		if(CharaObj == null)
		{
			return;
		}

		// Progress comes from the parent train's angry timer, not from _modeCnt, so all ghosts in
		// the train stay in step.
		float angyProgTime = CharaObj.GetParentTrainObject().GetAngryProgressTime();
		// Switches only while the jump is under way and the model is still 2D, so the switch and
		// the jump motion happen once.
		if(0.0f < angyProgTime && angyProgTime < TuningGhost._angryGhostStopTime && CharaObj.GetModelMode() == PCE2.CharacterModel.CharaMode.Mode2D)
		{
			// ゴーストを3Dモデルに切り替え
			CharaObj.SetModelMode3D();
			
			// 3Dモデルに切り替えた後にモーションを再生
			SetJumpAction();
		}

		// 更新
		float normalize = Mathf.Clamp01(angyProgTime / TuningGhost._angryGhostStopTime);
		// Horizontal travel finishes at half the stop time. For example, with a stop time of 2 and
		// progress 0.5, the height uses 0.25 and the travel uses 0.5.
		float normalize2 = Mathf.Clamp01(angyProgTime / (TuningGhost._angryGhostStopTime * 0.5f));
		float height = _animCurve.Evaluate(normalize);
		float ex = _endPos.x - _beginPos.x;
		float ey = _endPos.y - _beginPos.y;
		float z = _height;
		CharaObj.PosX = _beginPos.x + ex * normalize2 + _flyTopOffset.x * height;
		CharaObj.PosY = _beginPos.y + ey * normalize2 + _flyTopOffset.y * height;
		// Height is added to the start z and the sum is negated.
		CharaObj.PosZ = -( _beginPos.z + z * height);

		// 終了
		if(angyProgTime < 0.0f || angyProgTime >= TuningGhost._angryGhostStopTime)
		{
			// At or after the stop time, or before it starts, the ghost snaps to the landing point
			// and the state ends.
			CharaObj.Pos = _endPos;
			CharaObj.CurrDir = Direction.DIR.NOTHING;
			if(CharaObj.GetModelMode() == PCE2.CharacterModel.CharaMode.Mode3D)
			{
				// 2Dモデルに戻す
				CharaObj.Model.BreakAnimation();
				CharaObj.SetModelMode2D();
			}
			// Asks for the normal state; the current state still finishes this frame.
			CharaObj.StateCtrl.SetNextState(PCE2.GhostState.kNormal);
		}

		// ゆらゆらをキャンセル
		CharaObj.ModelQuat = Quaternion.identity;
		
		// 時間更新
		_modeCnt.Update(1);
	}

	public override void Term()
	{
		// Picks the landing color the same way Init does so the matching effect is stopped.
		PCE2.Define.ObjType type = CharaObj.GetObjType();
		if(type == PCE2.Define.ObjType.GhostLeader)
		{
			// 着地点エフェクト
			Effect.EffectID landingEffect = Effect.EffectID.LANDING_POINT_RED;
			GhostCharacterBase.ColorType colorType = CharaObj.GetColorType();
			switch(colorType)
			{
				case GhostCharacterBase.ColorType.kAkabei:
					landingEffect	= Effect.EffectID.LANDING_POINT_RED;
					break;

				case GhostCharacterBase.ColorType.kPinky:
					landingEffect	= Effect.EffectID.LANDING_POINT_PINK;
					break;

				case GhostCharacterBase.ColorType.kAosuke:
					landingEffect	= Effect.EffectID.LANDING_POINT_BLUE;
					break;

				case GhostCharacterBase.ColorType.kGuzuta:
					landingEffect	= Effect.EffectID.LANDING_POINT_ORANGE;
					break;
				default:
					break;
			}
			GameFramework.Instance.EffectGenerator.StopEffect(landingEffect, null, true);
		}
	}
	/// <summary>
	/// アクションをセットする
	/// </summary>
	private void SetJumpAction()
	{
		if(CharaObj.Model == null)
		{
			return;
		}
		PCE2.Ghost.Animation.GhostCommonActionList[] jumpIndices = new PCE2.Ghost.Animation.GhostCommonActionList[]
		{
			PCE2.Ghost.Animation.GhostCommonActionList.Angry_01,
			PCE2.Ghost.Animation.GhostCommonActionList.Angry_02,
			PCE2.Ghost.Animation.GhostCommonActionList.Angry_03,
			PCE2.Ghost.Animation.GhostCommonActionList.Angry_04,
			PCE2.Ghost.Animation.GhostCommonActionList.Angry_05,
			PCE2.Ghost.Animation.GhostCommonActionList.Angry_06,
			PCE2.Ghost.Animation.GhostCommonActionList.Angry_07,
			PCE2.Ghost.Animation.GhostCommonActionList.Angry_08,
			PCE2.Ghost.Animation.GhostCommonActionList.Angry_09,
			PCE2.Ghost.Animation.GhostCommonActionList.Angry_10,
		};
		// Uses the progress time to pick one of the ten motions; for example, 23 gives index 3,
		// which is Angry_04.
		int changeJumpActionIndex = PlayInfo.GetProgressTime(true) % jumpIndices.Length;
		CharaObj.Model.SetCommonAction(jumpIndices[changeJumpActionIndex]);

	}
	
	private AnimationCurve _animCurve;
	private Vector3 _beginPos = Vector3.zero;
	private Vector3 _endPos = Vector3.zero;
	private float _height = 30.0f;
	private Vector3 _flyTopOffset = Vector3.zero;

	public GhostTrainCharacterBase CharaObj
	{
		get
		{
			// Resolves the ghost through the parent controller. It is null when that character is
			// not a train ghost, which the null checks above handle.
			return ((GhostStateController)_parentController).GetCharacter() as GhostTrainCharacterBase;
		}
	}
}
