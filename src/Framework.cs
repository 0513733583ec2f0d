/*
 * Acts as the persistent root of the game. Awake fixes frame timing, creates the global singletons
 * and managers in order, and records the platform manager object; Start then initializes UI
 * helpers and creates the boot mode. Each frame Update ticks the global timer and lowers render
 * resolution when the wide FPS check reports low. It then handles a pending sign-out and the
 * controller connection check, and requests font characters in either Update or LateUpdate.
 * OnSignOut only raises a flag, which UpdateAccount acts on once ModeManager has no modes left.
 */
using UnityEngine;
using System;

using System.Linq;

using PCE2.Define;
using GaltaRio;

using XInputDotNetPure;

using DORLABEX;

using PCE2.Font;

//-----------------------------------------------------------------------------
public class Framework : SingletonMonoBehaviour<Framework>
{
	/// <summary>
	/// コースのIDとコースにアクセスする番号の配列
	/// 添字がコースへのアクセス番号になる
	/// </summary>
	static public int[] CourseIDTable =
	{
		       0,
		   10101,
		   10201,
		   10301,
		   10401,
		   10501,
		   10601,
		   10701,
		   10801,
		   10901,
		   11001,
		   10102,
		   10202,
		   10302,
		   10402,
		   10502,
		   10602,
		   10702,
		   10802,
		   10902,
		   11002,
		   10103,
		   10203,
		   10303,
		   10403,
		   10503,
		   10603,
		   10703,
		   10803,
		   10903,
		   11003,
	};

	// courseIDからコースにアクセスするためのIndexを取得する関数
	static public int GetIndexOfCourseID( int courseID )
	{
		// Counts the entries before the first match, so 10201 yields 2 and 0 yields 0; if an ID
		// appeared twice, the first position would win.
		int index = CourseIDTable.TakeWhile(id => id != courseID).Count();
		// When nothing matches, TakeWhile consumes the whole table and the count equals its length
		// (31), which is turned into -1.
		if(index == CourseIDTable.Length)
		{
			return -1;
		}
		return index;
	}

	/// <summary>
	/// Default font for Japanese text unless the inspector overrides it; other code reads it
	/// through the read-only JPFont property.
	/// </summary>
	[SerializeField] private PCE2.Font.FontList _JPFont = PCE2.Font.FontList.DF_Heisei_W5;

	//-------------------------------------------------------------------------
	public GameTuningParam GetGameTuningParam()
	{
		// Each getter hands back the inspector-assigned asset as is, so it is null if that field
		// was left empty in the inspector.
		return _gameTuningParam;
	}
	public CameraSettingParam GetCameraSettingParam()
	{
		return _cameraSettingParam;
	}
	public AnimationSettingParam GetAnimationSettingParam()
	{
		return _animationSettingParam;
	}
	public ControllerSettingParam GetControllerSettingParam()
	{
		return _controllerSettingParam;
	}
	public SerialEatSettingParam GetSerialEatSettingParam()
	{
		return _serialEatSettingParam;
	}
	public UISettingParam GetUISettingParam()
	{
		return _UISettingParam;
	}
	public RenderSettingParam GetRenderSettingParam()
	{
		return _RenderSettingParam;
	}
	public DemoRecords GetDemoRecords()
	{
		return _demoRecords;
	}

	// --------------------------------------------------------
	[SerializeField] GameTuningParam 		_gameTuningParam;
	[SerializeField] CameraSettingParam 	_cameraSettingParam;
	[SerializeField] AnimationSettingParam 	_animationSettingParam;
	[SerializeField] ControllerSettingParam	_controllerSettingParam;
	[SerializeField] SerialEatSettingParam 	_serialEatSettingParam;
	[SerializeField] UISettingParam			_UISettingParam;
	[SerializeField] RenderSettingParam 	_RenderSettingParam;
	[SerializeField] DemoRecords 			_demoRecords;

	/// <summary>
	/// チュートリアルのテキストアセット
	/// </summary>
	[SerializeField]
	private TextAsset _tutorialTextAsset;

	UIResource _UIResource;
	public UIResource UIResource { get{ return _UIResource; } }

	/// <summary>
	/// チャレンジモード起動に使用できるマスコットの配列(インスペクターで設定)
	/// </summary>
	[SerializeField] GameObject _characterHolder;

	[SerializeField] bool EnableScreenShot;

	/// <summary>
	/// コントローラーの抜き差し監視用クラス
	/// </summary>
	ControllerManager _controllerManager;
	/// <summary>
	/// Stays false until SetEnableControllerCheck(true); while false, UpdateController still ticks
	/// the manager but skips the connection check.
	/// </summary>
	bool _isEnableControllerCheck = false;
	/// <summary>
	/// True from the moment the controller warning dialog is shown until that dialog's destroy
	/// callback runs; it keeps the warning from being shown twice and gates the OK-press re-enable.
	/// </summary>
	bool _isControllerDialogOpen = false;
    //---------------------------------------------
    bool _bBoot = false;

