/*
 * Keeps a registry of live modes, at most one per type, each a component on its own GameObject,
 * and routes creation, destruction, focus and event notices through it. CreateMode and
 * CreateDialog add to _modeList and DestroyMode removes from it. HasFocus lets modes ask whether
 * they are in front; NotifyGetFocus and NotifyLostFocus fill and drain _focusModeList. Update
 * turns the screen filter on whenever any mode holds focus. NotifyEvent sends each event to the
 * first ModeGame, to every ModeDLBase or to every mode, depending on its type, and
 * CreateModePrefab caches asynchronously loaded prefabs for GetModePrefab.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using UI;

/// <summary>
/// Use This
///   #   ～次のモードに移動して処理終了
///   #       After End, Move to Next Mode.
///   #   ＊モードの切り替えスピードを早くするなら、AwakeではなくStart
///   #     をベースにすること
///   #      "If acceleration the change speed, you should use Start function, but not Awake."
/// </summary>
public class ModeManager : SingletonMonoBehaviour<ModeManager>
{
	//==============================================
	// User defined type
	//==============================================
	public enum EventType {
		None,					///< ＊＊ 基本的な情報通知イベントのみ ＊＊
		Dummy,					///< ダミー通知。ダミー通知元はイベント（enum）一覧の下に存在する
		SettingAction,			///< ゲーム設定が切り替わったときに通知されてくる
		RestartGame,			///< ゲーム再開時に通知されてくる
		SaveEnd,				///< セーブ処理終了時
		RankingUploadEnd,		///< ランキング送信終了時
		OutGame,				///< ゲーム外のやりとり関連の通知
		ResultEnd,				///< リザルト終了時
		DemoPlayEnd,			///< デモプレイ終了時
		SignedOut				///< サインアウト発生時
	}

	/// <summary>
	/// Explicit layout makes the payload fields a union: type sits at offset 0 and every other
	/// field starts at offset 4, so writing one overwrites the others and only the field matching
	/// type should be read.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct SEventParam {
		[FieldOffset(0)]
		public EventType type;
		[FieldOffset(4)]
		public int      dummy;							///< イベント名に関しては相手に依存
		[FieldOffset(4)]
		public int      settingAction;					///< イベント名に関しては相手に依存
		[FieldOffset(4)]
		public int      restartFrom;					///< イベント名に関しては相手に依存
		[FieldOffset(4)]
		public OutGameMessage outgameMessage;			///< イベント名に関しては相手に依存
	}

	//==============================================
	// private field
	//==============================================
	List<ModeBase>		 _modeList;				///< モードのリスト
	/// <summary>
	/// Modes holding focus, in the order they gained it; while it is empty HasFocus answers true
	/// for every mode.
	/// </summary>
	List<ModeBase>		 _focusModeList;		///< フォーカスがあるモードのリスト

	int					 _preFocusModeNum;		///< 一つ前のフォーカスがあるモード数

	UIFilter			 _uiFilter;				///< 画面のフィルター
		
	LoadingIcon			 _loadingIcon;			///< ローディングアイコン
	LoadingIcon			 _savingIcon;			///< セーブ中アイコン
	
	/// <summary>
	/// When true, CreateMode and CreateDialog return null without creating anything.
	/// </summary>
	bool				 _ignoreCreateMode;		///< モードを作成しないフラグ

	//==============================================
	// Constructor and Finalizer
	//==============================================
	public ModeManager()
	{
		_modeList		= new List<ModeBase>();
		_focusModeList	= new List<ModeBase>();
	}

	//==============================================
	// new method
	//==============================================
	/// <summary>
	/// 任意のモードを生成し存在しているかを確認
	/// </summary>
	/// <param name="ModeType">Mode type.</param>
	public bool IsExistMode(Type modeType)
	{
		// Matches by exact SystemType equality, so a subclass of modeType is not counted, unlike
		// the generic overload below.
		foreach(ModeBase iMode in _modeList) {
			if(modeType.Equals(iMode.SystemType)) {
				return true;
			}
		}
		return false;
	}
	public bool IsExistMode<ModeType>()
	{
		// Uses an is test, so a registered subclass of ModeType also counts.
		return _modeList.Exists(iMode => iMode is ModeType);
	}

	/// <summary>
	/// 任意のModeを返す
	/// </summary>
	/// <returns>The mode.</returns>
	public ModeType GetMode<ModeType>() where ModeType : ModeBase
	{
		// Returns the first registered mode that is a ModeType or a subclass of it, or null when
		// there is none.
		var mode = _modeList.Find(iMode => iMode is ModeType);
		return mode == null ? null : (ModeType) mode;
	}

	/// <summary>
	/// 登録されているMode数を返す
	/// </summary>
	/// <returns></returns>
	public int GetModeNum()
	{
		return _modeList.Count;
	}

	/// <summary>
	/// 登録されているModeのリストを返す
	/// </summary>
	/// <returns>The mode list.</returns>
	public List<ModeBase> GetModeList()
	{
		// Where with an always-true predicate plus ToList builds a new list, so callers can add or
		// remove entries without altering the registry.
		var modeList = _modeList.Where(mode => true).ToList();
		return modeList;
	}

	/// <summary>
	/// 起動中のDLMode数を返す
	/// </summary>
	/// <returns>The active DL mode number.</returns>
	public int GetActiveDLModeNum()
	{
		int activeDLModeNum =
			_modeList.Where(iMode => iMode is ModeDLBase)
					 .Count(iMode => (iMode as ModeDLBase).IsActive);
		return activeDLModeNum;
	}

	/// <summary>
	/// フォーカスしているか調べる
	/// </summary>
	/// <param name="mode">Mode.</param>
	public bool HasFocus(ModeBase mode)
	{
		// With nothing focused every mode counts as focused; once any mode is in the list, only
		// modes that IsSameMode matches pass.
		if(_focusModeList.Count == 0) {
			return true;
		}

		foreach(ModeBase iFocusMode in _focusModeList) {
			if(iFocusMode.IsSameMode(mode)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 通常ローディングアイコンの取得・設定
	/// </summary>
	/// <param name="loadingIcon">Loading icon.</param>
	public void SetLoadingIcon(LoadingIcon loadingIcon)
	{
		_loadingIcon = loadingIcon;
	}
	/// <summary>
	/// セーブ中ローディングアイコンの取得・設定
	/// </summary>
	/// <param name="loadingIcon">Loading icon.</param>
	public void SetSavingIcon(LoadingIcon savingIcon)
	{
		_savingIcon = savingIcon;
	}

	/// <summary>
	/// UIカメラにピクセルパーフェクト設定をオンにする（開始時用）
	/// </summary>
	public void EnableUICanvasPixelPerfect()
	{
		Canvas cameraCanvas = CanvasManager.Instance.FindCanvas(PCE2Canvas.CanvasType.UI);
		if(cameraCanvas != null) {
			cameraCanvas.pixelPerfect = true;
		}
	}

	//==============================================
	// unity base method
	//==============================================
	void Awake()
	{
		_uiFilter		    = GameObject.FindObjectOfType<UIFilter>();
	}

	void Update()
	{
		if(_uiFilter != null) {
			// The filter is on exactly while at least one mode holds focus, such as a dialog
			// opened through CreateDialog.
			_uiFilter.Enable = _focusModeList.Count > 0;
		}
	}

	void OnDestroy()
	{
	}


	//==============================================
	// private method
	//==============================================
	/// <summary>
	/// モードの追加
	/// </summary>
	/// <param name="mode">Mode.</param>
	void AddMode(ModeBase mode)
	{
		_modeList.Add(mode);
	}

	/// <summary>
	/// モードの削除
	/// </summary>
	/// <param name="mode">Mode.</param>
	void RemoveMode(ModeBase mode)
	{
		_modeList.Remove(mode);
	}


	//==============================================
	// new method
	//==============================================
	/// <summary>
	/// ModeBaseの作成
	/// 任意のモードを生成
	/// </summary>
	/// <param name="ModeType">Mode type.</param>
	public T CreateMode<T>(
		Action cbCreate  = null,
		Action cbDestroy = null) where T : ModeBase
	{
		// Returns null both when creation is switched off and when a mode with the same SystemType
		// already exists, so callers must handle null.
		if(_ignoreCreateMode) return null;

		var modeType = typeof(T);

		if(IsExistMode(modeType)) {
			Debug.LogError(modeType.ToString() + "を複数生成しようとした");
			return null; // 存在していたら作成しない
		}

		var iObj = new GameObject(modeType.Name);
		// In Unity, AddComponent runs the component's Awake at once, so SystemType and the
		// callbacks are not yet set inside Awake.
		var mode = iObj.AddComponent<T>();
		mode.SystemType = modeType;
		mode.SetCreateCallback (cbCreate);
		mode.SetDestroyCallback(cbDestroy);
		// The create callback runs before AddMode, so during it the new mode is not yet in
		// _modeList and IsExistMode still reports false for its type.
		mode.CallCreateCallback();

		AddMode(mode);

		return mode;
	}

	/// <summary>
	/// ダイアログモードの作成
	/// 他のモードに勝手に反応してダイアログが出るので要注意
	/// </summary>
	public ModeDialog CreateDialog()
	{
		if(_ignoreCreateMode) return null;

		var modeType = typeof(ModeDialog);
		// 存在してたら既存インスタンスを返す
		if(IsExistMode(modeType)) {
			// A second request returns the dialog that is already open instead of stacking another
			// one.
			return GetMode<ModeDialog>();
		}

		var iObj = new GameObject("ModeDialog");
		var mode = iObj.AddComponent<ModeDialog>();
		mode.transform.position = Vector3.zero;
		// Parented under the scene object named "DialogSystem" with worldPositionStays false, so
		// it takes that parent's space instead of keeping world coordinates.
		mode.transform.SetParent(GameObject.Find("DialogSystem").transform, false);

		AddMode(mode);
		// The dialog takes focus as soon as it exists, so HasFocus is false for every other mode
		// until NotifyLostFocus releases it.
		NotifyGetFocus(mode);

		return mode;
	}

	/// <summary>
	/// ModeBaseの削除
	/// 任意のモードを削除
	/// </summary>
	/// <param name="ModeType">Mode type.</param>
	public void DestroyMode(ModeBase destroyMode)
	{
		foreach(ModeBase mode in _modeList) {
			// Matching is by SystemType, but the instance passed in is the one removed and
			// destroyed; if no registered mode shares its type, nothing happens.
			if(mode.SystemType == destroyMode.SystemType) {
				RemoveMode(destroyMode);
				destroyMode.CallDestroyCallback();
				GameObject.Destroy(destroyMode.gameObject);
				// Removing from _modeList inside the foreach would make the next iteration throw,
				// so the loop must exit right after the removal.
				break;
			}
		}
	}

	/// <summary>
	/// Modeのプレハブ読込
	/// </summary>
	/// <param name="iPrefabPath">iObjA path.</param>
	public IEnumerator CreateModePrefab(string iPrefabPath)
	{
		// フラグ管理は事前で行ないます
		_bLoadWorking = true;

		// Only uncached paths are loaded; a load that yields no GameObject caches nothing, so
		// GetModePrefab keeps returning null for that path and the next call tries again.
		if(!mPrefabCacheMap.ContainsKey(iPrefabPath)) {
			var res = Resources.LoadAsync<GameObject>(iPrefabPath);
			do { yield return 0; } while(!res.isDone);

			GameObject prefab = res.asset as GameObject;
			if(prefab != null) {
				mPrefabCacheMap.Add(iPrefabPath, prefab);
			}
		}

		// フラグ管理は事後で行ないます
		_bLoadWorking = false;
	}
	static bool _bLoadWorking = false;
	static public bool IsBusy { get { return _bLoadWorking; }}

	/// <summary>
	/// キャッシュしているModeのPrefabを取得
	/// </summary>
	public GameObject GetModePrefab(string iPrefabPath)
	{
		// Returns null when the path was never loaded or its load produced no GameObject.
		return mPrefabCacheMap.ContainsKey(iPrefabPath) ? mPrefabCacheMap[iPrefabPath] : null;
	}

	Dictionary<string, GameObject>		mPrefabCacheMap = new Dictionary<string, GameObject>();

	//--------------------------------------------------------------
	/// <summary>
	/// 各モードへのイベント通知
	/// </summary>
	/// <param name="eventType">Event type.</param>
	/// <param name="param">Parameter.</param>
	public void NotifyEvent(ref SEventParam param)
	{
		// Dummy has no case here, so it is dropped just like None.
		switch(param.type) {
		case EventType.None :
			break;
		case EventType.SettingAction :			///< ゲーム設定が切り替わったときに通知されてくる
												// ゲームモードのゲーム設定更新
			foreach(ModeBase iMode in _modeList) {
				ModeGame mode = iMode as ModeGame;
				if(mode != null) {
					mode.Notify(ModeGame.NotifyLabel.SETTING_ACTION, param.settingAction);
					// The break stops after the first ModeGame found, so only one game mode hears
					// the event even if several are registered; the cases below follow the same
					// rule.
					break;
				}
			}
			break;
		case EventType.RestartGame : {			///< ゲーム再開時に通知されてくる
				foreach(ModeBase iMode in _modeList) {
				ModeGame mode = iMode as ModeGame;
				if(mode != null) {
						mode.Notify(ModeGame.NotifyLabel.RESTART_GAME, param.restartFrom);
						break;
					}
				}
			}
			break;
		case EventType.OutGame : {				///< ゲーム外のやりとり関連の通知
				IEnumerable<ModeDLBase> modeDLList =
					_modeList.Where(iMode => iMode is ModeDLBase).Select(iMode => iMode as ModeDLBase);

				// Mode自身が処理すべきか判断する
				foreach(ModeDLBase iMode in modeDLList) {
					// Every ModeDLBase receives the message and decides for itself whether to act
					// on it.
					iMode.Notify(param.outgameMessage);
				}
			}
			break;
		case EventType.SaveEnd :				///< セーブ処理終了時
												// ゲームモードへセーブ終了を通知
			foreach(ModeBase iMode in _modeList) {
				ModeGame mode = iMode as ModeGame;
				if(mode != null) {
					mode.Notify(ModeGame.NotifyLabel.SAVE_END, 0);
					break;
				}
			}
			break;
		case EventType.RankingUploadEnd :		///< ランキング送信終了時
												// ゲームモードへランキング送信終了を通知
			foreach(ModeBase iMode in _modeList) {
				ModeGame mode = iMode as ModeGame;
				if(mode != null) {
					mode.Notify(ModeGame.NotifyLabel.RANKING_UPLOAD_END, 0);
					break;
				}
			}
			break;
		case EventType.ResultEnd :		///< リザルト終了時
											// ゲームモードへリザルト終了を通知
			foreach(ModeBase iMode in _modeList) {
				ModeGame mode = iMode as ModeGame;
				if(mode != null) {
					mode.Notify(ModeGame.NotifyLabel.RESULT_END, 0);
					break;
				}
			}
			break;
		case EventType.DemoPlayEnd :			///< デモプレイ終了時
												// デモプレイ終了に対応処理
			foreach(ModeBase iMode in _modeList) {
				ModeGame mode = iMode as ModeGame;
				if(mode != null) {
					// DemoPlayEnd reads its argument from restartFrom, so the sender must fill
					// that field for this event too.
					mode.Notify(ModeGame.NotifyLabel.DEMO_PLAY_END, param.restartFrom);
					break;
				}
			}
			break;
		case EventType.SignedOut : {			///< サインアウト時
				foreach(ModeBase iMode in _modeList) {
					if(iMode != null) {
						iMode.NotifySignedOut();
					}
				}
			}
			break;
		}
	}

	/// <summary>
	/// モードがフォーカスを得た時の通知
	/// </summary>
	/// <param name="mode">Mode.</param>
	public void NotifyGetFocus(ModeBase mode)
	{
		// A duplicate only triggers a warning and is still added, so a mode focused twice needs
		// two NotifyLostFocus calls to leave the list.
		if(_focusModeList.Find(iMode => iMode.IsSameMode(mode)) != null) {
			Debug.LogWarning("同じモードを複数登録しようとした");
		}
		_focusModeList.Add(mode);

		// Each focus gain also tells BellaZaSet.Instance that a front UI opened; NotifyLostFocus
		// sends the matching close.
		BellaZaSet.Instance.NotifyFrontUIOpen();
	}
	
	/// <summary>
	/// モードがフォーカスを失った時の通知
	/// </summary>
	/// <param name="mode">Mode.</param>
	public void NotifyLostFocus(ModeBase mode)
	{
		// With nothing focused, it logs and returns without sending the close notice.
		if(_focusModeList.Count == 0) {
			Debug.LogError("フォーカス付きモードがないのに破棄しようとした");
			return;
		}

		// Removes only the first entry that IsSameMode matches; the close notice below is sent
		// even if nothing matched.
		ModeBase lostFocusMode = _focusModeList.Find(iMode => iMode.IsSameMode(mode));
		if(lostFocusMode != null) {
			_focusModeList.Remove(lostFocusMode);
		}

		BellaZaSet.Instance.NotifyFrontUIClose();
	}

	public LoadingIcon LoadingIcon { get { return _loadingIcon; } }
	public LoadingIcon SavingIcon  { get { return _savingIcon;  } }

	public bool IgnoreCreateMode { get { return _ignoreCreateMode; } set { _ignoreCreateMode = value; } }

	
}
