/*
 * Drives the game camera while the player character automatically eats a chain of ghosts.
 * SetCameraFunc loads the settings it needs and stores one per-frame routine, chosen from three
 * tables, in _execFunc. In this class IsUseSerialEatSettingParam returns true, so the serial-eat
 * path is taken. On that path Execute101 builds the view from one SerialEatCameraData2 record by
 * calling StoreCameraPos, StoreLookAtPos and StoreViewPers in that order. Activate and Deactivate
 * switch the slant type to SLANT0 and back to the game mode's setting.
 */
using UnityEngine;
using PCE2;

public class CCameraGameAutoEat : CCameraGameControlBase {
	/// <summary>
	/// Execute ids at or above this value index _execTbl2 instead of _execTbl, offset by this
	/// value; for example id 12 gives min(0, 2) = 0, which is Execute10.
	/// </summary>
	protected const int TBL_CHANGE_ID = 10;
	/// <summary>
	/// Look-at points kept for smoothing; Activate and Deactivate clear the list so points never
	/// carry over between uses.
	/// </summary>
	protected System.Collections.Generic.List<Vector3>	_lookAtList;
	protected ExecuteFunc[] _execTbl2;
	protected ExecuteFunc[] _execTbl3;
	/// <summary>
	/// Settings row matched by id in SetCameraFunc for Execute10; if no row matches, it keeps its
	/// earlier value.
	/// </summary>
	protected NormalSerialEatCameraData	_autoEatCamParam;
	/// <summary>
	/// Serial-eat camera record read in SetCameraFunc; Execute101 and its Store helpers dereference
	/// it, so SetCameraFunc must run first.
	/// </summary>
	protected SerialEatCameraData2	_cameraData = null;
	/// <summary>
	/// Number of chained ghosts when the camera was set up; StoreCameraPos measures progress
	/// against this baseline.
	/// </summary>
	protected int	_trainCount = 0;
	protected Vector3	_initPacPos = Vector3.zero;

	public CCameraGameAutoEat() {
		// Per-frame routines indexed directly by execute id; ids past the end are clamped to the
		// last entry.
		_execTbl = new ExecuteFunc[]{
			Execute00,
			Execute01,
			Execute02,
			Execute03,
			Execute04,
			Execute05
		};

		_execTbl2 = new ExecuteFunc[]{
			Execute10
		};

		_execTbl3 = new ExecuteFunc[]{
			Execute101
		};

		_timer = new CountTimer( false );
		_phaseTimer = new CountTimer( false );
		_lookAtList = new System.Collections.Generic.List<Vector3>();

	}

	public override void Init() {
		base.Init();
	}

	public override bool IsApplySlantParam() {
		return _isApplySlantParam;
	}
	// 何するか
	public override bool Activate( CameraPOV cache, BellaZa.CAMERA_LABEL prev ) {
		// Clears smoothing history and forces SLANT0 before the base activation.
		_lookAtList.Clear();
		GameFramework.Instance.SetSlantType(GameFramework.SlantType.SLANT0);
		bool ret = base.Activate( cache, prev );
		return ret;
	}

	public override void Deactivate( CameraPOV cache ) {
		_lookAtList.Clear();
		// The slant type is read back from the current game mode setting, not from a value saved
		// in Activate.
		GameFramework.SlantType slantType = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetSlantTypeId();
		GameFramework.Instance.SetSlantType(slantType);
		base.Deactivate( cache );
	}

	public override void PreExecute() {
		base.PreExecute();
	}

