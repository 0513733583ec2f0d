/*
 * Owns the camera directors and publishes one point of view per frame. Awake loads the camera
 * settings and calls Reset, which rebuilds the per-scene director array with only the game slot
 * filled and then selects the game scene. Each Update passes the stretched frame time to Execute,
 * which runs every enabled director and then copies the main director's POV into _cache for
 * GetPOV. SetScene chooses which director is main and enabled, and Notify forwards events to that
 * director alone.
 */
using UnityEngine;

public class CameraManager : SingletonMonoBehaviour<CameraManager> {
	public enum NotifyLabel {
		STABLE					,	/**<  定常状態	*/
		JUMP_END				,	/**<  ジャンプ終了	*/
		EAT_GHOST				,	/**<  ゴーストを食べる	*/
		EAT_LAST_GHOST			,	/**<  最後のゴーストを食べる	*/
		EAT_TIME_END			,	/**<  食べられる時間の終了	*/
		LANDING					,	/**< ゲーム開始時の着地タイミング	*/
		BOSS_UNITE				,	/**<  ボスキャラ状態になる	*/
		BOSS_SHRINK				,	/**<  ボスキャラ状態の継続	*/
		BOSS_ENLARGE			,	/**<  ボスキャラ->ゲームに戻る	*/
		BOSS_TO_GAME			,	/**<  ボスキャラをゲーム画面に戻す	*/
		BOSS_EXIT_SHRINK		,	/**<  ボスキャラの縮小	*/
		BOSS_BREAKUP			,	/**<  ボスキャラ状態の解除	*/
		EAT_BOSS_BATTLE			,	/**<  バトル中、ゴーストを食べる	*/
		EAT_LAST_ONE			,	/**<  最後のゴーストを食べた	*/
		BOSS_FINISH				,	/**<  ボスキャラ演出が終了した	*/
	};

	public enum SCENE_TYPE {
		kGAME,		// GAME以外はデバッグ専用
		kDEBUG,

		kSCENE_NUM
	};

	/* ------------------------------------------------------------ */
	/* members                                                      */
	/* ------------------------------------------------------------ */
	protected SCENE_TYPE		_scene;				// シーンの種類
	protected CCameraDirector	_mainCameraDirector;
	protected CCameraDirector	_prevCameraDirector;
	private CameraSettingParam	_cameraParam;
	protected CCameraPOV		_cache				= new CCameraPOV();	// カメラPOVを保存しておくバッファ
	protected CCameraGameDirector _gameCameraDirector = new CCameraGameDirector();
	/// <summary>
	/// Indexed by SCENE_TYPE; entries may be null.
	/// </summary>
	protected CCameraDirector[]	_directors			= new CCameraDirector[(int)SCENE_TYPE.kSCENE_NUM];	// シーンごとのディレクター

	public CCameraGameDirector GameDirector { get { return _gameCameraDirector; } }
	public CameraSettingParam CameraParam { get { return _cameraParam; } }

	/* ------------------------------------------------------------ */
	/* methods                                                      */
	/* ------------------------------------------------------------ */
	// POV取得
	public CCameraPOV GetPOV() {
		// 計算結果をキャッシュしておく必要がある
		return _cache;
	}

	// Unityのカメラにあたるものを初期化する
	public void Reset() {
		_cache.Reset();

		// カメラディレクターの初期化
		_directors = new CCameraDirector[(int)SCENE_TYPE.kSCENE_NUM];
		_directors[(int)SCENE_TYPE.kGAME] = _gameCameraDirector;
		_directors[(int)SCENE_TYPE.kDEBUG] = null;
		// カメラディレクターのリセット
		foreach( CCameraDirector director in _directors ) {
			if( director != null ) {
				director.Reset();
			}
		}
		_prevCameraDirector = null;
		// SetScene switches even when _scene is already kGAME if no main director is set yet, as
		// on the first Reset.
		SetScene( SCENE_TYPE.kGAME );
	}

	// 実行
	public void Execute(float timeSec) {
		// Directors run before the POV is cached, so GetPOV reflects this frame's results.
		foreach( CCameraDirector director in _directors ) {
			if( director != null && director.IsEnable() ) {
				director.Execute( timeSec );
			}
		}
		CachePOV();
	}

	///////////////////////////////////////////////////////////////
	/// protected
	///////////////////////////////////////////////////////////////
	protected void CachePOV() {
		// With no main director, as in kDEBUG whose slot is null, the cache keeps its last POV.
		if( _mainCameraDirector != null ) {
			CameraPOV pov;
			pov = new CameraPOV();
			_mainCameraDirector.GetCameraPOV( ref pov );
			_cache.RawPOV = pov;
		}
	}

	public void SetScene( SCENE_TYPE scene ) {
		// Does nothing when the scene is unchanged and a main director exists; otherwise every
		// director is disabled first, so only the new main one ends up enabled.
		if( _scene != scene || _mainCameraDirector == null ) {
			foreach( CCameraDirector director in _directors ) {
				if( director != null ) {
					director.SetEnable( false );	// 切替えのたびにfalse
				}
			}
			CCameraDirector director2 = _directors[(int)scene];
			// The previous director is recorded only when the main director actually changes.
			if( _mainCameraDirector != director2 ) {
				_prevCameraDirector = _mainCameraDirector;
				if( _prevCameraDirector != null ) {
					_prevCameraDirector.OnPreSetScene( _mainCameraDirector );
				}
			}
			_scene = scene;
			_mainCameraDirector = director2;
			if( _mainCameraDirector != null ) {
				_mainCameraDirector.SetEnable( true );
				_mainCameraDirector.OnSetScene( _prevCameraDirector );
			}
		}
	}

	public void Notify(NotifyLabel value) {
		if( _mainCameraDirector != null ) {
			_mainCameraDirector.Notify( value );
		}
	}

	/* ------------------------------------------------------------ */
	/* MonoBehaveir Event                                           */
	/* ------------------------------------------------------------ */
	void Awake() {
		_cameraParam = SingletonMonoBehaviour<Framework>.Instance.GetCameraSettingParam();
		Reset();
	}

	void Update() {
		Execute( Singleton<GlobalTimer>.Instance.GetStretchedDeltaTimeSec() );
	}
}
