/*
 * Moves a ghost on a jump arc from where it stands to its home position during a change to another
 * map. Each ghost in a train gets its own flight time. Init uses the map change flag to choose a
 * height, curve and time range from the animation settings, then scales the height by the slant
 * data. It spreads the flight time across that range by train index. Update interpolates X and Y
 * linearly and drives Z by the curve, and it switches the model to 3D and starts a jump action
 * partway through. Term snaps the ghost onto the end point with Z at 0.
 */
using UnityEngine;

/* ----------------------------------------
 *  ゴーストキャラステート：他マップ移動
 */
public class StateGhostMoveOtherMap : StateGhostBase {
	//初期値
	private float _flyTime = 0.0f;

	//アニメーションカーブ
	private AnimationCurve _flyAnimCurve = null;

	//モデルを切り替えたかどうか
	private bool _isChangeModel = false;

	//初期移動場所
	private Vector3 _flyBeginPos = new Vector3( 0.0f, 0.0f, 0.0f );
	//終端移動場所
	private Vector3 _flyEndPos = new Vector3( 0.0f, 0.0f, 0.0f );

	//飛行時の高さ
	private float _flyHeight = 150.0f;
	
	//該当空きスペース
	private Vector3 _spacePos = new Vector3( 0.0f, 0.0f, 0.0f );

    public StateGhostMoveOtherMap() {
		_modeCnt.Reset( false );
	}

	public override void Init() {
		//出現する場所を検索
		_spacePos = CharaObj.GetHomePos();

		//アニメーション情報取得
		AnimationSettingParam animSettingParam = Framework.Instance.GetAnimationSettingParam();

		//移動情報設定
		_flyBeginPos = CharaObj.Pos;
		_flyEndPos = _spacePos;

		MapFramework mapframe = GameFramework.Instance.GetMapFramework();

		//切り替えフラグを取得
		GameFramework.ChangeMapFlag changeFlag = mapframe.GetMapChangeFlag();
		float timeMin = 0.0f;
		float timeMax = 0.0f;
		//移動行動設定
		if ( changeFlag == GameFramework.ChangeMapFlag.OTHER_FLOOR ) {
			// Height is the stay height times its rate. The slant jump ratio below multiplies it
			// again only when that ratio is positive. Example: 100 × 1.5 = 150, and a ratio of 0.8
			// then gives 120.
			_flyHeight = animSettingParam._otherStageTransAnimHeightStay * animSettingParam._otherStageTransAnimHeightStayRate;
			_flyAnimCurve = animSettingParam._otherStageTransAnimCurveStay;
			timeMin = animSettingParam._otherStageTransAnimTimeStayMin;
			timeMax = animSettingParam._otherStageTransAnimTimeStayMax;
		} else {
			// Any flag other than OTHER_FLOOR takes the Rev set. SetJumpAction later uses the same
			// test to choose the boss action list.
			_flyHeight = animSettingParam._otherStageTransRevAnimHeightStay * animSettingParam._otherStageTransRevAnimHeightStayRate;
			_flyAnimCurve = animSettingParam._otherStageTransRevAnimCurveStay;
			timeMin = animSettingParam._otherStageTransRevAnimTimeStayMin;
			timeMax = animSettingParam._otherStageTransRevAnimTimeStayMax;
		}

		//滑り台パラメータ取得
		SlantData slantData = GameFramework.Instance.GetSlantData();
		//滑り台パラメータ価格行
		if ( slantData._moveOtherMapJumpRatio > 0.0f ) {
			//田舎ジャンプ率適用
			_flyHeight *= slantData._moveOtherMapJumpRatio;
		}
		
		float timeWidth = timeMax - timeMin;
		int objGetNum = CharaObj.GetParentController().GetGameObjectNum();
		int objGetIndex = CharaObj.GetTrainIndex();
		// Spreads a train's ghosts over the time range. With timeMin 30, timeMax 60 and index 2 of
		// 4, the rate is 0.5 and the flight time is 45. An index at or past the count clamps to
		// timeMax.
		float trainRate = Mathf.Clamp01( (float)objGetIndex / (float)objGetNum );
		_flyTime = timeMin + ( timeWidth * trainRate );
		
		_modeCnt.Reset( true );
		
		//エネミー時の特殊エフェクト追加
		PCE2.Define.ObjType type = CharaObj.GetObjType();
		// The colored effect is made only for a ghost leader that has a model. A color not listed
		// in the switch keeps the red default.
		if ( CharaObj.Model != null ) {
			if ( type == PCE2.Define.ObjType.GhostLeader ) {
				//エフェクトリスト
				Effect.EffectID effectId = Effect.EffectID.GHOST_LONG_JUMP_RED;
				GhostCharacterBase.ColorType color = CharaObj.GetColorType();
				switch( color ) {
				case GhostCharacterBase.ColorType.kAkabei:
					effectId = Effect.EffectID.GHOST_LONG_JUMP_RED;
					break;
				case GhostCharacterBase.ColorType.kPinky:
					effectId = Effect.EffectID.GHOST_LONG_JUMP_PINK;
					break;
				case GhostCharacterBase.ColorType.kAosuke:
					effectId = Effect.EffectID.GHOST_LONG_JUMP_BLUE;
					break;
				case GhostCharacterBase.ColorType.kGuzuta:
					effectId = Effect.EffectID.GHOST_LONG_JUMP_ORANGE;
					break;
				}
				// The effect attaches to the model's effect pivot, or to the model's own transform
				// when there is no pivot.
				Transform modelTransform = CharaObj.Model.GetEffectPivot( );
				if( modelTransform == null ){
					modelTransform = CharaObj.Model.Model.transform;
				}
				GameFramework.Instance.EffectGenerator.CreateEffect( effectId, modelTransform );
			}
		}

		//モデルを切り替えたかどうか
		_isChangeModel = false;

		//回転初期化
		CharaObj.ModelQuat = Quaternion.identity;
	}