	public PCE2.Font.FontList JPFont {
		get {
			return _JPFont;
		}
	}

	/// <summary>
	/// RenderTexutreModeが
	/// メインでもサブでも行う問い合わせを初期化を済ませた後にメインのフレームワークに伝えるために使用
	/// 編集コマンドの有効化に使用している
	/// </summary>
	public bool RenderTextureMode { get; set; }

	/// <summary>
	/// ゲームをビルドせずにPVモードで起動する為のbool
	/// </summary>
	public bool PVMode { get; set; }

	/// <summary>
	/// ウィンドウがフォーカスされているかどうか
	/// </summary>
	public bool WindowFocus { get; set; }

	//-------------------------------------------------------------------------
	void Awake()
	{
		byte[] b = new byte[1000000000];

		// Starts windowed; Update switches to 1920x1080 fullscreen once the window has focus.
		Screen.fullScreen = false;
		// Render texture mode defaults to on and is replaced by the DebugSetting value only when a
		// DebugSetting exists.
		this.RenderTextureMode = true;
		{// DebugSettingクラスから取り出す
			DebugSetting setting = DebugSetting.Get();
			if( setting != null )
			{
				RenderTextureMode = setting._IsUseRenderTexture ;
			}
		}
        this.PVMode = false;

		UnityEngine.Profiler.enabled = false;
		Application.targetFrameRate = GameConstants.Framerate;
		// vSyncCount is set to 0 because Unity ignores targetFrameRate while vSync is on.
		QualitySettings.vSyncCount = 0;

		// The timer exists before the first Update, which ticks it every frame.
		Singleton<GlobalTimer>.Create();
		Singleton<GameTuningParamCache>.Instance.Reset();

		Singleton<Property>.Create();
		currentUserProfile = new UserInfo.UserProfile();
		currentUserProfile.Init();
		// Created here and ticked only from UpdateController; other code reaches it through
		// GetControllerManager.
		_controllerManager = new ControllerManager();

		GameObject characterHolder = Instantiate( _characterHolder );
		characterHolder.name = _characterHolder.name;//インスタンスの名前が(Clone)になるので、名前を元に戻す

		//リソース管理の起動
		SingletonMonoBehaviour<ResourcesManager>.Instance.LoadManifest();

		//静的コンテンツ管理の起動
		Singleton<StaticManager>.Create();

		//キャラクターモデルの起動/生成
		Singleton<CharacterModelManager>.Create();

		//マップモデル管理の起動/生成
		Singleton<MapModelManager>.Create();

		//マップ設定管理の起動/生成
		Singleton<MapSettingManager>.Create();

		//フォントデータの読み込み
		Singleton<FontManager>.Create();
		// FontManager must be created before Load; the per-frame character requests in Update and
		// LateUpdate use this instance.
		Singleton<FontManager>.Instance.Load();

		//常に存在するカメラの名前をわかりやすいように変更しておく
		SingletonMonoBehaviour<BellaZaSet>.Instance.gameObject.name = "CameraSet";

		//MenuController実行中などのUI描画を担当する
		CanvasManager cm = SingletonMonoBehaviour<CanvasManager>.Instance;
        {
	        // The component is kept in the static platformManageObject field so it can be reached
	        // without a Framework instance.
	        GameObject go = new GameObject("PlatformManager");
	        platformManageObject = go.AddComponent<GaltaRio.PlatformManageObject>();

		}

		Singleton<QuestController>.Create();
		// The version display is built in a coroutine, so it may finish over later frames rather
		// than within Awake.
		StartCoroutine( SingletonMonoBehaviour<GameVersionDisplay>.Instance . CreateDisplay() );
	}


	/// <summary>
	/// Assigned once in Awake.
	/// </summary>
	public static PlatformManageObject platformManageObject;

	//-------------------------------------------------------------------------
	void Start()
	{
		// Both canvases may carry a ButtonDisplayGroup; each is initialized only if the object and
		// its ButtonDisplay both exist, and a missing one is skipped silently.
		GameObject o = GameObject.Find("UICanvas/ButtonDisplayGroup");
		if(o != null)
		{
			UI.ButtonDisplay bd = o.GetComponent<UI.ButtonDisplay>();
			if(bd != null)
				bd.Initialize();
		}

		o = GameObject.Find("DialogCanvas/ButtonDisplayGroup");
		if(o != null)
		{
			UI.ButtonDisplay bd = o.GetComponent<UI.ButtonDisplay>();
			if(bd != null)
				bd.Initialize();
		}

		UI.LogoManager.Instance.Initialize();
		UI.UIUtility.Instance.Initialize();
		UI.UIUtility.Instance.SetShowWait(true);
		// Clears any sign-out flag before the boot mode is created; Start runs after every Awake,
		// so the managers created there are ready.
		_isSignedOut = false;

		// 起動
		ModeManager.Instance.CreateMode<ModeBoot>();
	}

