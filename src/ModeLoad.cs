/*
 * Runs the startup loading sequence as one coroutine chain. _Initialize starts each step in a
 * fixed order and waits for it to finish, and each step wraps its work in GameVersionDisplay
 * BeginState/EndState calls. Most steps start a load and then poll it once per frame until it
 * reports done. A failing step adds a Result to _errorList and stops early, which skips its
 * EndState, but the later steps still run. Once all steps finish, each recorded error is shown in
 * its own dialog and the application quits; with no errors the mode ends normally.
 */
using PCE2;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UI;
using UnityEngine;

public class ModeLoad : ModeDLBase
{
	public enum Result : int
	{
		OK = 0,
		WORKING = 1,
		/// <summary>
		/// Error codes count up from int.MinValue, so every error is negative and matches the "&lt;
		/// 0" checks in the polling loops; ERROR_FAILED_INIT_TEXT, for example, is -2147483647.
		/// </summary>
		ERROR_FAILED_INIT_STEAM	= unchecked((int)0x80000000),
		ERROR_FAILED_INIT_TEXT,
		ERROR_FAILED_INIT_STATIC_UI,
		ERROR_FAILED_INIT_MODE_MANAGER,
		ERROR_FAILED_INIT_STATIC_EFFECT,
		ERROR_FAILED_FIND_MAIN_GAME_CANVAS,
		ERROR_FAILED_FIND_MAIN_GAME_RAW_IMAGE,
	}
	
	private TargetInitializer mTargetInitializer = null;
	
	/// <summary>
	/// Set once, partway through _Initialize, and never reset; ModeLogo polls it through
	/// IsEndHeavyLoad.
	/// </summary>
	private bool						_bEndHeavyLoad		= false;
	/// <summary>
	/// Collects failures from every step and is read only by _Error, after the whole sequence has
	/// run.
	/// </summary>
	private List<Result>				_errorList			= new List<Result>();
	public ModeLoad()
	{
	}

	public bool IsEndHeavyLoad()
	{
		return _bEndHeavyLoad;
	}

