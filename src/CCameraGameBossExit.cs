/*
 * Drives the camera through a boss exit sequence with the same handler scheme as the appearance
 * camera. SetCameraFunc maps a shot index from 0 to 5 to a camera definition id and, for every
 * index except 4, overrides position, perspective and one shared duration from the animation
 * settings. It then selects a handler by the definition's exec id. Execute00 follows a shot and
 * then a second move, Execute01 blends from the stored begin pose toward the game director's
 * initial camera and reports the end, and Execute02 follows the shot. Execute01 reads its start
 * from _beginPos, _beginLookAtPos and _beginPers and times itself with _phaseTimer.
 */
using UnityEngine;
using PCE2;

public class CCameraGameBossExit : CCameraGameControlBase
{
	public CCameraGameBossExit()
	{
		// Exec ids 0, 1 and 2 select Execute00, Execute01 and Execute02 by their position in this
		// table.
		_execTbl = new ExecuteFunc[]
		{
			Execute00,
			Execute01,
			Execute02,
		};

		_timer = new CountTimer(false);
		_phaseTimer = new CountTimer(false);
	}

	public override void Init()
	{
		base.Init();
	}

	public override bool IsApplySlantParam()
	{
		// This reads false after any handler has run, as every handler clears it on each frame.
		return _isApplySlantParam;
	}

	public override bool Activate(CameraPOV cache, BellaZa.CAMERA_LABEL prev)
	{
		bool is_succ = base.Activate( cache,prev);

		return is_succ;
	}

	public override void Deactivate(CameraPOV cache)
	{
		base.Deactivate(cache);
	}

	public override void PreExecute()
	{
		base.PreExecute();
	}

	public override CCameraIF.CAM_STATE Execute(float timeSec)
	{
		CCameraIF.CAM_STATE state = base.Execute(timeSec);

		return state;
	}

	public override CCameraIF Clone()
	{
		return null;
	}

	public AnimationSettingParam	AnimSetting{
		// Fetched from the Framework singleton on each access, so overrides always read the
		// current settings.
		get{ return SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();}
	}

	protected override void SetCameraFunc(int flag)
	{
		CameraSettingParam param = SingletonMonoBehaviour<CameraManager>.Instance.CameraParam;

		// Indices 0 to 3 read the _bossExit1stCamId fields, and 4 and 5 read the
		// _bossExitPerfectCamId fields; an unmatched index leaves the previous _cameraInfo in
		// place, and its exec id is used again.
		switch(flag){

		case 0:

			_cameraInfo = GetCameraInfoClone(param._bossExit1stCamId1);

			_cameraInfo.Data._camPos = AnimSetting._BossExitStartCameraPos;
			_cameraInfo.Data._camViewPers = AnimSetting._BossExitStartCameraPers;
			// One duration drives the move, perspective, look-at and rotation blends, so they all
			// end on the same frame.
			_cameraInfo.Data._camTransTime = _cameraInfo.Data._camViewPersTime = _cameraInfo.Data._camLookAtPosTransTime = _cameraInfo.Data._camRotateTime = AnimSetting._BossExitStartCameraTime;
			
			break;
			
		case 1:
			
			_cameraInfo = GetCameraInfoClone(param._bossExit1stCamId2);
			
			_cameraInfo.Data._camPos = AnimSetting._BossExitBossCompressCameraPos;
			_cameraInfo.Data._camViewPers = AnimSetting._BossExitBossCompressCameraPers;
			_cameraInfo.Data._camTransTime = _cameraInfo.Data._camViewPersTime = _cameraInfo.Data._camLookAtPosTransTime = _cameraInfo.Data._camRotateTime = AnimSetting._BossExitBossCompressCameraTime;
			
			break;
			
		case 2:
			
			_cameraInfo = GetCameraInfoClone(param._bossExit1stCamId3);
			
			_cameraInfo.Data._camPos = AnimSetting._BossExitBossExplosionCameraPos;
			_cameraInfo.Data._camViewPers = AnimSetting._BossExitBossExplosionCameraPers;
			_cameraInfo.Data._camTransTime = _cameraInfo.Data._camViewPersTime = _cameraInfo.Data._camLookAtPosTransTime = _cameraInfo.Data._camRotateTime = AnimSetting._BossExitBossExplosionCameraTime;
			
			break;
			
		case 3:
			
			_cameraInfo = GetCameraInfoClone(param._bossExit1stCamId4);
			
			_cameraInfo.Data._camPos = AnimSetting._BossExitPacEatCameraPos;
			_cameraInfo.Data._camViewPers = AnimSetting._BossExitPacEatCameraPers;
			_cameraInfo.Data._camTransTime = _cameraInfo.Data._camViewPersTime = _cameraInfo.Data._camLookAtPosTransTime = _cameraInfo.Data._camRotateTime = AnimSetting._BossExitPacEatCameraTime;
			
			break;
			
		case 4:
			
			// No overrides here: this shot uses the definition's own pose and timings.
			_cameraInfo = GetCameraInfoClone(param._bossExitPerfectCamId1);

			break;
			
		case 5:
			
			_cameraInfo = GetCameraInfoClone(param._bossExitPerfectCamId2);
			_cameraInfo.Data._camPos = AnimSetting._BossExitEndCameraPos;
			_cameraInfo.Data._camViewPers = AnimSetting._BossExitEndCameraPers;
			_cameraInfo.Data._camTransTime = _cameraInfo.Data._camViewPersTime = _cameraInfo.Data._camLookAtPosTransTime = _cameraInfo.Data._camRotateTime = AnimSetting._BossExitEndCameraTime;
			
			break;
		}
		
		// Clamped to the last handler: an exec id of 3 gives min(2, 3) = 2 and runs Execute02.
		int exec_id = Mathf.Min(_execTbl.Length - 1,_cameraInfo.SetData._execId);
		_execFunc = _execTbl[exec_id];
		// Restarted so that the shot's transition time counts from this setup.
		_timer.Reset(true);
	}
   
