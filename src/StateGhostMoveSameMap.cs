/*
 * Moves a ghost on a short jump arc to a free landing spot near where it stands, during a change
 * within the same map. Init searches the current map for a space that allows ghost landing,
 * starting from the ghost's position and facing. It spreads the flight time across the min and max
 * of the set chosen by the map change flag. Update switches the model to 3D and starts a small
 * jump action partway through, then follows the arc. Term ends any 3D animation and snaps the
 * ghost to the end point with Z at 0.
 */
using UnityEngine;

/* ----------------------------------------
 *  ゴーストキャラステート：同マップ移動
 */
public class StateGhostMoveSameMap : StateGhostBase {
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


    public StateGhostMoveSameMap() {
        _modeCnt.Reset( false );
    }
    
    //開始処理
    public override void Init(){
		//出現する場所を検索
		_spacePos = CharaObj.Pos;
		
		//アニメーション情報取得
		AnimationSettingParam animSettingParam = Framework.Instance.GetAnimationSettingParam();
		
		//移動情報設定
		_flyBeginPos = CharaObj.Pos;
		// The end defaults to the start, so without a current map or a free space the ghost jumps
		// in place.
		_flyEndPos = _spacePos;
		
		//空きスペース検索
		MapFramework mapframe = GameFramework.Instance.GetMapFramework();
		
		//切り替えフラグを取得
		GameFramework.ChangeMapFlag changeFlag = mapframe.GetMapChangeFlag();

		MapObject currentMap = GameFramework.Instance.GetCurrentMapObj();
		if (currentMap != null) {
			// _spacePos is passed twice: as the search origin, copied by value, and as the ref
			// that receives the spot found. The result is kept only when FindSpace returns true.
			if (currentMap.FindSpace(ref _spacePos, _spacePos, CharaObj.CurrDir, MapParam.Attr.kGhostCanLanding)) {
				_flyEndPos = _spacePos;
			}
		}
		
		//移動時間とアニメーション設定
		float timeMin = 0.0f;
		float timeMax = 0.0f;
		// The test here is SAME_FLOOR, and every other flag takes the Rev set.
		if ( changeFlag == GameFramework.ChangeMapFlag.SAME_FLOOR ) {
			_flyHeight = animSettingParam._sameStageTransAnimHeightStay;
			_flyAnimCurve = animSettingParam._sameStageTransAnimCurveStay;
			timeMin = animSettingParam._sameStageTransAnimTimeStayMin;
			timeMax = animSettingParam._sameStageTransAnimTimeStayMax;
		} else {
			_flyHeight = animSettingParam._sameStageTransRevAnimHeightStay;
			_flyAnimCurve = animSettingParam._sameStageTransRevAnimCurveStay;
			timeMin = animSettingParam._sameStageTransRevAnimTimeStayMin;
			timeMax = animSettingParam._sameStageTransRevAnimTimeStayMax;
		}
		
		float timeWidth = timeMax - timeMin;
		int objGetNum = CharaObj.GetParentController().GetGameObjectNum();
		int objGetIndex = CharaObj.GetTrainIndex();
		// Example: times 20 to 40 and train index 1 of 4 give a rate of 0.25 and a flight time of
		// 25.
		float trainRate = Mathf.Clamp01( (float)objGetIndex / (float)objGetNum );
		_flyTime = timeMin + ( timeWidth * trainRate );
		
		_modeCnt.Reset( true );
		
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
				CharaObj.PosX = _flyEndPos.x;
				CharaObj.PosY = _flyEndPos.y;
				CharaObj.PosZ = 0.0f;
			} else {
				//モデルを切り替える
				if ( !_isChangeModel && _modeCnt.GetTime() >= CharaObj.GetTrainIndex()/3) {
					//2Dだったら3Dに変更
					if( CharaObj.GetModelMode() == PCE2.CharacterModel.CharaMode.Mode2D ){
						// This runs once, when the counter reaches GetTrainIndex()/3 in integer
						// division, so index 4 waits for 1. SetJumpAction is called whether or not
						// the model was already 3D.
						CharaObj.SetModelMode3D();
					}
					SetJumpAction();
					_isChangeModel = true;
				}
				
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
				Vector3 pos = new Vector3( moveX * rate, py, -moveZ * animPos );
				// Only the SLANT1 lift is added to Y here. This state has no branch for a disabled
				// perspective camera.
				CharaObj.Pos = _flyBeginPos + pos;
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
		// Progress time 3 gives 21 % 4 = 1, which selects the second small action.
		CharaObj.Model.SetMoveMapAction( actList[no] );
	}
}