	public override void Update() {
		//動作更新
		if ( GameFw.IsPlaying() ) {
			//移動終了
			if ( _modeCnt.GetTime() >= _flyTime ) {
				// Once the flight time is reached, the position is pinned to the end point with Z
				// at 0 on every call.
				CharaObj.PosX = _flyEndPos.x;
				CharaObj.PosY = _flyEndPos.y;
				CharaObj.PosZ = 0.0f;
			} else {
				//モデルを切り替える
				if ( !_isChangeModel && _modeCnt.GetTime() >= CharaObj.GetTrainIndex()/3) {
					//2Dだったら3Dに変更
					if( CharaObj.GetModelMode() == PCE2.CharacterModel.CharaMode.Mode2D ){
						// This block runs once per flight. GetTrainIndex()/3 is integer division,
						// so indices 0 to 2 switch on the first frame and index 7 waits until the
						// counter reaches 2.
						CharaObj.SetModelMode3D();
					}
					MapFramework mapframe = GameFramework.Instance.GetMapFramework();
					GameFramework.ChangeMapFlag changeFlag = mapframe.GetMapChangeFlag();
					SetJumpAction( changeFlag == GameFramework.ChangeMapFlag.OTHER_FLOOR ? false : true );
					_isChangeModel = true;
				}
				
				//移動規制
				float rate = Mathf.Clamp01( _modeCnt.GetTime() / _flyTime );
				// rate goes linearly from 0 to 1 over the flight. The curve maps it to the height
				// fraction used for Z and for the slant lift.
				float animPos = _flyAnimCurve.Evaluate( rate );
				
				//移動量算出
				float moveX = _flyEndPos.x - _flyBeginPos.x;
				float moveY = _flyEndPos.y - _flyBeginPos.y;
				float moveZ = _flyHeight;
				
				//XZ移動
				float py = moveY * rate;
				
				//滑り台パラメータ取得
				SlantData slantData = GameFramework.Instance.GetSlantData();
				//滑り台パラメータ価格行
				if ( slantData._id == (int)GameFramework.SlantType.SLANT1 ) {
					//田舎院前のモンスターハウスに侵入した時、飛ぶ高さ調節
					py += _flyHeight * animPos * 0.35f;
				} else if( slantData._isDisablePerspectiveCamera ) {
					//Y:固定カメラ時(12面、16面等)はZ移動分Y位置に動かす
					py += _flyHeight * animPos;
				}

				//値変更
				Vector3 pos = new Vector3( moveX * rate, py, -moveZ * animPos );
				// Example: start (0,0,0), end (100,40), height 150, rate 0.5 and curve value 1
				// give (50, 20, -150). On SLANT1, Y gains 150 × 0.35 = 52.5; with the perspective
				// camera disabled it gains the full 150 instead.
				CharaObj.Pos = _flyBeginPos + pos;
			}
		}
		
		//モード管理更新
		_modeCnt.Update( 1 );
	}

	public override void Term() {
		//3Dだったら3D事故用アニメーションを外す
		if( CharaObj.GetModelMode() == PCE2.CharacterModel.CharaMode.Mode3D ){
			// Term forces the end position even when the flight is cut short.
			CharaObj.Model.BreakAnimation();
		}
		//値確定
		CharaObj.PosX = _flyEndPos.x;
		CharaObj.PosY = _flyEndPos.y;
		CharaObj.PosZ = 0.0f;
	}
	
	//移動アクション設定
	private void SetJumpAction( bool rev ){
		if ( CharaObj.Model == null ) {
			return;
		}

		// rev selects the boss list. Both lists have four entries, so the same index formula fits
		// either one.
		if( rev ){
			PCE2.Model.Animation.MoveMapActionList[] actList = {
				PCE2.Model.Animation.MoveMapActionList.BossLargeMoveMap_01,
				PCE2.Model.Animation.MoveMapActionList.BossLargeMoveMap_02,
				PCE2.Model.Animation.MoveMapActionList.BossLargeMoveMap_03,
				PCE2.Model.Animation.MoveMapActionList.BossLargeMoveMap_04,
			};
			//重複しないように適当
			int no = PlayInfo.GetProgressTime( true )*7%actList.Length;
			// Progress time 5 gives 35 % 4 = 3, which selects the fourth action.
			CharaObj.Model.SetMoveMapAction( actList[no] );
		} else {
			PCE2.Model.Animation.MoveMapActionList[] actList = {
				PCE2.Model.Animation.MoveMapActionList.LargeMoveMap_01,
				PCE2.Model.Animation.MoveMapActionList.LargeMoveMap_02,
				PCE2.Model.Animation.MoveMapActionList.LargeMoveMap_03,
				PCE2.Model.Animation.MoveMapActionList.LargeMoveMap_04,
			};
			//重複しないように適当
			int no = PlayInfo.GetProgressTime( true )*7%actList.Length;
			CharaObj.Model.SetMoveMapAction( actList[no] );
		}
	}
}