	private CameraInfo	GetCameraInfoClone(int cameraId)
	{
		CameraInfo data = new CameraInfo(cameraId);
		if(data != null){
			return data.Clone() as CameraInfo;
		}
		return null;
	}

	// ボスに接近する瞬間.
	protected CCameraIF.CAM_STATE Execute00(float timeSec)
	{
		_isApplySlantParam = false;

		// Without a Pacman character, nothing is updated and running is still reported.
		PacmanCharacter pacObj = GameFramework.Instance.GetPacman() as PacmanCharacter;

		if(pacObj != null){
			float t = _timer.GetTime();

			switch(_phase)
			{
			case 0:
				// Unlike the appearance camera, this uses >=, so the switch happens on the frame
				// where the time reaches the transition time; _relayPos keeps the pose reached as
				// the start of the second move.
				if(t >= _cameraInfo.Data._camTransTime)
				{
					_relayPos = GetLocalPosition();
					_phaseTimer.Reset(true);
					_phase = 1;
				}
				else
				{
					// 位置を補完する.
					Vector3 pos = CalcCameraPos(_cameraInfo);
					// Here the position is set before the look-at point, and both are in place
					// before the rotation is derived from them.
					SetLocalPosition(pos);
					
					// 移動経由点をきめる.
					pos = CalcLookAtPoint(_cameraInfo);
					SetLookatPoint(pos);
					
					// カメラの回転を設定.
					Vector3 dir = GetLookatPoint() - GetLocalPosition();
					Quaternion rot = Quaternion.LookRotation(dir);
					SetRotation(rot.eulerAngles);
					
					// ViewPersペクティブをきめる.
					float tangent = CalcViewPers(_cameraInfo);
					SetViewPers(tangent);
				}
				break;
			case 1:	// 最後のカメラワーク.
				// 位置を補完する.
				Vector3 vec = Vector3.zero;
				// The second move uses CalcMoveToCamPos; this phase has no end of its own and
				// keeps returning running.
				vec = CalcMoveToCamPos(_cameraInfo);
				SetLocalPosition(vec);
				
				// 移動経由点をきめる.
				vec = CalcLookAtPoint(_cameraInfo);
				SetLookatPoint(vec);

				// カメラの回転を設定.
				Vector3 dir1 = GetLookatPoint() - GetLocalPosition();
				Quaternion rot1 = Quaternion.LookRotation(dir1);
				SetRotation(rot1.eulerAngles);

				// ViewPersペクティブをきめる.
				float tangent1 = CalcViewPers(_cameraInfo);
				SetViewPers(tangent1);

				break;
			}
		}

		return CCameraIF.CAM_STATE.kRUNNING;
	}

