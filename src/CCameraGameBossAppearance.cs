/*
 * Drives the camera through a boss appearance sequence as a set of per-shot handlers.
 * SetCameraFunc takes a shot index and loads a camera definition by id from the camera manager's
 * settings. It overrides that definition's position, perspective and timings from the animation
 * settings, then picks one of three handlers by the definition's exec id. Execute00 follows a shot
 * and then runs a second move, Execute01 holds a shot and then blends back to the game director's
 * initial camera before reporting the end, and Execute02 just follows the shot. The handlers share
 * _timer, _phaseTimer, _phase and the stored begin pose.
 */
using UnityEngine;
using PCE2;

public class CCameraGameBossAppearance : CCameraGameControlBase
{
	public CCameraGameBossAppearance()
	{
		// The order of this table maps a camera definition's exec id to a handler: id 0 runs
		// Execute00, 1 runs Execute01 and 2 runs Execute02.
		_execTbl = new ExecuteFunc[]
		{
			Execute00,
			Execute01,
			Execute02,
		};

		// _timer counts from the setup of the current shot, while _phaseTimer counts within a
		// shot's later phase; each is restarted with Reset(true) when that point is reached.
		_timer = new CountTimer(false);
		_phaseTimer = new CountTimer(false);
	}

	public override void Init()
	{
		base.Init();
	}

	public override bool IsApplySlantParam()
	{
		// Every handler clears this flag on each frame it runs, so it reads false once any handler
		// has run.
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
		// Read through the Framework singleton on every access rather than cached, so each
		// override below sees the current animation settings.
		get{ return SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();}
	}

