/*
 * Flies a ghost on one jump arc toward its home position within the same map, then removes it.
 * Init chooses the exit height, maximum time and curve by whether the flag is SAME_FLOOR. It
 * forces the model to 3D without a jump action. Update moves the ghost along the arc, adding lift
 * to Y only on SLANT1. Term deletes the ghost instead of snapping it to the end.
 */
using UnityEngine;

/* ----------------------------------------
 *  ゴーストキャラステート：同マップからの削除移動
 */
public class StateGhostMoveSameMapDelete : StateGhostBase {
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


    public StateGhostMoveSameMapDelete() {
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
			_flyHeight = animSettingParam._sameStageTransAnimHeightExit;
			// Every ghost in this state flies for the set's maximum exit time.
			_flyTime = animSettingParam._sameStageTransAnimTimeExitMax;
			_flyAnimCurve = animSettingParam._sameStageTransAnimCurveExit;
		} else {
			_flyHeight = animSettingParam._sameStageTransRevAnimHeightExit;
			_flyTime = animSettingParam._sameStageTransRevAnimTimeExitMax;
			_flyAnimCurve = animSettingParam._sameStageTransRevAnimCurveExit;
		}

		// The model is made 3D regardless of its current mode.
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
				// Only X and Y are pinned at the end. Z stays where the last curve step left it
				// until Term deletes the ghost.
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
				}
				
				//値変更
				CharaObj.PosX = _flyBeginPos.x + moveX * rate;
				CharaObj.PosY = _flyBeginPos.y + py;
				// This uses the same Z rule as the same-map add move, so the start Z is negated
				// along with the curve height.
				CharaObj.PosZ = -( _flyBeginPos.z + moveZ * animPos );
			}
		}
		
		//モード管理更新
		_modeCnt.Update( 1 );
	}

	//終了処理
	public override void Term() {
		//削除処理
		GameFw.DeleteGhost( CharaObj as GhostLeaderCharacter );
		// DeleteGhost gets null from the as cast when the character is not a GhostLeaderCharacter.
		// RequestDelete is made on the character either way.
		CharaObj.RequestDelete();
	}
}