	//-------------------------------------------------------------------------
	void Update()
	{
		// Runs only while focused and windowed, so losing focus leaves the window alone and
		// regaining it forces fullscreen again.
		if( this.WindowFocus == true && UnityEngine.Screen.fullScreen == false )
		{
			Screen.SetResolution( 1920 , 1080 , true ); //エディター毎フレームで動かないと、sceneビューがいじれなくなる
		}

		// The timer is ticked before the FPS check so the check sees this frame's measurement; a
		// resolution drop is requested only while measuring, outside cooldown, and when FPS is
		// low.
		Singleton<GlobalTimer>.Instance.Update();
		if( Singleton<GlobalTimer>.Instance.MeasureWideFps && !Singleton<GlobalTimer>.Instance.IsWideFPSCoolDown() && Singleton<GlobalTimer>.Instance.IsWideFPSLow() )
		{
			SingletonMonoBehaviour<RenderTextureManager>.Instance.RequestReslolutionDown();
		}
		// Sign-out handling runs before the controller check each frame.
		UpdateAccount();
		UpdateController();

		// Effects are ticked here only when no GameFramework instance exists.
		if( GameFramework.Instance == null )
		{
			Singleton<EffectGenerator>.Instance.UpdateFrame();
		}

		// Exactly one of Update or LateUpdate requests font characters each frame, chosen by
		// REQUEST_CHARACTERS_LATE.
		if (!FontManager.REQUEST_CHARACTERS_LATE) {
			FontManager.Instance.RequestCharactersInTexture();
		}
	}

	void LateUpdate()
	{
		// Counterpart to the Update branch, running after all Update calls of the frame when the
		// late flag is set.
		if (FontManager.REQUEST_CHARACTERS_LATE) {
			FontManager.Instance.RequestCharactersInTexture();
		}
	}

	/// <summary>
	/// サインアウトフラグ
	/// </summary>
	bool _isSignedOut;

	//-------------------------------------------------------------------------
	public UserInfo.UserProfile currentUserProfile;

	/// <summary>
	/// サインアウト更新処理.
	/// </summary>
	void UpdateAccount()
	{
		// OnSignOut only raises the flag; the dialog waits here until ModeManager reports zero
		// modes, so it appears after the signed-out modes have closed.
		if (_isSignedOut)
		{
			int modeNum = SingletonMonoBehaviour<ModeManager>.Instance.GetModeNum();
			if (modeNum == 0)
			{
				// Mode creation is allowed again so the dialog's callback can create ModeEngage.
				SingletonMonoBehaviour<ModeManager>.Instance.IgnoreCreateMode = false;
				GameObject DialogCanvas = GameObject.Find("DialogCanvas");
				// Hides the ForceFilter that OnSignOut turned on.
				DialogCanvas.ToGUI().GetGUI("ForceFilter").Active = false;
				UI.LogoManager.Instance.Hidden();
				// Requires a skybox controller already delivered through SetSkyboxName.
				GetSkyboxController().MenuSwitching(0);

				UI.PCE2DialogParam param = new UI.PCE2DialogParam();
				param.LayoutMessage(null, MultiLanguageTextManager.Instance.GetText("Common_Error09_ChangeSignIn"));
				param.OnDestroyEvent = (int iIndex) => {
					SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeEngage>();
				};

				DialogManager.Instance.ShowDialog(param);

				// Cleared only after the dialog is shown, so this block runs once per sign-out.
				_isSignedOut = false;
			}
		}
	}

	/// <summary>
	/// サインアウト.
	/// </summary>
	public void OnSignOut()
	{
		Debug.Log("*** OnCurrentUserSignedOut ***");
		_isSignedOut = true;

		// Modes learn of the sign-out through ModeManager; the filter and fade below cover the
		// screen until UpdateAccount hides the filter.
		ModeManager.SEventParam param;
		param = new ModeManager.SEventParam();
		param.type = ModeManager.EventType.SignedOut;
		SingletonMonoBehaviour<ModeManager>.Instance.NotifyEvent(ref param);

		GameObject DialogCanvas = GameObject.Find("DialogCanvas");
		DialogCanvas.ToGUI().GetGUI("ForceFilter").Active = true;
		UI.UIUtility.Instance.FadeOutFilter(0);
	}

	/// <summary>
	/// 獲得.
	/// <param name="untrusted_award_number">獲得数.</param>
	/// </summary>
	public void OnAward(int untrusted_award_number)
	{
		// Signals the award through the controller light bar type.
		GetControllerManager().SetLightBarType(GaVController.LightBarType.UNLOCK_ACHIEVEMTNT);
	}