	public override CAM_STATE Execute(float timeSec) {
		CAM_STATE state = base.Execute(timeSec);
		return state;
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

	protected override void SetCameraFunc( int flag ) {
		// This class always answers true, so the table-driven branch below runs only when an
		// override returns false.
		if( IsUseSerialEatSettingParam() ){
			SerialEatUtil serialEatUtil = GameFramework.Instance.GetSerialEatUtil();
			
			// The record is loaded here because Execute101 and the Store helpers read it every
			// frame.
			_cameraData = serialEatUtil.GetCurCameraData();
			_execFunc = _execTbl3[0];
			PacmanCharacter pac = (PacmanCharacter)GameFramework.Instance.GetPacman();
			// _initPacPos and _trainCount are snapshots taken at setup; later frames compare
			// against them.
			_initPacPos = pac.Pos;
			_trainCount = GetTrainGhostNum();
		} else {
		CameraSettingParam param = SingletonMonoBehaviour<CameraManager>.Instance.CameraParam;
		// 自動食べ中の処理
		// flagで食べた数が分かるので、参照する設定テーブルと処理のテーブルを変更する
		bool isSp = (SingletonMonoBehaviour<CameraManager>.Instance.GameDirector.GetMode() == CCameraGameDirector.MODE.kAutoEatSpecial );
		SerialEatSetParam serialParam = GetSerialEatSetParam( isSp );
		_cameraInfo = new CameraInfo( serialParam._cameraSetId );

		// Ids from TBL_CHANGE_ID upward also need a settings row; with one entry in _execTbl2,
		// every such id lands on Execute10.
		if( _cameraInfo.SetData._execId >= TBL_CHANGE_ID ) {
			int tablePos = System.Math.Min( _execTbl2.Length - 1, _cameraInfo.SetData._execId - TBL_CHANGE_ID );
			_execFunc = _execTbl2[tablePos];
			// 使用するデータを設定する
			for( int i = 0; i < param._autoEatCamTbl.Length; i ++ ) {
				if( _cameraInfo.SetData._paramId == param._autoEatCamTbl[i]._id ) {
					_autoEatCamParam = param._autoEatCamTbl[i];
					break;
				}
			}
		} else {
			// Lower ids index _execTbl directly; for example id 7 becomes min(5, 7) = 5, the last
			// entry.
			int tablePos = System.Math.Min( _execTbl.Length - 1, _cameraInfo.SetData._execId );
			_execFunc = _execTbl[tablePos];
		}
		}
	}

	// 連続で食べられているゴーストの数を返します。
	protected int GetTrainGhostNum() {
		// まず電車を取得
		PacmanCharacter pac = (PacmanCharacter)GameFramework.Instance.GetPacman();
		// A missing link anywhere from player to train to controller counts as zero ghosts.
		if ( pac == null ) {
			return 0;
		}
		TrainObject train = pac.GetSerialEatTgtTrain();
		if ( train == null ) {
			return 0;
		}
		TrainController controller = train.GetTrainController();
		if ( controller == null ) {
			return 0;
		}
		// ゴースト群の数を取得
		int ghostMax = controller.GetGameObjectNum();
		// 条件に合うゴーストの数を数える
		int ghostNum = 0;
		// Counts only objects that are ghosts in state kSerialEat3D; other objects, and ghosts in
		// other states, are skipped.
		for ( int i = 0; i < ghostMax; i++ ) {
			GhostCharacterBase ghost = controller.GetGameObject( i ) as GhostCharacterBase;
			if ( ghost != null ) {
				//連続で食べられているか
				if ( ghost.CurrState == PCE2.GhostState.kSerialEat3D ) {
					ghostNum++;
				}
			}
		}
		return ghostNum;
	}

	protected CAM_STATE Execute00(float timeSec) {
		CameraSettingParam param = SingletonMonoBehaviour<CameraManager>.Instance.CameraParam;
		PacmanCharacter pacman = (PacmanCharacter)GameFramework.Instance.GetPacman();

		if( param != null && pacman != null ) {
			// The camera sits at a fixed local position and faces the player, using (0,0,-1) as
			// the up vector plus the configured rotation offset.
			Vector3 lookAt = pacman.Model.Position;

			SetLocalPosition( param._autoEatCamOffsetPos0 );
			SetLocalRotation( Quaternion.LookRotation( lookAt - param._autoEatCamOffsetPos0, new Vector3( 0.0f, 0.0f, -1.0f ) ).eulerAngles + param._autoEatCamOffsetRot0 );
			SetViewPers( param._autoEatCamViewPers0 );
			SetLookatPoint( lookAt );
		}
		// This fixed-view routine, like the next three, ends only when the phase reaches 3.
		if( _phase == 3 ) {
			return CAM_STATE.kEND;
		} else {
			return CAM_STATE.kRUNNING;
		}
	}

	protected CAM_STATE Execute01(float timeSec) {
		CameraSettingParam param = SingletonMonoBehaviour<CameraManager>.Instance.CameraParam;
		PacmanCharacter pacman = (PacmanCharacter)GameFramework.Instance.GetPacman();

		if( param != null && pacman != null ) {
			Vector3 lookAt = pacman.Model.Position;

			SetLocalPosition( param._autoEatCamOffsetPos1 );
			// Each frame the rotation turns 20% of the way from the current rotation toward the
			// player, so the view eases in.
			Quaternion rotation = Quaternion.Slerp( Quaternion.Euler( GetLocalRotation() ), Quaternion.LookRotation( lookAt - param._autoEatCamOffsetPos1, new Vector3( 0.0f, 0.0f, -1.0f ) ), 0.2f );
			SetLocalRotation( rotation.eulerAngles + param._autoEatCamOffsetRot1 );
			SetViewPers( param._autoEatCamViewPers1 );
			SetLookatPoint( lookAt );
		}
		if( _phase == 3 ) {
			return CAM_STATE.kEND;
		} else {
			return CAM_STATE.kRUNNING;
		}
	}

	protected CAM_STATE Execute02(float timeSec) {
		CameraSettingParam param = SingletonMonoBehaviour<CameraManager>.Instance.CameraParam;
		PacmanCharacter pacman = (PacmanCharacter)GameFramework.Instance.GetPacman();

		if( param != null && pacman != null ) {
			// Aims at the world origin; a slerp factor of 1 takes the target rotation outright.
			Vector3 lookAt = Vector3.zero;

			SetLocalPosition( param._autoEatCamOffsetPos2 );
			Quaternion rotation = Quaternion.Slerp( Quaternion.Euler( GetLocalRotation() ), Quaternion.LookRotation( lookAt - param._autoEatCamOffsetPos2, new Vector3( 0.0f, 0.0f, -1.0f ) ), 1.0f );
			SetLocalRotation( rotation.eulerAngles + param._autoEatCamOffsetRot2 );
			SetViewPers( param._autoEatCamViewPers2 );
			SetLookatPoint( lookAt );
		}
		if( _phase == 3 ) {
			return CAM_STATE.kEND;
		} else {
			return CAM_STATE.kRUNNING;
		}
	}

	protected CAM_STATE Execute03(float timeSec) {
		CameraSettingParam param = SingletonMonoBehaviour<CameraManager>.Instance.CameraParam;
		PacmanCharacter pacman = (PacmanCharacter)GameFramework.Instance.GetPacman();

		if( param != null && pacman != null ) {
			Vector3 lookAt = pacman.Model.Position;
			// z is flattened to 0, so the camera follows the player only in the x-y plane while
			// its offset stays fixed.
			lookAt.z = 0.0f;

			SetLocalPosition( lookAt + param._autoEatCamOffsetPos3 );
			// A 0.1 factor makes this the slowest of these slerps; roll is zeroed after the offset
			// is added.
			Quaternion rotation = Quaternion.Slerp( Quaternion.Euler( GetLocalRotation() ), Quaternion.LookRotation( lookAt - param._autoEatCamOffsetPos3, new Vector3( 0.0f, 0.0f, -1.0f ) ), 0.1f );
			Vector3 euler = rotation.eulerAngles + param._autoEatCamOffsetRot3;
			euler.z = 0.0f;
			SetLocalRotation( euler );
			SetViewPers( param._autoEatCamViewPers3 );
			SetLookatPoint( lookAt );
		}
		if( _phase == 3 ) {
			return CAM_STATE.kEND;
		} else {
			return CAM_STATE.kRUNNING;
		}
	}

	protected CAM_STATE Execute04(float timeSec) {
		CameraSettingParam param = SingletonMonoBehaviour<CameraManager>.Instance.CameraParam;
		PacmanCharacter pacman = (PacmanCharacter)GameFramework.Instance.GetPacman();

		if (param != null && pacman != null) {
			float time = _timer.GetTime();
			float phaseTime = _phaseTimer.GetTime();
			// Phases 0 and 1 move toward the configured auto-eat framing; phases 2 and 3 move back
			// toward the initial mode's camera.
			switch (_phase) {
				case 0:
				case 1: {
					// Each property runs on its own duration: elapsed time divided by that
					// duration feeds a curve, and the curve's output is clamped to 0..1. For
					// example, 0.5 s into a 2 s transition the curve is evaluated at 0.25.
					float ratio = time / param._autoEatCamTransTime4;
					float posTime = param._autoEatCamPosCurve4.Evaluate(ratio);
					posTime = Mathf.Clamp01(posTime);
					Vector3 pos = Vector3.Lerp(_beginPos, param._autoEatCamPos4, posTime);
					SetLocalPosition(pos);


					ratio = time / param._autoEatCamLookAtPosTransTime4;
					float lookAtTime = param._autoEatCamLookAtPosCurve4.Evaluate(ratio);
					lookAtTime = Mathf.Clamp01(lookAtTime);
					Vector3 lookAt = Vector3.Lerp(_beginLookAtPos, param._autoEatCamLookAtPos4, lookAtTime);
					SetLookatPoint(lookAt);

					// In phase 1 the position is overridden: it moves from _relayPos toward the
					// look-at point by _autoEatCamApproachDist4 of the gap, so a value of 0.5
					// stops halfway.
					if (_phase == 1) {
						ratio = phaseTime / param._autoEatCamApproachTime4;
						float approachTime = param._autoEatCamApproachCurve4.Evaluate(ratio);
						approachTime = Mathf.Clamp01(approachTime);
						Vector3 targetPos = GetLookatPoint() - _relayPos;
						targetPos *= param._autoEatCamApproachDist4;
						targetPos += _relayPos;
						Vector3 approachPos = Vector3.Lerp(_relayPos, targetPos, approachTime);
						SetLocalPosition(approachPos);
					}

					// Rotation is recomputed from the final position and look-at point, so it must
					// come after both updates.
					Vector3 normal = GetLookatPoint() - GetLocalPosition();
					Quaternion rotat = Quaternion.LookRotation(normal);
					SetRotation(rotat.eulerAngles);

					ratio = time / param._autoEatCamViewPersTime4;
					float persTime = param._autoEatCamViewPersCurve4.Evaluate(ratio);
					persTime = Mathf.Clamp01(persTime);
					// The same blend as Lerp, written out: begin plus (target - begin) times the
					// curve value.
					float viewPers = (param._autoEatCamViewPers4 - _beginPers) * persTime + _beginPers;
					SetViewPers(viewPers);
				}
					break;
				case 2:
				case 3: {
						//戻る時の処理をここに。
						CCameraGameDirector.MODE initiarlMode = SingletonMonoBehaviour<CameraManager>.Instance.GameDirector.GetInitialCameraMode();
						CCamera initialCamera = SingletonMonoBehaviour<CameraManager>.Instance.GameDirector.GetCamera(initiarlMode);

						// The return uses phaseTime and reads the initial mode camera's current
						// values each frame, so the end point follows that camera.
						float posRatio = phaseTime / param._autoEatCamLandingTransTime4;
						float posTime = param._autoEatCamLandingPosCurve4.Evaluate(posRatio);
						posTime = Mathf.Clamp01(posTime);
						Vector3 pos = Vector3.Lerp(_beginPos, initialCamera.GetLocalPosition(), posTime);
						SetLocalPosition(pos);


						float lookAtRatio = phaseTime / param._autoEatCamLandingLookAtPosTransTime4;
						float lookAtTime = param._autoEatCamLandingLookAtPosCurve4.Evaluate(lookAtRatio);
						lookAtTime = Mathf.Clamp01(lookAtTime);
						Vector3 lookAt = Vector3.Lerp(_beginLookAtPos, initialCamera.GetLookatPoint(), lookAtTime);
						SetLookatPoint(lookAt);
						Vector3 normal = GetLookatPoint() - GetLocalPosition();
						Quaternion rotat = Quaternion.LookRotation(normal);
						SetRotation(rotat.eulerAngles);

						float persRatio = phaseTime / param._autoEatCamLandingViewPersTime4;
						float persTime = param._autoEatCamLandingViewPersCurve4.Evaluate(persRatio);
						persTime = Mathf.Clamp01(persTime);
						float viewPers = (initialCamera.GetViewPers() - _beginPers) * persTime + _beginPers;
						SetViewPers(viewPers);

						// Ends only after all three raw ratios reach 1, so each transition's full
						// duration must pass whatever its curve returns.
						if (posRatio >= 1.0f && lookAtRatio >= 1.0f && persRatio >= 1.0f) {
							return CAM_STATE.kEND;
						}
						break;
					}
			}
		}

		return CAM_STATE.kRUNNING;
	}

	// ゴースト側のカメラ設定を使用するとき
	protected CAM_STATE Execute10(float timeSec) {
		// Marks slant parameters as applicable; IsApplySlantParam reports this flag.
		_isApplySlantParam = true;
		PacmanCharacter pacman = (PacmanCharacter)GameFramework.Instance.GetPacman();
		if( _autoEatCamParam != null && pacman != null ) {
			Vector3 lookAt = pacman.Model.Position;

			SetLocalPosition( _autoEatCamParam._offsetPos );
			SetLocalRotation( Quaternion.LookRotation( lookAt - _autoEatCamParam._offsetPos, new Vector3( 0.0f, 0.0f, -1.0f ) ).eulerAngles + _autoEatCamParam._offsetRot );
			SetViewPers( _autoEatCamParam._viewPers );
			SetLookatPoint( lookAt );
		}
		if( _phase == 3 ) {
			return CAM_STATE.kEND;
		} else {
			return CAM_STATE.kRUNNING;
		}
	}

	protected void GetFirstCameraPos( ref Vector3 pos ) {
		// Values of _cameraPosType other than these two leave pos as the caller passed it.
		switch( _cameraData._cameraPosType ) {
		case SerialEatCameraData2.CameraPosType.ORIGIN:
			pos = _cameraData._cameraPos;
			break;
		case SerialEatCameraData2.CameraPosType.PACMAN_RELATIVE:
			PacmanCharacter pac = (PacmanCharacter)GameFramework.Instance.GetPacman();
			// Uses the player's position at the moment of the call, so on every frame that
			// recomputes it the start point moves with the player.
			pos = pac.Pos + _cameraData._cameraPos;
			break;
		}
	}

	protected void StoreCameraPos() {
		// Phases 1 and 2 recompute the position each frame; other phases set it only while _timer
		// reads exactly 0, and after that it stays put.
		if( _phase == 1 || _phase == 2 ) {
				SerialEatCameraData2 tableData = _cameraData;
				switch( tableData._cameraMoveType ) {
				case SerialEatCameraData2.CameraMoveType.STOP:
					{
						Vector3 cameraPos = Vector3.zero;
						GetFirstCameraPos( ref cameraPos );
						SetLocalPosition( cameraPos );
					}
					break;
				case SerialEatCameraData2.CameraMoveType.MOVE_TO_LAST_GHOST: {
					SerialEatUtil serialUtil = GameFramework.Instance.GetSerialEatUtil();
					int lastGhostIndex = serialUtil.GetLastGhostIndex();
					GhostCharacterBase lastGhost = serialUtil.GetGhostCharacter( lastGhostIndex );
					// _targetPos is updated only while the last ghost is still in kSerialEat3D,
					// offset by the world location; otherwise the previous target is kept.
					if( lastGhost != null && lastGhost.CurrState == GhostState.kSerialEat3D) {
						Vector3 targetPos = lastGhost.Pos;
						targetPos += GameFramework.Instance.GetWorldLocation();

						_targetPos = targetPos;
					}

					// The progress fraction is scaled by the near rate; for example, with 4 ghosts
					// at the start, 1 left and a near rate of 0.8: (1 - 1/4) * 0.8 = 0.6. A count
					// of 0 at the start gives a rate of 0.
					float posRate = _trainCount > 0 ? (1.0f - (float)GetTrainGhostNum() / _trainCount) * _cameraData._cameraNearRate : 0.0f;
					posRate = Mathf.Clamp01( posRate );
					Vector3 cameraPos = Vector3.zero;
					GetFirstCameraPos( ref cameraPos );
					// The rate is already clamped and Vector3.Lerp clamps too, so the camera never
					// passes _targetPos.
					cameraPos = Vector3.Lerp( cameraPos, _targetPos, posRate );
					SetLocalPosition( cameraPos );
				}
					break;
				}
		} else if ( _timer.GetTime() == 0 ) {
					Vector3 pos = Vector3.zero;
					GetFirstCameraPos( ref pos );
					SetLocalPosition( pos );
		}
	}

	protected void StoreLookAtPos() {
		PacmanCharacter pac = (PacmanCharacter)GameFramework.Instance.GetPacman();
		if( pac != null ) {
			Vector3 lookAt = Vector3.zero;
			bool isApply = false;
			SerialEatCameraData2 cameraData = _cameraData;
			switch( cameraData._lookAtType ) {
			case SerialEatCameraData2.LookAtType.ORIGIN:
				lookAt = cameraData._lookatPos;
				isApply = true;
				break;
			case SerialEatCameraData2.LookAtType.PACMAN_RELATIVE:
				lookAt = pac.Pos + cameraData._lookatPos;
				isApply = true;
				break;
			case SerialEatCameraData2.LookAtType.AVERAGE_P_AND_G:
				TrainObject train = pac.GetSerialEatTgtTrain();
				// Without a train, isApply stays false and the previous look-at point is kept.
				if( train != null ) {
					TrainController controller = train.GetTrainController();
					int goNum = controller.GetGameObjectNum();
					// getIdx starts at 1 to count the player. For example, the player at (0,0,0)
					// and chained ghosts at (2,0,0) and (4,0,0) give (6,0,0) / 3 = (2,0,0).
					int getIdx = 1;
					lookAt = pac.Pos;
					for( int i = 0; i < goNum; i++ ) {
						GhostCharacterBase character = ( controller.GetGameObject( i ) as GhostCharacterBase );
						if( character != null ) {
							//連続で食べられているかを判定しています。
							if(character.CurrState == PCE2.GhostState.kSerialEat3D ) {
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
			case SerialEatCameraData2.LookAtType.INIT_AVE_GHOST:
				SerialEatUtil serialUtil = GameFramework.Instance.GetSerialEatUtil();
				// Midpoint of the positions SerialEatUtil reports as first and end.
				lookAt = ( serialUtil.GetFirstPos() + serialUtil.GetEndPos() ) * 0.5f;
				isApply = true;
				break;
			}
			if( isApply ) {
				SetLookatPoint( lookAt );
			}
		}
	}

	// 現状変化無し
	protected void StoreViewPers() {
		SerialEatCameraData2 cameraData = _cameraData;
		SetViewPers( cameraData._viewPers );
	}

	protected CAM_STATE Execute101(float timeSec) {
		_isApplySlantParam = true;
		// Phases 0 to 2 set the position, then the look-at point, then the rotation from their
		// difference, then the view angle; the rotation needs both points set first.
		switch( _phase ) {
		case 0:
		case 1:
		case 2:
		{
			StoreCameraPos();
			StoreLookAtPos();

			Vector3 normal = GetLookatPoint() - GetLocalPosition();
			Quaternion rotat = Quaternion.LookRotation( normal );
			SetRotation( rotat.eulerAngles );

			StoreViewPers();
		}
		break;
		case 3:
		{
			// Phase 3 hands control back to the initial game camera mode; this routine itself
			// never returns kEND.
			SingletonMonoBehaviour<CameraManager>.Instance.GameDirector.ReturnInitialGameMode();
		}
			break;
		}

		return CAM_STATE.kRUNNING;
	}
}
