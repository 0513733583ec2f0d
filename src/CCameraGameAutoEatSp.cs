/*
 * Variant of the auto-eat camera for the special serial-eat mode, driven by a SerialEatCameraData
 * record taken from the current working data. SetCameraFunc selects Execute100. In phases 0 and 1,
 * Execute100 places the camera with StoreCameraPosSp, aims it with StoreLookAtPosSp, averages the
 * look-at point over recent frames and sets the view angle. Phase 2 applies an after-eat rule, and
 * phases 3 and 4 return to the initial game mode. Its _cameraData hides the parent's field of
 * another type, so parent methods read the parent's field, not this one.
 */
using UnityEngine;
using PCE2;

public class CCameraGameAutoEatSp : CCameraGameAutoEat {
	/// <summary>
	/// Set by SetCameraFunc; IsAnotherLookRotation allows null, but the Sp Store helpers need it
	/// set.
	/// </summary>
	protected SerialEatCameraData	_cameraData;

	public CCameraGameAutoEatSp() {
		// Runs after the parent constructor and replaces its one-entry table, so index 0 is
		// Execute100.
		_execTbl3 = new ExecuteFunc[]{
			Execute100
		};
	}

	public override void Init() {
		base.Init();
	}
	protected override void SetCameraFunc( int flag ) {
		if( IsUseSerialEatSettingParam() ){
			SerialEatUtil serialEatUtil = GameFramework.Instance.GetSerialEatUtil();
			_execFunc = _execTbl3[0];
			// Unlike the parent path, no train count is taken; camera movement rate comes from
			// phase time instead.
			_cameraData = serialEatUtil.GetCurWorkingData()._cameraData;
			PacmanCharacter pac = (PacmanCharacter)GameFramework.Instance.GetPacman();
			_initPacPos = pac.Pos;
		}else{
		// 自動食べ中の処理
		// flagで食べた数が分かるので、参照する設定テーブルと処理のテーブルを変更する
		bool isSp = (SingletonMonoBehaviour<CameraManager>.Instance.GameDirector.GetMode() == CCameraGameDirector.MODE.kAutoEatSpecial );
		SerialEatSetParam serialParam = GetSerialEatSetParam( isSp );
		_cameraInfo = new CameraInfo( serialParam._cameraSetId );

		//テーブルにセットされてるexecIdよりテーブル数が小さいとこ（配列要素数）出るようにする
		int tablePos = System.Math.Min( _execTbl.Length - 1, _cameraInfo.SetData._execId );
		_execFunc = _execTbl[tablePos];
		}
	}

	// 何するか
	public override bool Activate( CameraPOV cache, BellaZa.CAMERA_LABEL prev ) {
		// The parent Activate then clears _lookAtList and sets SLANT0 again.
		GameFramework.Instance.SetSlantType(GameFramework.SlantType.SLANT0);
		return base.Activate( cache, prev );
	}

	public override void Deactivate( CameraPOV cache ) {
		// Does not call the parent Deactivate: it restores the slant type and applies the cached
		// POV itself, leaving _lookAtList for the next Activate to clear.
		GameFramework.SlantType slantType = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetSlantTypeId();
		GameFramework.Instance.SetSlantType(slantType);
		SetCameraPOV( cache );
	}

	// 同じインスタンスを作る
	public override CCameraIF Clone() {
		// 今のところ考えていない
		return null;
	}

	// 連続で食べた時の設定データを使うかどうか
	// オーバーライドして返事をする
	protected override bool IsUseSerialEatSettingParam() {
		return true;
	}

	// 試験的に追加
	// カメラの回転を別途計算する場合（ ExcecuteNN ）true返す
	public override bool IsAnotherLookRotation() {
		// Returns false until SetCameraFunc has loaded a record.
		if( _cameraData != null ) {
			return _cameraData._isAnotherCalcRot;
		} else {
			return false;
		}
	}

