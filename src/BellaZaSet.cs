/*
 * Creates the game's Unity cameras, keeps them in a fixed array indexed by CameraLabel, and each
 * frame copies the camera manager's point of view onto the ones marked to follow it. Awake creates
 * a CameraManager, instantiates six cameras from prefabs in the Framework camera settings, which
 * follow the game camera, and looks up nine more by scene name, which do not follow it; it then
 * switches most of them off. Update builds the current POV and writes position, rotation, field of
 * view and projection mode to every following camera. When the director's current camera applies
 * slant, that POV is first moved by the world rotation and location. SetCameraActive switches one
 * camera, and the front UI camera is reference counted through NotifyFrontUIOpen and
 * NotifyFrontUIClose.
 */
using UnityEngine;

/// <summary>
/// メインのカメラをセットするクラス.
/// </summary>
public class BellaZaSet : SingletonMonoBehaviour<BellaZaSet> {
	/// <summary>
	/// Each value is also an index into _cameraList, and CAMERA_NUM (15) sizes that array, so any
	/// new label must go before CAMERA_NUM.
	/// </summary>
	public enum CameraLabel {
		OFFSCREEN_BOSS = 0,
		OFFSCREEN_FLOOR = 1,
		OFFSCREEN_MAZE = 2,
		BG = 3,
		TUNNEL = 4,
		MAZE = 5,
		CHARA = 6,
		OPTION_MENU_EFFECT = 7,
		RESULT = 8,
		UI = 9,
		UI_3D = 10,
		GAME_TOP = 11,
		UI_EFFECT = 12,
		FRONT_UI = 13,
		MAIN_RT = 14,
		CAMERA_NUM = 15,
	}

	/// <summary>
	/// Per-camera record: _active and _cullingMaskStack are taken from the camera's activeSelf and
	/// cullingMask when the record is built.
	/// </summary>
	public class CameraParam
	{
		public CameraLabel _label;
		public Camera _camera;
		/// <summary>
		/// When true, Update overwrites this camera's transform, field of view and projection every
		/// frame.
		/// </summary>
		public bool _bApplyGameCamera;
		/// <summary>
		/// Only the CHARA path reads and writes this flag, because CHARA is switched without
		/// touching its GameObject.
		/// </summary>
		public bool _active;
		/// <summary>
		/// For CHARA in render texture mode this holds the real mask while the camera's mask is 0,
		/// and is cleared to 0 once the mask is restored.
		/// </summary>
		public int _cullingMaskStack;

		public CameraParam(CameraLabel l, Camera c, bool b)
		{
			_label = l;
			_camera = c;
			_bApplyGameCamera = b;
			_active = c.gameObject.activeSelf;
			_cullingMaskStack = c.cullingMask;
		}
	}

	Animator	_anim;

	CameraManager	_cameraMng;

	/// <summary>
	/// A slot stays null until Awake fills it; FindCamera(label) and SetCameraActive return early
	/// on a null slot.
	/// </summary>
	CameraParam[] _cameraList = new CameraParam[(int)CameraLabel.CAMERA_NUM];

	/// <summary>
	/// Taken once from the BG prefab in Awake; Update keeps reapplying it, so the BG camera never
	/// takes the POV's view angle.
	/// </summary>
	float _bgCameraPov;		//背景用カメラの視野角.
	/// <summary>
	/// Number of open front UIs; the FRONT_UI camera is on while this is above 0.
	/// </summary>
	int _nbFrontUI;			//最前面のUIが有るかどうか.

	//--------------------------------
	//! @brief カメラを取得する
	//--------------------------------
	public Camera FindCamera(CameraLabel label) {
		CameraParam cameraParam = _cameraList[(int)label];
		if (cameraParam == null) {
			return null;
		}
		return cameraParam._camera;
	}
	/// <summary>
	/// Scans the scene cameras for an exact name match, returns the first one found, or null if
	/// none matches; Object.FindObjectsOfType skips inactive objects, so the camera must be active
	/// when Awake runs.
	/// </summary>
	private Camera FindCamera(string cameraName) {
		Camera[] cameras = Object.FindObjectsOfType<Camera>();
		foreach (Camera camera in cameras) {
			if (camera.name == cameraName) {
				return camera;
			}
		}
		return null;
	}