	protected override void SetCameraFunc(int flag)
	{
		CameraSettingParam param = SingletonMonoBehaviour<CameraManager>.Instance.CameraParam;
		// Flag picks the shot; an unmatched flag leaves _cameraInfo as it was, and the exec id
		// below is then read from that earlier definition.
		switch(flag)
		{
		case 0:

			_cameraInfo = GetCameraInfoClone(param._bossAppearanceCamId1);

			_cameraInfo.Data._camPos = AnimSetting._BossAppearBossMinionAppearCameraPos;
			_cameraInfo.Data._camViewPers = AnimSetting._BossAppearBossMinionAppearCameraPers;
			break;

		case 1:

			_cameraInfo = GetCameraInfoClone(param._bossAppearanceCamId2);

			_cameraInfo.Data._camPos = AnimSetting._BossAppearBossCombineCameraPos;
			_cameraInfo.Data._camViewPers = AnimSetting._BossAppearBossCombineCameraPers;
			// Chained assignment gives the move, perspective, look-at and rotation blends one
			// shared duration, so they all finish on the same frame.
			_cameraInfo.Data._camTransTime = _cameraInfo.Data._camViewPersTime = _cameraInfo.Data._camLookAtPosTransTime = _cameraInfo.Data._camRotateTime = AnimSetting._BossAppearBossCombineCameraTime;

			break;

		case 2:

			_cameraInfo = GetCameraInfoClone(param._bossAppearanceCamId3);

			_cameraInfo.Data._camPos = AnimSetting._BossAppearBossCombineCompressCameraPos;
			_cameraInfo.Data._camViewPers = AnimSetting._BossAppearBossCombineCompressCameraPers;
			_cameraInfo.Data._camTransTime = _cameraInfo.Data._camViewPersTime = _cameraInfo.Data._camLookAtPosTransTime = _cameraInfo.Data._camRotateTime = AnimSetting._BossAppearBossCombineCompressCameraTime;

			break;

		case 3:

			// This shot keeps the camera definition's own position, perspective and timings.
			_cameraInfo = GetCameraInfoClone(param._bossAppearanceCamId4);

			break;

		case 4:

			_cameraInfo = GetCameraInfoClone(param._bossAppearanceCamId5);

			// With zero transition times, Execute01's hold branch never runs because a timer below
			// zero is never true, so blending to the game camera starts at once over the landing
			// time from the settings; the phase timer is reset here because that branch reads it
			// instead of _timer.
			_cameraInfo.Data._camTransTime = _cameraInfo.Data._camViewPersTime = _cameraInfo.Data._camLookAtPosTransTime = _cameraInfo.Data._camRotateTime = 0f;
			_cameraInfo.Data._camLandingTransTime = _cameraInfo.Data._camLandingViewPersTime = _cameraInfo.Data._camLandingLookAtPosTransTime = AnimSetting._BossAppearGameCameraTime;
			_phaseTimer.Reset(true);

			break;
		}

		// Exec ids above the table's last index are clamped to it: an exec id of 5 gives min(2, 5)
		// = 2 and runs Execute02.
		int exec_id = Mathf.Min(_execTbl.Length - 1,_cameraInfo.SetData._execId);
		_execFunc = _execTbl[exec_id];
		// Restarting _timer here makes every handler's transition time count from this shot's
		// setup.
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

	// ボス登場前のカメラ制御.
	protected CCameraIF.CAM_STATE Execute00(float timeSec)
	{
		_isApplySlantParam = false;

		// With no Pacman character found, the handler changes nothing, so the camera holds its
		// last pose while still reporting running.
		PacmanCharacter pacObj = GameFramework.Instance.GetPacman() as PacmanCharacter;

		if(pacObj != null){
			float t = _timer.GetTime();

			switch(_phase)
			{
			case 0:
				// The comparison is strict, so a frame where the time equals the transition time
				// still runs the first move; the position at the switch is kept in _relayPos as
				// the start of the second move.
				if(t > _cameraInfo.Data._camTransTime)
				{
					_relayPos = GetLocalPosition();
					_phaseTimer.Reset(true);
					_phase = 1;
				}
				else
				{
					// 移動経由点をきめる.
					Vector3 vec = Vector3.zero;
					vec = CalcLookAtPoint(_cameraInfo);
					SetLookatPoint(vec);
				
					// 位置を補完する.
					vec = CalcCameraPos(_cameraInfo);
					SetLocalPosition(vec);
				
					// カメラの回転を設定.
					Vector3 dir = GetLookatPoint() - GetLocalPosition();
					// The look-at point and position are set first because the rotation is derived
					// from the vector between them.
					Quaternion rot = Quaternion.LookRotation(dir);
					SetRotation(rot.eulerAngles);

					// ViewPersペクティブをきめる.
					float tangent = CalcViewPers(_cameraInfo);
					SetViewPers(tangent);
				}
				break;
			case 1:	// 最後のカメラワーク.
				// 移動経由点をきめる.
				Vector3 vec1 = Vector3.zero;
				vec1 = CalcLookAtPoint(_cameraInfo);
				SetLookatPoint(vec1);
			
				// 位置を補完する.
				vec1 = CalcMoveToCamPos(_cameraInfo);
				// Phase 1 takes its position from CalcMoveToCamPos instead of CalcCameraPos, and
				// since this handler always returns running, ending it is up to the caller.
				SetLocalPosition(vec1);
			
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

	// ボス登場後のカメラ制御.
	protected CCameraIF.CAM_STATE Execute01(float timeSec)
	{
		_isApplySlantParam = false;

		PacmanCharacter pacObj = GameFramework.Instance.GetPacman() as PacmanCharacter;

		if(pacObj != null){

			// While under the transition time, the shot is followed and its pose is recorded each
			// frame as the blend's start. _phaseTimer keeps being reset, so the blend's time
			// counts from the first frame past the transition.
			if(_timer.GetTime() < _cameraInfo.Data._camTransTime){
				// 位置を補完する.
				Vector3 vec = Vector3.zero;
				vec = CalcCameraPos(_cameraInfo);
				SetLocalPosition(vec);
				_beginPos = vec;
				
				vec = CalcLookAtPoint(_cameraInfo);
				_beginLookAtPos = vec;
				SetLookatPoint(vec);
				
				// カメラの回転を設定.
				Vector3 dir = GetLookatPoint() - GetLocalPosition();
				Quaternion rot = Quaternion.LookRotation(dir);
				SetRotation(rot.eulerAngles);

				// ViewPersペクティブをきめる.
				float tangent = CalcViewPers(_cameraInfo);
				_beginPers = tangent;
				SetViewPers(tangent);

				_phaseTimer.Reset(true);
			}else{
				float t = _phaseTimer.GetTime();

				// フェーズが変わった瞬間のカメラ制御開始.
				CCameraGameDirector.MODE mode = SingletonMonoBehaviour<CameraManager>.Instance.GameDirector.GetInitialCameraMode();
				// The target is the camera of the director's initial mode, read again every frame
				// so the blend tracks it if it moves.
				CCamera game_cam = SingletonMonoBehaviour<CameraManager>.Instance.GameDirector.GetCamera(mode);

				// 位置を補完する.
				float rate0 = t / _cameraInfo.Data._camLandingTransTime;
				// The raw rate is shaped by the curve and then clamped: with a landing time of 2
				// and t = 1, rate0 is 0.5 and the position is Lerp(begin, target,
				// clamp(curve(0.5))).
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
				// Perspective is a linear blend with the clamped rate: a begin value of 0.5, a
				// target of 0.7 and a rate of 0.5 give 0.6.
				float tangent = (game_cam.GetViewPers()-_beginPers)*cal_rate2+_beginPers;
				SetViewPers(tangent);

				// The end is judged on the raw rates, not on the curve output, so all three
				// durations must have elapsed even if a curve reaches 1 sooner.
				if(rate0 >= 1f && rate1 >= 1f && rate2 >= 1f){
					return CCameraIF.CAM_STATE.kEND;
				}
			}
		}

		return CCameraIF.CAM_STATE.kRUNNING;
	}

	// ボスの合体演出のカメラ制御.
	protected CCameraIF.CAM_STATE Execute02(float timeSec)
	{
		_isApplySlantParam = false;

		PacmanCharacter pacObj = GameFramework.Instance.GetPacman() as PacmanCharacter;

		if(pacObj != null){
			// Only phase 0 is handled; this handler follows the shot every frame and never reports
			// the end.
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