	protected void StoreCameraPosSp() {
		// Phases 1 and 2 move the camera; all other phases hold it at the record's camera
		// position.
		if( _phase == 1 || _phase == 2 ) {
				SerialEatCameraData tableData = _cameraData;
				switch( tableData._cameraMoveType ) {
				case SerialEatCameraData.CameraMoveType.STOP:
					SetLocalPosition( _cameraData.GetCameraPos() );
					break;
				case SerialEatCameraData.CameraMoveType.MOVE_TO_LAST_GHOST: {
					SerialEatUtil serialUtil = GameFramework.Instance.GetSerialEatUtil();
					int lastGhostIndex = serialUtil.GetLastGhostIndex();
					GhostCharacterBase lastGhost = serialUtil.GetGhostCharacter( lastGhostIndex );
					// _targetPos changes only while the last ghost is in kSerialEat3DSp; unlike
					// the parent, no world location is added.
					if( lastGhost != null && lastGhost.CurrState == GhostState.kSerialEat3DSp ) {
						_targetPos = lastGhost.Pos;
					}
					SerialEatWorkingData workData = serialUtil.GetCurWorkingData();
					float time = _phaseTimer.GetTime();
					// Rate is phase time times speed over the eating time minus the player's after
					// time, capped at _cameraNearRate. For example, 1 s, speed 1, times 3 and 1
					// give 0.5, under a cap of 0.8. A zero eating time gives 1 before the cap.
					float rate = ( workData._serialEatTime == 0.0f ) ? 1.0f : time * _cameraData._cameraSpeed / ( workData._serialEatTime - workData._pacmanAfterTime );
					rate = Mathf.Min( _cameraData._cameraNearRate, rate );

					Vector3 cameraPos = Vector3.zero;
					// Vector3.Lerp clamps the rate to 0..1.
					cameraPos = Vector3.Lerp( _cameraData.GetCameraPos(), _targetPos, rate );
					SetLocalPosition( cameraPos );
				}
					break;
				case SerialEatCameraData.CameraMoveType.MOVE_TO_VIRTUAL_GHOST: {
					SerialEatUtil serialUtil = GameFramework.Instance.GetSerialEatUtil();
					int lastGhostIndex = serialUtil.GetLastGhostIndex();
					// The ghost one index past the last is used to extend the line beyond the last
					// ghost.
					int virtualIndex = lastGhostIndex + 1;
					GhostCharacterBase lastGhost = serialUtil.GetGhostCharacter( lastGhostIndex );
					GhostCharacterBase virtualGhost = serialUtil.GetGhostCharacter( virtualIndex );
					if( lastGhost != null && lastGhost.CurrState == GhostState.kSerialEat3DSp
							&& virtualGhost != null && virtualGhost.CurrState == GhostState.kSerialEat3DSp ) {
						SerialEatUtil.GhostPos lastGhostPosData = serialUtil.GetGhostPosParam( lastGhost.GetTrainIndex() );
						SerialEatUtil.GhostPos virtualPosData = serialUtil.GetGhostPosParam( virtualGhost.GetTrainIndex() );
						Vector3 diffPos = Vector3.zero;
						// Each ghost's position minus its _diffVec is compared. The direction runs
						// from the next ghost to the last one, and its length grows by
						// _distanceGhosts; for example a gap of (2,0,0) and a distance of 3 gives
						// (5,0,0) past the last ghost.
						diffPos = ( lastGhost.Pos - lastGhostPosData._diffVec ) - ( virtualGhost.Pos - virtualPosData._diffVec );
						float len = diffPos.magnitude;
						diffPos /= len;
						diffPos *= len + _cameraData._distanceGhosts;
						_targetPos = lastGhost.Pos + diffPos;
					}
					SerialEatWorkingData workData = serialUtil.GetCurWorkingData();
					float time = _phaseTimer.GetTime();
					float rate = ( workData._serialEatTime == 0.0f ) ? 1.0f : time * _cameraData._cameraSpeed / ( workData._serialEatTime - workData._pacmanAfterTime );
					rate = Mathf.Min( _cameraData._cameraNearRate, rate );

					Vector3 cameraPos = Vector3.zero;
					cameraPos = Vector3.Lerp( _cameraData.GetCameraPos(), _targetPos, rate );
					SetLocalPosition( cameraPos );
				}
					break;
				}
		} else {
			SetLocalPosition( _cameraData.GetCameraPos() );
		}
	}