	public void SetCameraActive(CameraLabel label, bool bActive)
	{
		CameraParam cameraParam = _cameraList[(int)label];
		if (cameraParam == null) {
			return;
		}
		Camera camera = cameraParam._camera;
		if (camera == null) {
			return;
		}

		// Repeated calls with the current value do nothing because of the _active comparison.
		if (label == CameraLabel.CHARA) {
			if (cameraParam._active != bActive) {
				cameraParam._active = bActive;

				//有効・無効を切り替える時にRT用の設定に切り替える
				if (SingletonMonoBehaviour<Framework>.Instance.RenderTextureMode) {
					// In render texture mode CHARA stays enabled and renders nothing: switching
					// off saves the mask and sets it to 0, and switching on restores the saved
					// mask and clears the store.
					if (bActive) {
						camera.cullingMask = cameraParam._cullingMaskStack;
						cameraParam._cullingMaskStack = 0;
					}
					else {
						cameraParam._cullingMaskStack = camera.cullingMask;
						camera.cullingMask = 0;
					}
				}
				else {
					// Outside render texture mode only the Camera component is enabled or
					// disabled; the GameObject stays active.
					camera.enabled = bActive;
				}
			}
		}
		else {
			// Every other label is switched through its GameObject, and only when the state
			// actually differs.
			if (camera.gameObject.activeSelf != bActive)
			{
				camera.gameObject.SetActive(bActive);
			}
		}
	}

