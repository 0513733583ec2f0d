/*
 * Owns one camera object per gameplay mode and switches between them. Reset builds the cameras and
 * starts in kNormal. SetMode maps a mode to its camera, and SetCamera deactivates the current one,
 * keeps it as _oldCamera, activates the new one from CameraManager's raw POV and, unless the
 * switch is immediate, starts an easing transition. While a camera is set, Execute runs its
 * PreExecute and Execute and caches its POV; while a transition exists, it blends the old camera's
 * POV into that cache, which GetCameraPOV hands out.
 */
using PCE2;
using UnityEngine;

/// <summary>
/// ゲームカメラクラス
/// </summary>
public class CCameraGameDirector : CCameraDirector
{
    public enum MODE
    {
        kNone = -1,
        kNormal,
        kSlant,
        kAutoEatNormal,
        kAutoEatSpecial,
        kStageUpdate,
        kStageUpdateReverse,
        kBossAppearance,
        kBossExit,
        kPreviewTitle,
        kNormalDebug,
    }

    private CCameraGameNormal _cameraNormal = null;
    private CCameraGameSlant _cameraSlant = null;
    private CCameraGameAutoEat _cameraAutoEat = null;
    private CCameraGameAutoEatSp _cameraAutoEatSp = null;
    private CCameraGameStageUpdate _cameraStageUpdate = null;
    private CCameraGamePreviewTitle _cameraPreviewTitle = null;
    private CCameraGameBossAppearance _cameraBossAppearance = null;
    private CCameraGameBossExit _cameraBossExit = null;
    private CCameraGameNormalDebug _cameraNormalDebug = null;

    private CCamera _oldCamera;

    /// <summary>
    /// Result of the last Execute: the active camera's POV, blended with the old camera's while a
    /// transition runs.
    /// </summary>
    private CameraPOV _cache;
    private CCameraTransition _transition = null;
    
    private MODE _mode = MODE.kNormal;
    
	/// <summary>
	/// 初期化
	/// </summary>
	public override void Reset()
	{
		base.Reset();

        // Term runs first, so the earlier normal camera is terminated before all cameras are
        // rebuilt; SetMode(kNormal) then activates the new normal camera.
        Term();
        _cameraNormal = new CCameraGameNormal();
		_cameraNormal.Init();

		_cameraSlant = new CCameraGameSlant();
		_cameraSlant.Init();

		_cameraAutoEat = new CCameraGameAutoEat();
		_cameraAutoEat.Init();

        _cameraAutoEatSp = new CCameraGameAutoEatSp();
        _cameraAutoEatSp.Init();

        _cameraStageUpdate = new CCameraGameStageUpdate();
        _cameraStageUpdate.Init();
        
        _cameraPreviewTitle = new CCameraGamePreviewTitle();
        _cameraPreviewTitle.Init();

		_cameraBossAppearance = new CCameraGameBossAppearance();
		_cameraBossAppearance.Init();

		_cameraBossExit = new CCameraGameBossExit();
		_cameraBossExit.Init();

        _cameraNormalDebug = new CCameraGameNormalDebug();
        _cameraNormalDebug.Init();

        _oldCamera = null;
		SetMode(MODE.kNormal);
	}

    /// <summary>
    /// 終了
    /// </summary>
	public override void Term()
	{
		base.Term();
		
		if(_cameraNormal != null)
		{
			_cameraNormal.Term();
			_cameraNormal = null;
		}
        _transition = null;
    }

	/// <summary>
	/// カメラコントロール
	/// </summary>
	public override void Execute(float timeSec)
	{
	    if(_camera != null)
	    {
	        _camera.PreExecute();
	        _camera.Execute(timeSec);
	        _cache = _camera.GetPOV();
	    }
        if(_transition!=null && _oldCamera!=null)
        {
            // Blends from the old camera's POV to the new one and writes the result back into
            // _cache. A true result ends the transition, after which _cache is the active camera's
            // POV alone.
            if(_transition.Execute(timeSec, _oldCamera.GetPOV(), _cache, ref _cache))
            {
                _transition = null;
            }
        }
	}
	
	/// <summary>
	/// カメラ情報の取得
	/// </summary>
	public override void GetCameraPOV(ref CameraPOV pov)
	{
        pov = _cache;
	}