	protected void StoreLookAtPosSp() {
		PacmanCharacter pac = (PacmanCharacter)GameFramework.Instance.GetPacman();
		if( pac != null ) {
			Vector3 lookAt = Vector3.zero;
			bool isApply = false;
			switch( _cameraData._lookAtType ) {
			case SerialEatCameraData.LookAtType.ORIGIN:
				lookAt = _cameraData.GetLookAtPos();
				isApply = true;
				break;
			case SerialEatCameraData.LookAtType.PACMAN_RELATIVE:
				lookAt = pac.Pos + _cameraData.GetLookAtPos();
				isApply = true;
				break;
			case SerialEatCameraData.LookAtType.AVERAGE_P_AND_G:
				TrainObject train = pac.GetSerialEatTgtTrain();
				if( train != null ) {
					TrainController controller = train.GetTrainController();
					int goNum = controller.GetGameObjectNum();
					// getIdx starts at 1 for the player, so the player and each kSerialEat3DSp
					// ghost weigh equally in the average.
					int getIdx = 1;
					lookAt = pac.Pos;
					for( int i = 0; i < goNum; i++ ) {
						GhostCharacterBase character = ( controller.GetGameObject( i ) as GhostCharacterBase );
						if( character != null ) {
							//連続で食べられているかを判定しています。
							if(character.CurrState == PCE2.GhostState.kSerialEat3DSp ) {
								Vector3 pos = character.Pos;
								lookAt += pos;
								getIdx++;
							}
						}
					}
					lookAt /= getIdx;
					isApply = true;
				}
				break;
			case SerialEatCameraData.LookAtType.INIT_AVE_GHOST:
				SerialEatUtil serialUtil = GameFramework.Instance.GetSerialEatUtil();
				SerialEatWorkingData work = serialUtil.GetCurWorkingData();
				// Any other base position type leaves isApply false and the look-at point
				// unchanged.
				switch( work._pacmanBasePos ) {
				case SerialEatWorkingData.BasePosition.PACMAN_RELATIVE:
					// _ghostPos1 is relative to the player's start and _ghostPos2 is absolute, so
					// this is the midpoint of the first and the last ghost.
					lookAt = ( _initPacPos + work._ghostPos1 + work._ghostPos2 ) / 2.0f;
					isApply = true;
					break;
				case SerialEatWorkingData.BasePosition.ORIGIN_POSITION:
					// Both ghost positions are used as absolute here.
					lookAt = ( work._ghostPos1 + work._ghostPos2 ) / 2.0f;
					isApply = true;
					break;
				}
				break;
			}
			if( isApply ) {
				SetLookatPoint( lookAt );
			}
		}
	}

	// 現状変化無し
	protected void StoreViewPersSp() {
		SetViewPers( _cameraData._viewPers );
	}

	protected CAM_STATE Execute100(float timeSec) {
		_isApplySlantParam = true;
		PacmanCharacter pacman = (PacmanCharacter)GameFramework.Instance.GetPacman();
		switch( _phase ) {
		case 0:
		case 1:
		{
			StoreCameraPosSp();
			StoreLookAtPosSp();

			// Keeps at most five look-at points; after seven frames the list holds frames three to
			// seven, and their mean becomes the look-at point.
			_lookAtList.Add( GetLookatPoint() );
			if( _lookAtList.Count > 5 ) {
				_lookAtList.RemoveAt(0); //先頭の値を削除
			}

			Vector3 nowLook = Vector3.zero;
			for( int i = 0; i < _lookAtList.Count; i++ ) {
				nowLook += _lookAtList[i];
			}
			nowLook /= _lookAtList.Count;
			SetLookatPoint( nowLook );

			// Rotation aims at the averaged point, so it lags sudden look-at changes.
			Vector3 normal = GetLookatPoint() - GetLocalPosition();
			Quaternion rotat = Quaternion.LookRotation( normal );
			SetRotation( rotat.eulerAngles );

			StoreViewPersSp();
		}
			break;
		case 2:
			// STOP leaves the camera as last set; LOOK_PACMAN moves the look-at point to the
			// player without recomputing rotation here.
			switch( _cameraData._afterEatType ) {
			case SerialEatCameraData.AfterEatType.STOP:
				break;
			case SerialEatCameraData.AfterEatType.LOOK_PACMAN:
				SetLookatPoint( pacman.Pos );
				break;
			}
			break;
		case 3:
		case 4:
		{
			// Phases 3 and 4 return to the initial game camera mode; kEND is never returned.
			SingletonMonoBehaviour<CameraManager>.Instance.GameDirector.ReturnInitialGameMode();
		}
			break;
		}

		return CAM_STATE.kRUNNING;
	}
}