	/// <summary>
	/// The CameraManager is created first so _cameraMng is set before Update reads it.
	/// </summary>
	void Awake() {
		_anim = GetComponent<Animator>();

		// 通常管理クラス
		GameObject obj = new GameObject("CameraManager");
		obj.AddComponent<CameraManager>();
		_cameraMng = SingletonMonoBehaviour<CameraManager>.Instance;

		// 生成
		// BG[3]
		GameObject leader = Object.Instantiate(SingletonMonoBehaviour<Framework>.Instance.GetCameraSettingParam()._bgCameraPrefab);
		Camera camera = leader.GetComponent<Camera>();

		// The BG field of view is saved before Update can overwrite anything.
		_bgCameraPov = camera.fieldOfView;
		_cameraList[(int)CameraLabel.BG] = new CameraParam(CameraLabel.BG, camera, true);

		// メイズ[5]
		GameObject mazeLeader = UnityEngine.Object.Instantiate(SingletonMonoBehaviour<Framework>.Instance.GetCameraSettingParam()._mazeCameraPrefab);
		Camera mazeCamera = mazeLeader.GetComponent<Camera>();
		_cameraList[(int)CameraLabel.MAZE] = new CameraParam(CameraLabel.MAZE, mazeCamera, true);

		// キャラ[6]
		GameObject actLeader = Object.Instantiate(SingletonMonoBehaviour<Framework>.Instance.GetCameraSettingParam()._charaCameraPrefab);
		Camera actCamera = actLeader.GetComponent<Camera>();
		_cameraList[(int)CameraLabel.CHARA] = new CameraParam(CameraLabel.CHARA, actCamera, true);

		// オフスクリーンボス（左下行きのボス）[0]
		GameObject offscreenBoss = Object.Instantiate(SingletonMonoBehaviour<Framework>.Instance.GetCameraSettingParam()._offScreenBossCameraPrefab);
		_cameraList[(int)CameraLabel.OFFSCREEN_BOSS] = new CameraParam(CameraLabel.OFFSCREEN_BOSS, offscreenBoss.GetComponent<Camera>(), true);

		// オフスクリーンフロア（攻略中のフロアー全般）[1]
		GameObject offscreenFloor = Object.Instantiate(SingletonMonoBehaviour<Framework>.Instance.GetCameraSettingParam()._offScreenFloorCameraPrefab);
		_cameraList[(int)CameraLabel.OFFSCREEN_FLOOR] = new CameraParam(CameraLabel.OFFSCREEN_FLOOR, offscreenFloor.GetComponent<Camera>(), true);

		// オフスクリーンメイズ（メイズ行きのボス）[2]
		GameObject offscreenMaze = Object.Instantiate(SingletonMonoBehaviour<Framework>.Instance.GetCameraSettingParam()._offScreenMazeCameraPrefab);
		_cameraList[(int)CameraLabel.OFFSCREEN_MAZE] = new CameraParam(CameraLabel.OFFSCREEN_MAZE, offscreenMaze.GetComponent<Camera>(), true);

		// トンネル[4]
		_cameraList[(int)CameraLabel.TUNNEL] = new CameraParam(CameraLabel.TUNNEL, FindCamera("Tunnel Camera"), false);

		// オプションメニューエフェクト[7]
		_cameraList[(int)CameraLabel.OPTION_MENU_EFFECT] = new CameraParam(CameraLabel.OPTION_MENU_EFFECT, FindCamera("Option Menu Effect Camera"), false);

		// リザルト[8]
		_cameraList[(int)CameraLabel.RESULT] = new CameraParam(CameraLabel.RESULT, FindCamera("Result Camera"), false);

		//  UI[9]
		_cameraList[(int)CameraLabel.UI] = new CameraParam(CameraLabel.UI, FindCamera("UI Camera"), false);

		// UI_3d[10]
		_cameraList[(int)CameraLabel.UI_3D] = new CameraParam(CameraLabel.UI_3D, FindCamera("UI 3D Camera"), false);

		// Game Top Camera[11]
		_cameraList[(int)CameraLabel.GAME_TOP] = new CameraParam(CameraLabel.GAME_TOP, FindCamera("CanvasGameTopCamera"), false);

		// UI Effect Camera[12]
		_cameraList[(int)CameraLabel.UI_EFFECT] = new CameraParam(CameraLabel.UI_EFFECT, FindCamera("UI Effect Camera"), false);

		// Front UI Camera[13]
		_cameraList[(int)CameraLabel.FRONT_UI] = new CameraParam(CameraLabel.FRONT_UI, FindCamera("Front UI Camera"), false);

		// Main Game RT Camera[14]
		_cameraList[(int)CameraLabel.MAIN_RT] = new CameraParam(CameraLabel.MAIN_RT, FindCamera("Main Game RT Camera"), false);


		//----------------------------
		// 初期負荷対策
		// 座標が確定していないのでオフにする
		SetCameraActive(CameraLabel.OFFSCREEN_BOSS, false);
		SetCameraActive(CameraLabel.OFFSCREEN_FLOOR, false);
		SetCameraActive(CameraLabel.OFFSCREEN_MAZE, false);
		SetCameraActive(CameraLabel.TUNNEL, false);
		SetCameraActive(CameraLabel.MAZE, false);
		// CHARA is switched off through its culling mask or enabled flag, not through its
		// GameObject.
		SetCameraActive(CameraLabel.CHARA, false);
		SetCameraActive(CameraLabel.OPTION_MENU_EFFECT, false);
		SetCameraActive(CameraLabel.RESULT, false);
		SetCameraActive(CameraLabel.UI_3D, false);
		SetCameraActive(CameraLabel.GAME_TOP, false);
		SetCameraActive(CameraLabel.FRONT_UI, false);
		// BG, UI and UI_EFFECT are not switched off here and keep whatever state they started
		// with.
		SetCameraActive(CameraLabel.MAIN_RT, false);
	}