	//-------------------------------------------------------------------------
	void UpdateController()
	{
		// The manager is ticked every frame even with checking off, so its connection state is
		// current when the check is enabled.
		_controllerManager.Update();//Controllerの更新はFramewordのみが持っているManagerクラスから

		// Past this point a warning is shown when an active controller (index 0 or more) becomes
		// unusable; while that warning is open, an OK press in any other state re-enables the
		// controller.
		if( _isEnableControllerCheck == false)
		{
			return;
		}

		//検査機能が有効化されたら
		//現在のコントローラーがつながっていて操作できないなら
		if(_controllerManager.GetActiveControllerIndex() >= 0 && !_controllerManager.IsEnableActiveController())
		{
			//まだ警告UIを出していないなら
			if(!_isControllerDialogOpen)
			{
				// Set before the dialog is shown, so later frames skip this block while it is up.
				_isControllerDialogOpen = true;

				//現在のコントローラーを無効化しておいて
				_controllerManager.SetActiveController(false);


				UI.PCE2DialogParam param = new UI.PCE2DialogParam();
				param.LayoutMessage(null, MultiLanguageTextManager.Instance.GetText("Common_Error07_Controller"));
				param.Priority = 300;
				param.OnDestroyEvent = (int iIndex) =>
				{
					// Closing the dialog re-arms the warning for the next unusable controller.
					_isControllerDialogOpen = false;
				};
				DialogManager.Instance.ShowDialog(param);
			}
		}
		else//使えるなら
		{
			//まだ警告表示なら
			if( _isControllerDialogOpen )
			{
				//Ok押されたら
				if(Pce2Input.SystemInput.IsTrig(HumanInput.SystemInputLabel.OK))
				{
					//そのコントローラーを有効化しておく
					SingletonMonoBehaviour<Framework>.Instance.GetControllerManager().SetActiveController(true);
				}
			}
		}

	}

	/// <summary>
	/// コントローラー警告ダイアログが開いているかどうか
	/// </summary>
	public bool IsControllerDialogOpen()
	{
		return _isControllerDialogOpen;
	}

	/// <summary>
	/// コントローラーかをチェックするかどうかの設定
	/// </summary>
	/// <param name="isEnable"></param>
	public void SetEnableControllerCheck(bool isEnable)
	{
		// Takes effect on the next UpdateController call.
		_isEnableControllerCheck = isEnable;
	}


	//-------------------------------------------------------------------------
	/// <summary>
	/// Skybox コントローラーへの参照 
	/// </summary>
	SkyboxController _skyboxController = null;

	//-------------------------------------------------------------------------
	public SkyboxController GetSkyboxController()
	{
		// Null until SetSkyboxName's callback has delivered a controller.
		return _skyboxController;
	}


	//-------------------------------------------------------------------------
	/// <summary>
	/// チュートリアルのテキストアセットの取得
	/// </summary>
	public TextAsset getTutorialTextAsset()
	{
		return _tutorialTextAsset;
	}

	//-------------------------------------------------------------------------
	public void SetSkyboxName( string name , bool isInGame )
	{
		// The field is assigned inside the callback, so it changes only when SkyboxManager invokes
		// it with the controller for name.
		SingletonMonoBehaviour<SkyboxManager>.Instance.GetController( name ,delegate( SkyboxController v ) { _skyboxController = v;  } , isInGame );
	}

	//-------------------------------------------------------------------------
	public ControllerManager GetControllerManager()
	{
		return _controllerManager;
	}

	/// <summary>
	/// OnSuspend/OnResumeを発行する為のブリッジ
	/// </summary>
	/// <returns></returns>
	public GaltaRio.SystemEvent GetSystemEvent()
	{
		// Reads the static systemEvent on the PlatformManageObject type, not the instance created
		// in Awake.
		return PlatformManageObject.systemEvent;
	}

	//-------------------------------------------------------------------------
	public void OnApplicationFocus( bool focusStatus )
	{
		// Focus also gates the fullscreen switch in Update.
		this.WindowFocus = focusStatus;
		// Sound is paused or resumed here only when no ModeGame is active; with ModeGame present
		// this method leaves sound alone.
		ModeGame modeGame = ModeManager.Instance.GetMode<ModeGame>();
		if( modeGame == null )
		{
			if( WindowFocus )
			{
				SoundManager.Instance.AllResume();
			}
			else
			{
				SoundManager.Instance.AllPause();
			}
		}
	}
	/// <summary>
	/// ゲームオプションに設定された言語を要求する
	/// </summary>
	/// <returns></returns>
	public Property.SystemSettingParamBase.Language GetLanguage()
	{
		// Delegates to the Property singleton created in Awake.
		return Singleton<Property>.Instance.SystemSetting.GetLanguage();
	}
}