	protected override IEnumerator _Initialize()
	{
		yield return StartCoroutine( _InitializeSkyBox() );
		yield return StartCoroutine( _InitializeRenderTexture() );

		yield return StartCoroutine( _CreateTargetInitializer() );

		yield return StartCoroutine( _InitializeSound() );

		// データ読み込み.
		Singleton<QuestController>.Instance.LoadMissionData();

		// Raised after sound and mission data are ready but before assets, text and UI resources,
		// so ModeLogo can start its screens while the rest still loads.
		_bEndHeavyLoad = true;

		yield return StartCoroutine( _InitializeAsset() );

		// テキスト読み込み..
		yield return StartCoroutine( _InitializeText() );

		// リソース初期化.
		yield return StartCoroutine( _InitializeResourse() );

		yield return StartCoroutine( _InitializeStaticEffect() );

		// アニメアイコン.
		yield return StartCoroutine( _InitializeAnimationIcon() );

		//--------------------------
		//２周目選択画面を先に登録しているのは、素早く開くため。
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.CreateSACourseSelect);
		yield return StartCoroutine(SingletonMonoBehaviour<ModeManager>.Instance.CreateModePrefab("UI/OutGame/Score/CourseSelect/Prefabs/ModeScoreCourseSelect"));
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.CreateSACourseSelect);

		//--------------------------
		if( _errorList.Count > 0 )
		{
			// _Error ends in _Quit, which never returns, so End(false) below is reached only when
			// no step failed.
			yield return StartCoroutine( _Error() );
		}

		End( false );
	}

	protected override IEnumerator _Terminate()
	{
		yield return 0;
	}

	// 機種固有のタスク初期化.
	private IEnumerator _CreateTargetInitializer()
	{
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.TargetInitializer);
		{
			mTargetInitializer = TargetInitializer.Create();
			// If Create returns null, the platform step is skipped and the state is closed after
			// one frame.
			if(mTargetInitializer != null)
			{
				mTargetInitializer.BeginInitialize();
				// WaitInitialize is polled once per frame, starting the frame after
				// BeginInitialize: a negative value is a failure, 0 means done, and any positive
				// value, such as WORKING, means wait another frame.
				for (;;) 
				{				
					yield return 0;
					int init_result = mTargetInitializer.WaitInitialize();
					// The raw code is stored as a Result even when it matches no named member, so
					// _Error can still print its number.
					Result eResult = (Result)init_result;

					if (init_result < 0) {
						Debug.LogError("機種固有の初期化処理に失敗");
						_errorList.Add(eResult);
						yield break;
					} else if (init_result == 0) {
						// 初期化完了.
						mTargetInitializer = null;
						// The field is cleared and the instance destroyed only on success; after a
						// failure both are left as they are.
						TargetInitializer.Destroy();
						break;
					}
				}			
			}
		}
		yield return 0;
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.TargetInitializer);
	}

	private IEnumerator _InitializeAsset() {
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.LoadStaticAssets);
		Singleton<StaticManager>.Instance.Load();
		// Static asset loading has no failure result, so this loop waits until IsLoaded is true,
		// however many frames that takes.
		for (;;) {
			yield return 0;
			if (Singleton<StaticManager>.Instance.IsLoaded()) 
			{
				break;
			};
		}
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.LoadStaticAssets);
	}

	private IEnumerator _InitializeText() {
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.LoadTextData);
		
		SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.BeginLoadTextData();
		for (;;) {
			yield return 0;

			// A negative result is recorded as ERROR_FAILED_INIT_TEXT whatever its exact value, 0
			// finishes the step, and a positive result waits another frame.
			int init_result = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.WaitLoadTextData();
			if (init_result < 0) {
				Debug.LogError("テキストデータのロードに失敗");
				_errorList.Add(Result.ERROR_FAILED_INIT_TEXT);
				yield break;
			} else if (init_result == 0) {
				break;
			}
		}

		SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.LoadTextData);
	}

	private IEnumerator _InitializeResourse() {
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.InitUIResource);

		// The UIResource instance is created here, before it is initialized and polled.
		Singleton<UIResource>.Create();
		Singleton<UIResource>.Instance.BeginInitialize();
		for (;;) {
			yield return 0;

			int init_result = Singleton<UIResource>.Instance.WaitInitialize();
			if (init_result < 0) {
				Debug.LogError("定常UIデータのロードに失敗");
				_errorList.Add(Result.ERROR_FAILED_INIT_STATIC_UI);
				yield break;
			} else if (init_result == 0) {
				break;
			}
		}

		SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.InitUIResource);
	}

	private IEnumerator _InitializeStaticEffect() {
		// 常駐エフェクト.
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.InitStaticEffect);

		Singleton<EffectResource>.Instance.BeginLoadStaticEffect();
		for (;;) {
			yield return 0;
			{
				// A negative result is recorded as ERROR_FAILED_INIT_STATIC_EFFECT whatever its
				// exact value.
				int init_result = Singleton<EffectResource>.Instance.WaitLoadStaticEffect();

				if (init_result < 0) {
					Debug.LogError("常駐エフェクトの初期化に失敗");
					_errorList.Add(Result.ERROR_FAILED_INIT_STATIC_EFFECT);
					yield break;
				} else if (init_result == 0) {
					// 初期化完了.
					break;
				}
			}
		}

		SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.InitStaticEffect);
	}

	// サウンドの初期化.
	private IEnumerator _InitializeSound()
	{
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.InitSound);
		{
			// スキンフォルダのＳＥを初期設定へ読み込み.
			SingletonMonoBehaviour<SoundManager>.Instance.LoadSkinSE("ba");

			// This yield gives the load at least one frame before the loaded flag is first
			// checked.
			yield return 0;

			while (!SingletonMonoBehaviour<SoundManager>.Instance.GetIsSkinSELoaded())
			{
				yield return 0;
			}

		}
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.InitSound);
	}

	private IEnumerator _InitializeAnimationIcon() {
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.LoadAnimationIcon);
		
		{
			// Each icon prefab loads asynchronously and is awaited before the next load starts.
			ResourceRequest loadRequest = Resources.LoadAsync<LoadingIcon> ("UI/OutGame/Common/Prefabs/LoadingIcon");

			while (!loadRequest.isDone)
			{
				yield return null;
			}

			// "as" gives null if the asset is missing or is not a LoadingIcon, and that value is
			// passed to ModeManager as is.
			LoadingIcon loadingIconPrefab = loadRequest.asset as LoadingIcon;
			SingletonMonoBehaviour<ModeManager>.Instance.SetLoadingIcon(loadingIconPrefab);
		}
		
		{
			ResourceRequest loadRequest = Resources.LoadAsync<LoadingIcon>("UI/OutGame/Common/Prefabs/SavingIcon");

			while (!loadRequest.isDone)
			{
				yield return null;
			}

			LoadingIcon savingIconPrefab = loadRequest.asset as LoadingIcon;
			SingletonMonoBehaviour<ModeManager>.Instance.SetSavingIcon(savingIconPrefab);
		}

		SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.LoadAnimationIcon);

		yield return null;
	}

	// スカイボックス初期化
	private IEnumerator _InitializeSkyBox()
	{
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.InitSkyBox);

		yield return null;

		// スカイボックス管理の準備
		SingletonMonoBehaviour<Framework>.Instance.SetSkyboxName(PCE2.Define.AssetBundleConstans.SkyboxMenu, false);

		// The do-while waits at least one frame after SetSkyboxName, then keeps waiting until a
		// skybox controller exists; ModeLogo's _Terminate calls Play on that controller.
		do
		{
			yield return 0;
		}
		while(SingletonMonoBehaviour<Framework>.Instance.GetSkyboxController() == null);

		SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.InitSkyBox);
	}

	// レンダーテクスチャ初期化
	private IEnumerator _InitializeRenderTexture()
	{
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.InitRenderTexture);

		yield return null;

		// スカイボックスの描画を行うメインゲーム用処理の設定
		if(SingletonMonoBehaviour<Framework>.Instance.RenderTextureMode)
		{
			Canvas canvasMainGame = SingletonMonoBehaviour<CanvasManager>.Instance.FindCanvas(PCE2Canvas.CanvasType.MAIN_RENDER_TEX);
			if(canvasMainGame == null)
			{
				_errorList.Add(Result.ERROR_FAILED_FIND_MAIN_GAME_CANVAS);
				yield break;
			}

			UnityEngine.UI.RawImage mainRTRawImage = canvasMainGame.gameObject.GetComponentInChildren<UnityEngine.UI.RawImage>();
			if(mainRTRawImage == null)
			{
				_errorList.Add(Result.ERROR_FAILED_FIND_MAIN_GAME_RAW_IMAGE);
				yield break;
			}

			mainRTRawImage.enabled = true;
			SingletonMonoBehaviour<RenderTextureManager>.Instance.SetRawImageObject(mainRTRawImage);
		}

		// レンダーテクスチャ管理の生成
		SingletonMonoBehaviour<RenderTextureManager>.Instance.Create();

		yield return null;

		// The MAIN_RT camera is switched on one frame after Create, and only in render-texture
		// mode.
		if(SingletonMonoBehaviour<Framework>.Instance.RenderTextureMode)
		{
			SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.MAIN_RT, true);
		}

		SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.InitRenderTexture);
	}

	private IEnumerator	_Error()
	{
		StringBuilder sb = new StringBuilder();

		foreach (Result error in _errorList) {
			// Clearing the builder keeps each dialog limited to its own error.
			sb.Length = 0;
			// Only ERROR_FAILED_INIT_STEAM gets localized text; every other error shows just a
			// newline and its numeric code, e.g. "\n-2147483646" for ERROR_FAILED_INIT_STATIC_UI.
			switch (error) {
			case Result.ERROR_FAILED_INIT_STEAM:
				sb.Append(SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("Common_Error13_FailLStarting"));
				break;
			}
			sb.Append("\n").Append( ((int)error).ToString() );
			// Dialogs are shown one after another, and each is awaited until it is hidden.
			yield return StartCoroutine( _ShowError(sb.ToString()) );
		}
		yield return StartCoroutine( _Quit() );
	}

	private IEnumerator _ShowError(string msg)
	{
		PCE2DialogParam param = new PCE2DialogParam();
		param.LayoutMessage(null, msg);

		PCE2DialogWindow window = SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(param);

		yield return StartCoroutine( window.WaitHidden() );
	}

	private IEnumerator _Quit()
	{
		//ゲーム終了
		Application.Quit();
		
		//制御が帰ってくることを保証しない
		while(true) {
			// Yielding forever keeps _Error and _Initialize suspended, so nothing after the quit
			// request runs.
			yield return null;
		}
	}
}
