/*
 * Flies a ghost on one jump arc toward its home position during a change to another map, then
 * removes it. Init uses the map change flag to choose the exit height, maximum time and curve, and
 * scales the height by a positive slant jump ratio. It forces the model to 3D without setting a
 * jump action. Update follows the same curve-driven arc as the other move states. Term deletes the
 * ghost instead of snapping it into place.
 */
using UnityEngine;

/* ----------------------------------------
 *  ゴーストキャラステート：他マップからの削除移動
 */
public class StateGhostMoveOtherMapDelete : StateGhostBase {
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

    public StateGhostMoveOtherMapDelete() {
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
			_flyHeight = animSettingParam._otherStageTransAnimHeightExit;
			// The exit flight uses the set's maximum time, with no spread by train position.
			_flyTime = animSettingParam._otherStageTransAnimTimeExitMax;
			_flyAnimCurve = animSettingParam._otherStageTransAnimCurveExit;
		} else {
			_flyHeight = animSettingParam._otherStageTransRevAnimHeightExit;
			_flyTime = animSettingParam._otherStageTransRevAnimTimeExitMax;
			_flyAnimCurve = animSettingParam._otherStageTransRevAnimCurveExit;
		}

		//滑り台パラメータ取得
		SlantData slantData = GameFramework.Instance.GetSlantData();
		//滑り台パラメータ価格行
		if ( slantData._moveOtherMapJumpRatio > 0.0f ) {
			//田舎ジャンプ率適用
			_flyHeight *= slantData._moveOtherMapJumpRatio;
		}

		// The model is made 3D whatever its current mode, and no jump action is set.
		CharaObj.SetModelMode3D();

		//回転初期化
		CharaObj.ModelQuat = Quaternion.identity;

		_modeCnt.Reset( true );
	}

	public override void Update() {
		//動作更新
		if ( GameFw.IsPlaying() ) {
			//移動終了
			if ( _modeCnt.GetTime() >= _flyTime ) {
				// At the end only X and Y are pinned. Z keeps its last curve value until Term
				// deletes the ghost.
				CharaObj.PosX = _flyEndPos.x;
				CharaObj.PosY = _flyEndPos.y;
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
				CharaObj.Pos = _flyBeginPos + pos;
			}
		}
		
		//モード管理更新
		_modeCnt.Update( 1 );
	}

	public override void Term() {
		//削除処理
		GameFw.DeleteGhost( CharaObj as GhostLeaderCharacter );
		CharaObj.RequestDelete();
	}
}