	// ボス撃破中のカメラ制御.
	protected CCameraIF.CAM_STATE Execute01(float timeSec)
	{
		_isApplySlantParam = false;

		PacmanCharacter pacObj = GameFramework.Instance.GetPacman() as PacmanCharacter;

		if(pacObj != null){
			// There is no hold branch here: the blend runs from the first frame, timed by
			// _phaseTimer, which this class resets only when Execute00 switches phase.
			float t = _phaseTimer.GetTime();

			// フェーズが変わった瞬間のカメラ制御開始.
			CCameraGameDirector.MODE mode = SingletonMonoBehaviour<CameraManager>.Instance.GameDirector.GetInitialCameraMode();
			// The target is the director's initial-mode camera, sampled every frame so a moving
			// target is tracked.
			CCamera game_cam = SingletonMonoBehaviour<CameraManager>.Instance.GameDirector.GetCamera(mode);

			// 位置を補完する.
			float rate0 = t / _cameraInfo.Data._camLandingTransTime;
			// Curve output is clamped to 0..1; with a landing time of 4 and t = 1, rate0 is 0.25
			// before the curve is applied.
			float cal_rate0 = _cameraInfo.Data._camLandingPosCurve.Evaluate(rate0);
			cal_rate0 = Mathf.Clamp01(cal_rate0);
			Vector3 vec = Vector3.Lerp(_beginPos,game_cam.GetLocalPosition(),cal_rate0);
			SetLocalPosition(vec);
			
			// 注視位置を補完する.
			float rate1 = t / _cameraInfo.Data._camLandingLookAtPosTransTime;
			float cal_rate1 = _cameraInfo.Data._camLandingLookAtPosCurve.Evaluate(rate1);
			cal_rate1 = Mathf.Clamp01(cal_rate1);
			Vector3 look_vec = Vector3.Lerp(_beginLookAtPos,game_cam.GetLookatPoint(),cal_rate1);
			SetLookatPoint(look_vec);
			
			// カメラの回転を設定.
			Vector3 dir = GetLookatPoint() - GetLocalPosition();
			Quaternion rot = Quaternion.LookRotation(dir);
			SetRotation(rot.eulerAngles);
			
			// ViewPersペクティブをきめる.
			float rate2 = t / _cameraInfo.Data._camLandingViewPersTime;
			float cal_rate2 = _cameraInfo.Data._camLandingViewPersCurve.Evaluate(rate2);
			cal_rate2 = Mathf.Clamp01(cal_rate2);
			// Perspective blends linearly: a begin value of 0.4, a target of 0.8 and a rate of
			// 0.25 give 0.5.
			float tangent = (game_cam.GetViewPers()-_beginPers)*cal_rate2+_beginPers;
			SetViewPers(tangent);
			
			// The handler ends only when all three raw rates reach 1, that is, after the longest
			// of the three landing times.
			if(rate0 >= 1f && rate1 >= 1f && rate2 >= 1f){
				return CCameraIF.CAM_STATE.kEND;
			}
		}

		return CCameraIF.CAM_STATE.kRUNNING;
	}

	// FlightSequenceのカメラ制御.
	protected CCameraIF.CAM_STATE Execute02(float timeSec)
	{
		_isApplySlantParam = false;

		PacmanCharacter pacObj = GameFramework.Instance.GetPacman() as PacmanCharacter;

		if(pacObj != null){
			// Only phase 0 does anything; any other phase value leaves the camera untouched while
			// running is still reported.
			switch(_phase)
			{
			case 0:
				
				// 移動経由点をきめる.
				Vector3 vec = Vector3.zero;
				vec = CalcLookAtPoint(_cameraInfo);
				SetLookatPoint(vec);
				
				// 位置を補完する.
				vec = CalcCameraPos(_cameraInfo);
				SetLocalPosition(vec);
				
				// カメラの回転を設定.
				Vector3 dir = GetLookatPoint() - GetLocalPosition();
				Quaternion rot = Quaternion.LookRotation(dir);
				SetRotation(rot.eulerAngles);
				
				// ViewPersペクティブをきめる.
				float tangent = CalcViewPers(_cameraInfo);
				SetViewPers(tangent);
				
				break;
			}
		}

		return CCameraIF.CAM_STATE.kRUNNING;
	}
};
