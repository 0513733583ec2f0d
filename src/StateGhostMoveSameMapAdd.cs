/*
 * Moves a ghost on a jump arc from where it stands to its home position during a change within the
 * same map. Every ghost uses one fixed flight time. Init chooses the enter height, minimum time
 * and curve by whether the flag is SAME_FLOOR. It makes the model 3D and starts a small jump
 * action right away; no slant jump ratio is applied. Update interpolates X and Y and drives Z by
 * the curve. Term ends any 3D animation and snaps the ghost to the end with Z at 0.
 */
using UnityEngine;

/* ----------------------------------------
 *  ゴーストキャラステート：同マップ追加移動
 */
public class StateGhostMoveSameMapAdd : StateGhostBase {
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


    public StateGhostMoveSameMapAdd() {
        _modeCnt.Reset( false );
    }
    
    //開始処理
    public override void Init(){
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
		if ( changeFlag == GameFramework.ChangeMapFlag.SAME_FLOOR ) {
			// This is the SAME_FLOOR set; any other flag uses the Rev enter values.
			_flyHeight = animSettingParam._sameStageTransAnimHeightEnter;
			_flyTime = animSettingParam._sameStageTransAnimTimeEnterMin;
			_flyAnimCurve = animSettingParam._sameStageTransAnimCurveEnter;
		} else {
			_flyHeight = animSettingParam._sameStageTransRevAnimHeightEnter;
			_flyTime = animSettingParam._sameStageTransRevAnimTimeEnterMin;
			_flyAnimCurve = animSettingParam._sameStageTransRevAnimCurveEnter;
		}

		_modeCnt.Reset( true );

		//2Dだったら3Dに変更
		if( CharaObj.GetModelMode() == PCE2.CharacterModel.CharaMode.Mode2D ){
			// The model switch and the jump action happen at the start, not partway through as in
			// the staggered same-map move.
			CharaObj.SetModelMode3D();
		}
		//ジャンプアクション設定
		SetJumpAction();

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
				}
				
				//値変更
				CharaObj.PosX = _flyBeginPos.x + moveX * rate;
				// Example: start Y 10, end Y 50, rate 0.5, curve value 1 and height 100 on SLANT1
				// give 10 + 20 + 35 = 65.
				CharaObj.PosY = _flyBeginPos.y + py;
				// Z is the negative of the start Z plus the lifted height. With a start Z of 0,
				// height 150 and curve value 0.5, Z is -75; a nonzero start Z is negated too.
				CharaObj.PosZ = -( _flyBeginPos.z + moveZ * animPos );
			}
		}
		
		//モード管理更新
		_modeCnt.Update( 1 );
	}

	//終了処理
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
	private void SetJumpAction(){
		if ( CharaObj.Model == null ) {
			return;
		}
		
		PCE2.Model.Animation.MoveMapActionList[] actList = {
			PCE2.Model.Animation.MoveMapActionList.SmallMoveMap_01,
			PCE2.Model.Animation.MoveMapActionList.SmallMoveMap_02,
			PCE2.Model.Animation.MoveMapActionList.SmallMoveMap_03,
			PCE2.Model.Animation.MoveMapActionList.SmallMoveMap_04,
		};
		//重複しないように適当
		int no = PlayInfo.GetProgressTime( true )*7%actList.Length;
		// The index is progress time × 7 mod 4 over the four small actions.
		CharaObj.Model.SetMoveMapAction( actList[no] );
	}
}
