/*
 * Moves a ghost on a jump arc from where it stands to its home position during a change to another
 * map. Every ghost uses one fixed flight time. Init uses the map change flag to choose the enter
 * height, minimum time and curve, and scales the height by a positive slant jump ratio. It also
 * makes the model 3D and starts the jump action right away. Update interpolates X and Y and drives
 * Z by the curve, adding Y on SLANT1 or when the perspective camera is disabled. Term ends any 3D
 * animation and snaps the ghost to the end with Z at 0.
 */
using UnityEngine;

/* ----------------------------------------
 *  ゴーストキャラステート：他マップ追加移動
 */
public class StateGhostMoveOtherMapAdd : StateGhostBase {
	//初期値
	private float _flyTime = 0.0f;

	//アニメーションカーブ
	private AnimationCurve _flyAnimCurve = null;

	//初期移動場所
	private Vector3 _flyBeginPos = new Vector3( 0.0f, 0.0f, 0.0f );
	//終端移動場所
	private Vector3 _flyEndPos = new Vector3( 0.0f, 0.0f, 0.0f );

	//飛行時の高さ
	private float _flyHeight = 150.0f;
	
	//該当空きスペース
	private Vector3 _spacePos = new Vector3( 0.0f, 0.0f, 0.0f );

    public StateGhostMoveOtherMapAdd() {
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

		//移動行動設定
		if ( changeFlag == GameFramework.ChangeMapFlag.OTHER_FLOOR ) {
			// Only the minimum enter time is used, so there is no spread by train index.
			_flyHeight = animSettingParam._otherStageTransAnimHeightEnter;
			_flyTime = animSettingParam._otherStageTransAnimTimeEnterMin;
			_flyAnimCurve = animSettingParam._otherStageTransAnimCurveEnter;
		} else {
			_flyHeight = animSettingParam._otherStageTransRevAnimHeightEnter;
			_flyTime = animSettingParam._otherStageTransRevAnimTimeEnterMin;
			_flyAnimCurve = animSettingParam._otherStageTransRevAnimCurveEnter;
		}

		//滑り台パラメータ取得
		SlantData slantData = GameFramework.Instance.GetSlantData();
		//滑り台パラメータ価格行
		if ( slantData._moveOtherMapJumpRatio > 0.0f ) {
			//田舎ジャンプ率適用
			_flyHeight *= slantData._moveOtherMapJumpRatio;
		}

		_modeCnt.Reset( true );

		//2Dだったら3Dに変更
		if( CharaObj.GetModelMode() == PCE2.CharacterModel.CharaMode.Mode2D ){
			// The switch to 3D and the jump action happen here in Init, not partway through the
			// flight as in the staggered move.
			CharaObj.SetModelMode3D();
		}
		//ジャンプアクション設定
		SetJumpAction( changeFlag == GameFramework.ChangeMapFlag.OTHER_FLOOR ? false : true );

		//回転初期化
		CharaObj.ModelQuat = Quaternion.identity;
	}

	public override void Update() {
		//動作更新
		if ( GameFw.IsPlaying() ) {
			//移動終了
			if ( _modeCnt.GetTime() >= _flyTime ) {
				CharaObj.PosX = _flyEndPos.x;
				CharaObj.PosY = _flyEndPos.y;
				CharaObj.PosZ = 0.0f;
			} else {
				//移動規制
				float rate = Mathf.Clamp01( _modeCnt.GetTime() / _flyTime );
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
				// Z is the negative of the curve height, so the arc rises toward negative Z. It
				// returns to 0 when the end branch or Term pins it.
				CharaObj.Pos = _flyBeginPos + pos;
			}
		}
		
		//モード管理更新
		_modeCnt.Update( 1 );
	}

	public override void Term() {
		//3Dだったら3D事故用アニメーションを外す
		if( CharaObj.GetModelMode() == PCE2.CharacterModel.CharaMode.Mode3D ){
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

		// rev is true for any flag other than OTHER_FLOOR and selects the boss list.
		if( rev ){
			PCE2.Model.Animation.MoveMapActionList[] actList = {
				PCE2.Model.Animation.MoveMapActionList.BossLargeMoveMap_01,
				PCE2.Model.Animation.MoveMapActionList.BossLargeMoveMap_02,
				PCE2.Model.Animation.MoveMapActionList.BossLargeMoveMap_03,
				PCE2.Model.Animation.MoveMapActionList.BossLargeMoveMap_04,
			};
			//重複しないように適当
			int no = PlayInfo.GetProgressTime( true )*7%actList.Length;
			// Progress time 6 gives 42 % 4 = 2, which selects the third entry.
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