	void Update() {
		if (_cameraMng == null || _cameraList == null) {
			return;
		}

		CCameraPOV cameraPOV = new CCameraPOV();
		CCameraGameDirector cameraDirector = SingletonMonoBehaviour<CameraManager>.Instance.GameDirector;
		CCamera camera = cameraDirector.GetCamera();
		// Slant case: the raw position and look-at point are rotated by the world rotation and
		// then moved by the world location. For example, rotation (0,90,0) with location (0,0,10)
		// turns position (1,0,0) into (0,0,-1)+(0,0,10) = (0,0,9).
		if (camera.IsApplySlantParam()) {
			// The adjusted values are stored into cameraPOV.RawPOV at the end of this branch; the
			// other branch uses the manager's POV unchanged.
			CameraPOV rawPOV = _cameraMng.GetPOV().RawPOV;
			Vector3 rotation;
			rotation = new Vector3();
			rotation = GameFramework.Instance.GetWorldRotation();
			Quaternion runtimeQuaternion = Quaternion.identity;
			runtimeQuaternion.eulerAngles = rotation;
			rawPOV.localPosition = runtimeQuaternion * rawPOV.localPosition + GameFramework.Instance.GetWorldLocation();
			rawPOV.lookAtPos = runtimeQuaternion * rawPOV.lookAtPos + GameFramework.Instance.GetWorldLocation();


			//視線方向 = 注視点 - カメラ座標
			Vector3 direction = rawPOV.lookAtPos - rawPOV.localPosition;
			// FromToRotation takes the shortest turn from forward to the direction and is not tied
			// to world up. SetLookRotation keeps world up.
			if (camera.IsAnotherLookRotation()) {
				//ベクトルでパラメータを指定していて、角度が上手く取れないのでそのカメラを利用しているカメラ限定でSlantを考慮する
				runtimeQuaternion.SetFromToRotation(Vector3.forward, direction);
			} else {
				runtimeQuaternion.SetLookRotation(direction);
			}
			// The rotation is recomputed from the moved points so that it matches the new position
			// and look-at point.
			rawPOV.localRotation = runtimeQuaternion.eulerAngles;

			cameraPOV.RawPOV = rawPOV;
		} else {
			cameraPOV = _cameraMng.GetPOV();
		}

		//------------------------------------
		// Projection Mode変更用.
		bool bEnable = false;
		// fSize is only used when bEnable is true, and bEnable can only become true when
		// GameFramework.Instance exists.
		float fSize = 18;
		if (GameFramework.Instance != null) {
			SlantData slantData = GameFramework.Instance.GetSlantData();
			bEnable = slantData._isDisablePerspectiveCamera;
			fSize = slantData._disablePerspectiveCameraSize;
			//マップサイズを変更するときに補正をかけるので、その補正する.
			float fRate = GameFramework.Instance.GetDisablePerspectiveCameraSizeRate();		//補正値を取得する.
			// The rate scales the slant size, for example 18 × 0.5 = 9; CCameraGameStageUpdate
			// changes this rate while moving between floors.
			if (fRate != 1f)
			{
				fSize = fSize * fRate;
			}
		}

		for ( int i = 0; i < _cameraList.Length; i++ ) {

			CameraParam cameraParam = _cameraList[i];
			// Only the six prefab cameras registered with true get past this filter.
			if (cameraParam == null || !cameraParam._bApplyGameCamera) {
				continue;
			}
			
			Camera unityCamera = cameraParam._camera;

			Vector3 pos = cameraPOV.GetWorldPosition();
			// Transform and field of view are written only when they differ from the current
			// value.
			if (unityCamera.transform.position != pos) {
				unityCamera.transform.position = pos;
			}

			Quaternion rot = Quaternion.Euler(cameraPOV.GetWorldRotationAngle());
			if (unityCamera.transform.rotation != rot) {
				unityCamera.transform.rotation = rot;
			}

			if ( cameraParam._label == CameraLabel.BG ) {
				if(unityCamera.fieldOfView != _bgCameraPov) {
					unityCamera.fieldOfView = _bgCameraPov;
				}
			}
			else {
				float pov = cameraPOV.GetViewPers();
				if (unityCamera.fieldOfView != pov) {
					unityCamera.fieldOfView = pov;
				}
			}

			// Projection Mode切り替え.
			// BGカメラはProjection Modeを変えない
			if (bEnable && cameraParam._label != CameraLabel.BG)
			{
				if ( !unityCamera.orthographic ) {
					unityCamera.orthographic = true;
				}
				unityCamera.orthographicSize = fSize;
			}
			else
			{
				if (unityCamera.orthographic) {
					unityCamera.orthographic = false;
				}
			}
		}
	}

	/// <summary>
	/// Only the first open switches the camera on; nested opens only add to the count.
	/// </summary>
	public void NotifyFrontUIOpen()
	{
		if(_nbFrontUI == 0) {
			SetCameraActive(CameraLabel.FRONT_UI, true);
		}
		++_nbFrontUI;
	}

	public void NotifyFrontUIClose()
	{
		// The count is clamped at 0, so an extra close cannot go negative; it only repeats the
		// switch-off, which does nothing if the camera is already inactive.
		--_nbFrontUI;
		_nbFrontUI = Mathf.Max(_nbFrontUI,0);
		if (_nbFrontUI == 0) {
			SetCameraActive(CameraLabel.FRONT_UI, false);
		}
	}
}