	/// <summary>
	/// 現在のモードを取得
	/// </summary>
	public MODE GetMode()
	{
		return _mode;
	}

	/// <summary>
	/// 初期化時のカメラモードを取得
	/// </summary>
	public MODE GetInitialCameraMode()
	{
		// Always kNormal; ReturnInitialGameMode and the landing phases of CCameraGameControlBase
		// depend on this value.
		return MODE.kNormal;
	}

	/// <summary>
	/// モードを設定(カメラを切り替えます)
	/// </summary>
	public void SetMode(MODE mode, float transTime = 0)
	{
		// kNone has no case, so the mode is stored but the camera is not changed. Both
		// stage-update modes share one camera and differ only by the SetReverse call made after
		// activation. The preview and boss modes switch at once and ignore transTime.
		_mode = mode;

		// カメラを切り替える
		switch(_mode)
		{
		case MODE.kNormal:		SetCamera(_cameraNormal, false, transTime); break;
		case MODE.kSlant:		SetCamera(_cameraSlant,  false, transTime); break;
		        case MODE.kAutoEatNormal: SetCamera(_cameraAutoEat, false, transTime); break;
		        case MODE.kAutoEatSpecial: SetCamera(_cameraAutoEatSp, false, transTime); break;
		case MODE.kStageUpdate:	SetCamera(_cameraStageUpdate, false, transTime);
			_cameraStageUpdate.SetReverse(false);
			break;
		case MODE.kStageUpdateReverse:	SetCamera(_cameraStageUpdate, false, transTime);
			_cameraStageUpdate.SetReverse(true);
			break;
		case MODE.kPreviewTitle:	SetCamera(_cameraPreviewTitle, true);	break;
		case MODE.kBossAppearance:	SetCamera(_cameraBossAppearance, true);	break;
		case MODE.kBossExit:		SetCamera(_cameraBossExit, true	);	break;
        case MODE.kNormalDebug: SetCamera(_cameraNormalDebug, false, transTime); break;
		}
	}

	/// <summary>
	/// 指定のモードのカメラを取得
	/// </summary>
	public CCamera GetCamera(MODE mode)
	{
		switch(mode)
		{
		case MODE.kNormal:		return _cameraNormal;
		case MODE.kSlant:		return _cameraSlant;
		case MODE.kAutoEatNormal:	return _cameraAutoEat;
		case MODE.kAutoEatSpecial: return _cameraAutoEatSp;
		case MODE.kStageUpdate:	return _cameraStageUpdate;
		case MODE.kStageUpdateReverse:	return _cameraStageUpdate;
		case MODE.kPreviewTitle:	return _cameraPreviewTitle;
		case MODE.kBossAppearance:	return _cameraBossAppearance;
		case MODE.kBossExit:		return _cameraBossExit;
        case MODE.kNormalDebug: return _cameraNormalDebug;
        }
		return null;
	}

	/// <summary>
	/// ノーマルカメラに戻す
	/// </summary>
    public void ReturnInitialGameMode()
	{
        MODE mode = GetInitialCameraMode();
		SetMode(mode);
	}
	
	/// <summary>
	/// カメラをセットする
	/// </summary>
	protected void SetCamera(CCamera camera, bool immediate, float interpTime = -1)
	{
	    // The outgoing and incoming cameras get the same raw POV, so the new one starts from the
	    // current view. The first call, with no current camera, makes no transition. An interpTime
	    // below 0 keeps the transition's own time, but SetMode passes its default of 0, which
	    // overwrites that time with 0.
	    if(_camera != null)
	    {
            _camera.Deactivate( CameraManager.Instance.GetPOV().RawPOV );
            
	        _oldCamera = _camera;
	    }
        _transition = null;
	    if(_camera!=null && !immediate)
	    {
	        _transition = new CCameraTransition_Easing(CCameraTransition_Easing.TYPE.kDEFAULT);
            if(interpTime>=0)
            {
                _transition.OverwriteInterpolateTime(interpTime);
            }
        }
		_camera = camera;
	    _camera.Activate( CameraManager.Instance.GetPOV().RawPOV, BellaZa.CAMERA_LABEL.kNone );
	}
}
