/*
 * Runs one play session as a mode, from loading through the game, saving, ranking upload and
 * results, to handing over to the next mode. Awake creates the GameFramework singleton and enters
 * LOADING. Each Update first drains the notifications queued by Notify, then advances the
 * inherited _state through init, Active and teardown. SetPhase applies the entry action for each
 * GamePhase, choosing the per-frame handler, creating follow-on modes or starting teardown. Exit
 * phases run TermGameFramework, whose coroutine tears down subsystems and then sets the next
 * destination. The TermWait stage then creates that mode and destroys this one, while UpdatePause
 * gates gameplay on pause input, suspend and pad-disconnect states.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UI;


/// <summary>
/// Derives from ModeBase and uses its inherited _state field (StateType) and HasFocus; ModeManager
/// creates and destroys this mode.
/// </summary>
public class ModeGame : ModeBase {
	//---------------------
	// 定数.
	protected const int PAUSE_END_WAIT = 60;		// ポーズ終了待機フレーム数.
	//---------------------
	// 基本処理.
	protected delegate void UpdateProcess();
	/// <summary>
	/// Per-frame handler chosen by SetPhase; UpdateMain calls it only while the game is not paused
	/// and has focus, and null means nothing runs.
	/// </summary>
	protected UpdateProcess		_updateFunc;
	/// <summary>
	/// Queue filled by Notify and drained at the start of each Update by ProcessNotify, so a
	/// notification raised during one frame is handled at the start of the next Update.
	/// </summary>
	private List<NotifyParam>	_notifyList;
	//---------------------
	// フェーズ制御.
	protected enum GamePhase
	{
		INIT,			// 初期状態.
		LOADING,		// データなど、ゲームを構成する要素のロード中.
		SETTING,		// セッティング中.
		PLAYING,		// プレイ中.
		SAVE,			// セーブ中.
		RANKING_UPLOAD,	// ランキングアップロード中.
		RESULT,			// リザルト中.
		/// <summary>
		/// Every RETURN_* and RETRY phase starts teardown through TermGameFramework; they differ
		/// only in the NextMode and skybox request set in the teardown callback.
		/// </summary>
		RETURN_TO_COURCE_SELECT,	// コースセレクト（ベーシックローラ）へ戻る.
		RETRY_FROM_READY_GO,		// READY GOからリトライ.
		RETURN_TO_RANKINGBOARD,		// ランキングボードキャラ選択へ戻る.
		RETURN_TO_TITLE,			// タイトルへ戻る.
		RETURN_TO_MAINMENU,			// メインメニューへ戻る.
		QUIT_GAME,		// ゲーム終了.
	}
	/// <summary>
	/// Written at the end of SetPhase, except when entering SETTING and OnSetting returns true,
	/// which leaves the previous phase in place.
	/// </summary>
	protected GamePhase			_gamePhase;
	//---------------------
	// ゲーム中HUD.
	private DisplayGame.Controll	_displayControll;
	//---------------------
	// 次に行うべき処理の種類.
	private enum NextMode {
		NONE,
		ADV_COURCE_SELECT,	// アドベンチャーのコース選択.
		ADV_RETRY,			// アドベンチャーのリトライ.
		SA_COURCE_SELECT,	// スコアアタックのコース選択.
		SA_RETRY,			// スコアアタックのリトライ.
		RANKINGBOARD,		// ランキングボード.
		TITLE,				// タイトル.
		MAIN_MENU,			// メインメニュー.
	}
	/// <summary>
	/// Set at most once per teardown by SetNextMode, or forced to NONE by UpdateQuit; read by
	/// DestoryTunnel and CreateNextMode after the teardown coroutine ends.
	/// </summary>
	private NextMode			_nextMode;
	//---------------------
	// サスペンド中（電源を切れるとき）かどうか.
	private enum SuspendFlag {
		None,
		RequestSuspend,
		WorkingSuspend,
		RequestResume,
	}
	/// <summary>
	/// Written by OnSystemEvent from platform suspend and resume events and advanced by
	/// UpdatePause: RequestSuspend forces a pause and becomes WorkingSuspend, and RequestResume is
	/// cleared to None while paused, which allows the pause to end.
	/// </summary>
	private SuspendFlag	_suspendFlag;
	//---------------------
	// パッドが切断されている状態かどうか.
	private enum PadDisconnFlag
	{
		None,				// パッドは接続されている.
		DetectDisconn,		// パッド切断を検出したので、一時停止処理が必要.
		WorkingDisconn,		// パッド切断を処理中.
		DetectConnect,		// パッド再接続を検出したので、一時停止解除処理が必要.
	}
	/// <summary>
	/// Pad disconnection is inferred from the framework's controller dialog: None becomes
	/// DetectDisconn when the dialog opens, WorkingDisconn once the pause starts, and DetectConnect
	/// then None when the dialog closes during the pause.
	/// </summary>
	private PadDisconnFlag	_disconnFlag;
	//---------------------
	// ポーズ処理中かどうか.
	private enum PauseFlag
	{
		NONE,				// 通常.
		WORKING_PAUSE,		// ポーズ処理中.
		WORKING_UNPAUSE,	// ポーズ解除処理中.
	}
	private PauseFlag	_pauseFlag;
	/// <summary>
	/// Counts down PAUSE_END_WAIT during WORKING_UNPAUSE; UpdatePause advances it by 1 per call.
	/// </summary>
	private PCE2.CountTimer	_pauseTimer = new PCE2.CountTimer(true);
	private bool		_pausedByKeyboard;
	//---------------------
	// メニュー用スカイボックスを設定済みかどうか.
	private bool		_isSetMenuSkybox;
	//---------------------
	// ボスデモ演出で一時停止中かどうか.
	private bool		_isBossDemoPaused;
	//---------------------
	// ゲーム終了処理中かどうか.
	private bool		_bTermingGameFW;
	
	/// <summary>
	/// All setup is done in Awake.
	/// </summary>
	public ModeGame() {
	}
	
	// サインアウトしたときに呼ばれる.
	// 電源が切れたら、ただちにセーブを行い、処理を終了する.
	public override void NotifySignedOut()
	{
		// Only queued here; ProcessNotify turns SIGNED_OUT into a quit request and the QUIT_GAME
		// phase on the next Update.
		Notify(NotifyLabel.SIGNED_OUT);
	}
	
	/// <summary>
	/// First destination wins: once a value other than NONE is stored, later calls are ignored.
	/// UpdateQuit bypasses this by assigning NONE directly.
	/// </summary>
	private void SetNextMode(NextMode nextMode)
	{
		// まだ指定されていなければ指定する.
		if (_nextMode == NextMode.NONE) {
			_nextMode = nextMode;
		}
	}
	
	// デバッグ用.
	public string GetPhaseText()
	{
		return _gamePhase.ToString();
	}
	/// <summary>
	/// Runs the entry action for newPhase, then records it. Entry actions choose _updateFunc,
	/// create follow-on modes or start teardown. Teardown phases leave _updateFunc unchanged, but
	/// UpdateMain stops running once TermGameFramework moves _state to TermBegin.
	/// </summary>
	private void SetPhase(GamePhase newPhase)
	{
		switch (newPhase) {
		case GamePhase.INIT:
			_updateFunc = null;
			break;

		case GamePhase.LOADING:
			break;

		case GamePhase.SETTING:
			// OnSetting returns true when the setting screen is skipped; its fade callback later
			// calls OnSettingAction(0), which enters PLAYING directly, so SETTING is never
			// recorded in that case.
			if (OnSetting()) {
				// セッティングを行わず、それぞれの遷移に直接移る.
				return;
			}
			break;

		case GamePhase.PLAYING:
			// ポーズ状態をクリア.
			_pauseFlag = PauseFlag.NONE;
			// ゲーム開始.
			GameFramework.Instance.Notify(GameFramework.NotifyLabel.PLAY_START);
			// HUDの初期化.
			if (_displayControll != null) {
				var tuningParamGameRule = GameFramework.Instance.GetGamePlayInfo().GetTuningParamGameRule();
				// ScoreAttack is the default HUD. Under the TIME rule, TimeAttackByScore is chosen
				// only when the rule tuning exists and isClearByGoalScore is set, otherwise
				// TimeAttack. The BOSS rule chooses Boss.
				DisplayGame.UIType uiType = DisplayGame.UIType.ScoreAttack;
				if (Singleton<Property>.Instance.GameSetting.Rule == Property.GameSettingParam.GameRule.TIME) {
					// タイムアタック.
					if (tuningParamGameRule != null && tuningParamGameRule.isClearByGoalScore) {
						uiType = DisplayGame.UIType.TimeAttackByScore;
					}
					else {
						uiType = DisplayGame.UIType.TimeAttack;
					}
				}
				else if (Singleton<Property>.Instance.GameSetting.Rule == Property.GameSettingParam.GameRule.BOSS) {
					// ボス戦.
					uiType = DisplayGame.UIType.Boss;
				}
				_displayControll.Initialize(uiType);
			}
			_updateFunc = UpdateGamePlay;
			
			break;

		case GamePhase.RESULT:
			// リザルトカメラを有効にする.
			SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.RESULT, true);
			// Score attack opens the line-graph result mode. Other modes open the adventure result
			// mode and pass OnAdventureResultEnd as its second argument.
			if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.SCORE_ATTACK) {
				SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeLineGraphResult>();
				_updateFunc = this.UpdateScoreAttackResult;
			}
			else {
				SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeAdventureResult>(null, OnAdventureResultEnd);
				_updateFunc = this.UpdateAdventureResult;
			}
			break;

		// Each exit case hands a lambda to TermGameFramework. The lambda runs only after the
		// teardown coroutine finishes, so its destination and skybox request are in place before
		// Update's TermBegin stage goes on.
		case GamePhase.RETURN_TO_COURCE_SELECT:
			// 事前処理を行う.
			TermGameFramework(() => {
				// 次のモードを作る処理を有効にする.
				if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.SCORE_ATTACK) {
					SetNextMode(NextMode.SA_COURCE_SELECT);
				}
				else {
					SetNextMode(NextMode.ADV_COURCE_SELECT);
				}
				StartMenuSkybox();
				Singleton<CharacterModelManager>.Instance.DestroyMapObject();
			});
			break;

		// Retry requests no menu skybox, so TermWait creates the retry mode on its first frame
		// instead of waiting for the skybox to play.
		case GamePhase.RETRY_FROM_READY_GO:
			// 事前処理を行う.
			TermGameFramework(() => {
				// 次のモードを作る処理を有効にする.
				if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.SCORE_ATTACK) {
					SetNextMode(NextMode.SA_RETRY);
				}
				else {
					SetNextMode(NextMode.ADV_RETRY);
				}
			});
			break;

		case GamePhase.RETURN_TO_RANKINGBOARD:
			// 事前処理を行う.
			TermGameFramework(() => {
				// 次のモードを作る処理を有効にする.
				SetNextMode(NextMode.RANKINGBOARD);
				StartMenuSkybox();
			});
			break;

		case GamePhase.RETURN_TO_TITLE:
			// 事前処理を行う.
			TermGameFramework(() => {
				// 次のモードを作る処理を有効にする.
				SetNextMode(NextMode.TITLE);
				StartMenuSkybox();
			});
			break;

		case GamePhase.RETURN_TO_MAINMENU:
			// 事前処理を行う.
			TermGameFramework(() => {
				// 次のモードを作る処理を有効にする.
				SetNextMode(NextMode.MAIN_MENU);
				StartMenuSkybox();
			});
			break;

		case GamePhase.QUIT_GAME:
			// Only swaps the handler; UpdateQuit starts teardown once GameFramework reports the
			// quit as complete.
			_updateFunc = UpdateQuit;
			break;

		default:
			break;
		}
		
		// Recorded last, so during the entry actions above _gamePhase still holds the old phase.
		_gamePhase = newPhase;
	}
	
	// HUDを取得.
	public DisplayGame.Controll GetHudControll()
	{
		return _displayControll;
	}

	// ゲームがポーズ中かどうか.
	public bool IsPaused() {
		// True during both the pause and the unpause countdown, so gameplay stays frozen for
		// PAUSE_END_WAIT frames after the pause mode has closed.
		return _pauseFlag != PauseFlag.NONE;
	}

	// サスペンド中かどうか.
	public bool IsSuspend() {
		// Counts only the request state; once UpdatePause has moved it to WorkingSuspend, this
		// returns false.
		return _suspendFlag == SuspendFlag.RequestSuspend;
	}

	/// <summary>
	/// ボスデモ演出で一時停止するかどうかをセットする.
	/// </summary>
	/// <param name="flag">セットする値.</param>
	public void SetBossDemoPaused(bool flag = true) {
		// Read by UpdatePause: it forces a pause the next time pausing is allowed, and it is
		// cleared both when that pause starts and when it ends.
		_isBossDemoPaused = flag;
	}
	
	//--------------------------------------------
	// Lifecycle.
	void Awake() {
        
		// テキストキャッシュをクリアする.
		TextExtension.ClearStringList();
		
		// リプレイ終了フラグをクリアしておく.
		if (Singleton<Property>.Instance.ReplayParam.IsReplayMode())
		{
			// IsReplayEnd is reset only in replay mode; TermWait checks it to end replay mode
			// after the session.
			Singleton<Property>.Instance.ReplayParam.IsReplayEnd = false;
		}

		SingletonMonoBehaviour<SoundManager>.Instance.FadeOut(PAUSE_END_WAIT);

		// Must exist before anything calls Notify, since Update drains it from the first frame on.
		_notifyList = new List<NotifyParam>();

		// GameFramework singleton created here and deleted in the TermWait stage of Update, just
		// before the next mode is created.
		GameFramework.CreateInstance(this);
		GameFramework.Instance.Notify(GameFramework.NotifyLabel.COURCE_SELECTED);
		
		// 読み込みフェーズへ移行.
		SetPhase(GamePhase.LOADING);

		// 使われていないアセットをアンロード.
		Resources.UnloadUnusedAssets();
		
		// 現在でないオブジェクトを解放.
		System.GC.Collect();
	}

	/// <summary>
	/// Runs once per frame: drains queued notifications, then advances the inherited _state. Init
	/// subscribes to system events, Active runs the game, TermBegin waits for teardown and then
	/// stops sound, and TermWait hands over to the next mode and destroys this one.
	/// </summary>
	void Update() {
		if (Profiler.enabled) {
		}
		PreUpdate();
		
		switch (_state) {
		case StateType.InitBegin:
			// Paired with the removal in TermBegin, so OnSystemEvent receives suspend and resume
			// events only between those stages.
			SingletonMonoBehaviour<Framework>.Instance.GetSystemEvent().OnSystemEvent += this.OnSystemEvent;
			// アイテムシンボルUIが表示されないようにする.
			SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.UI_EFFECT, false);
			_state = _state + 1;
			break;
		
		case StateType.InitWait:
			// 遷移待ちの状態とする.
			// なにもしなくていいので次へ.
			_state = _state + 1;
			break;
		
		case StateType.Active:
			UpdateMain();
			break;
		
		case StateType.TermBegin:
			// While the teardown coroutine runs, TermBegin waits here every frame; the sound stop
			// and tunnel removal below run only after the coroutine clears _bTermingGameFW.
			if (_bTermingGameFW) {
				break;
			}
			SingletonMonoBehaviour<Framework>.Instance.GetSystemEvent().OnSystemEvent -= this.OnSystemEvent;
			SingletonMonoBehaviour<SoundManager>.Instance.Stop();
			SingletonMonoBehaviour<SoundManager>.Instance.AllStop();
			SingletonMonoBehaviour<SoundManager>.Instance.ResumeUpdateEffect();
			SingletonMonoBehaviour<SoundManager>.Instance.StartEffect(SoundEffectEnum.SoundEffect.Reset);
			Singleton<MapModelManager>.Instance.DestroySoundGimmick();
			// Reads _nextMode, which the teardown callback has already set by this point.
			DestoryTunnel();
			// 終了中の状態とする.
			// なにもしなくていいので次へ.
			_state = _state + 1;
			break;
		
		case StateType.TermWait:
			// With a menu skybox requested, this stage only tries to play it; PlayMenuSkybox
			// clears the flag once the skybox controller exists, and the handover below happens on
			// a later frame.
			if (_isSetMenuSkybox) {
				PlayMenuSkybox();
			} else {
				SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.UI_EFFECT, true);
				
				// エフェクトをリスタートさせてから.
				Singleton<EffectGenerator>.Instance.Restart();

				// ゲームフレームワーク終了.
				GameFramework.DeleteInstance();

				// 次のモードを作る処理.
				CreateNextMode();

				// 終了フラグをクリア.
				if (Singleton<Property>.Instance.ReplayParam.IsReplayMode() && Singleton<Property>.Instance.ReplayParam.IsReplayEnd)
				{
					// Replay type is cleared only when the replay was marked finished, which
					// OnDemoPlayEnd does before it picks the exit phase.
					Singleton<Property>.Instance.ReplayParam.ReplayModeType = Property.ReplayParamData.ReplayType.NONE;
				}

				// 自身を削除.
				SingletonMonoBehaviour<ModeManager>.Instance.DestroyMode(this);

				// 終了中の状態とする.
				// なにもしなくていいので次へ.
				_state = _state + 1;
			}
			break;
		
		default:
			break;
		}
		if (Profiler.enabled) {
		}
	}
	
	
	private void PreUpdate() {
		ProcessNotify();
	}

	/// <summary>
	/// Works on a copy and clears the queue first, so notifications raised while handling (SAVE_END
	/// from GAME_END, RANKING_UPLOAD_END from SAVE_END) are processed on the next frame. These
	/// labels form the end-of-game chain GAME_END, SAVE_END, RANKING_UPLOAD_END, then the result
	/// screen or OnResultEnd.
	/// </summary>
	void ProcessNotify() {
		if (_notifyList.Count == 0) {
			return;
		}
		List<NotifyParam>  notifyList = new List<NotifyParam>(_notifyList);
		_notifyList.Clear();
		
		foreach (NotifyParam notifyParam in notifyList) {
			switch (notifyParam._notifyLabel) {
			case NotifyLabel.NONE:
				break;

			case NotifyLabel.SETTING_ACTION:
				// ゲーム終了中は処理しない.
				if (_gamePhase != GamePhase.QUIT_GAME) {
					OnSettingAction(notifyParam._value);
				}
				break;

			case NotifyLabel.LOAD_COURCE_END:
				// HUD reference is fetched once the course is loaded; until then _displayControll
				// is null and every HUD call elsewhere is skipped.
				_displayControll = DisplayGame.GetControllReference();
				if (_displayControll != null) {
					_displayControll.MayDrawCountdown = false;
				}
				break;

			case NotifyLabel.SKIN_LOAD_END:
				// Ignored outside LOADING; hides the wait indicator, enters SETTING and shows the
				// HUD.
				if (_gamePhase == GamePhase.LOADING) {
					SingletonMonoBehaviour<UI.UIUtility>.Instance.SetShowWait(false);
					SetPhase(GamePhase.SETTING);
					if (_displayControll != null) {
						_displayControll.IsShow = true;
					}
				}
				break;

			case NotifyLabel.GAME_END:
			{
				// Saving is skipped in replay mode, where SAVE_END is queued directly and handled
				// on the next frame.
				bool executeSave = true;

				if(Singleton<Property>.Instance.ReplayParam.IsReplayMode())
				{
					executeSave = false;
				}

				// 練習モードの場合のリプレイの保存.
				// GAME MODEがスコアアタックの場合.
				// 練習ONの場合.
				if(Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.SCORE_ATTACK &&
				   Singleton<Property>.Instance.GameSetting.GetGameModeSetting().IsPractice() == true)
				{
					// リプレイの保存は行わない.
					Singleton<Property>.Instance.MiscData.IsRequestSaveGame = false;

					// 練習の場合にリプレイデータを保存するかどうかのフラグを立てる.
					Framework frame = SingletonMonoBehaviour<Framework>.Instance;
					// Practice score attack turns off the game save request and flags the
					// profile's replay record for saving instead.
					SaveReplay replayRecord = frame.currentUserProfile.saveReplay;
					replayRecord.IsRequestSave = true;
				}

				if(executeSave)
				{
					// ButtonDisplay is looked up by name under the UICanvas object and reset
					// before the save mode is created.
					GameObject UICanvas = GameObject.Find("UICanvas");

					ButtonDisplay buttonDisplay = DORLABEX.Extensions.FindObject(UICanvas, "ButtonDisplayGroup").GetComponent<ButtonDisplay>();

					buttonDisplay.Reset();

					SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeSaveData>();
				}
				else{
					// セーブ終了を直接通知する.
					Notify(NotifyLabel.SAVE_END);
				}
				// SAVE is entered in both branches; either the save mode or the direct notify ends
				// it with SAVE_END.
				SetPhase(GamePhase.SAVE);
				break;
			}

			case NotifyLabel.SAVE_END:
				// Practice score attack retries from the setting screen, with no upload or result.
				// Non-practice, non-replay score attack uploads only when QuestController's last
				// value exceeds its previous one: 1200 over 1000 uploads, 1000 over 1000 does not.
				// Every other case skips the upload by queuing RANKING_UPLOAD_END.
				if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.SCORE_ATTACK &&
					Singleton<Property>.Instance.GameSetting.GetGameModeSetting().IsPractice() == true) {
						Singleton<Property>.Instance.GameSetting.RestartPoint = Property.GameSettingParam.RestartType.SETTING;
						SetPhase(GamePhase.RETRY_FROM_READY_GO);
				}
				else if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.SCORE_ATTACK
					&& !Singleton<Property>.Instance.ReplayParam.IsReplayMode()
					&& !Singleton<Property>.Instance.GameSetting.GetGameModeSetting().IsPractice()
					&& Singleton<QuestController>.Instance.GetLastValue() > Singleton<QuestController>.Instance.GetPrevValue()) {
						SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeRankingUpload>();
						SetPhase(GamePhase.RANKING_UPLOAD);
				}
				else {
					// ランキングボードアップロード終了を直接通知する.
					Notify(NotifyLabel.RANKING_UPLOAD_END);
				}
				break;

			case NotifyLabel.RANKING_UPLOAD_END:
			{
				// Result screen is skipped for practice score attack, and for a failed adventure
				// course whose area id is neither 0 nor 1 unless its rule is BOSS. A skipped
				// result goes straight to OnResultEnd.
				bool showResult = true;
				if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.SCORE_ATTACK &&
					Singleton<Property>.Instance.GameSetting.GetGameModeSetting().IsPractice() == true) {
						showResult = false;
				}
				if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.ADVENTURE
					&& GameFramework.Instance.GetGameResult() == GameFramework.GameResult.FAILED)
				{
					int courceId = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCourceId();
					GameTuningParam tp = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
					GameTuningParamCource tpc = tp.GetTuningParamCource(courceId);
					if (tpc.advAreaId != 0 && tpc.advAreaId != 1 &&			// チュートリアルエリア以外で.
						tpc.GetGameRule() != Property.GameSettingParam.GameRule.BOSS)			// ボス戦以外のとき.
					{
						showResult = false;
					}
				}

				if (showResult) {
					SetPhase(GamePhase.RESULT);
				}
				else {
					OnResultEnd();
				}
				break;
			}

			case NotifyLabel.RESTART_GAME:
				// 0 restarts at READY GO, 2 restarts from the setting screen, and 1 returns to
				// course select; any other value does nothing.
				switch (notifyParam._value) {
				case 0:		// コース初めに戻る.
				case 2:		// 最初から（スコアアタック）.
					Singleton<Property>.Instance.GameSetting.RestartPoint = (notifyParam._value == 0 ? Property.GameSettingParam.RestartType.READY_GO : Property.GameSettingParam.RestartType.SETTING);
					SetPhase(GamePhase.RETRY_FROM_READY_GO);
					break;
				
				case 1:		// コース選択へ戻る.
					// Teardown starts inside SetPhase, and the out-game GAME_END event is sent in
					// the same frame.
					SetPhase(GamePhase.RETURN_TO_COURCE_SELECT);
					
					// フェードイン.
					ModeManager.SEventParam eventParam;
				   
					eventParam = new ModeManager.SEventParam();
					eventParam.type = ModeManager.EventType.OutGame;
					eventParam.outgameMessage = OutGameMessage.GAME_END;
					SingletonMonoBehaviour<ModeManager>.Instance.NotifyEvent(ref eventParam);
					break;
				}
				break;

			case NotifyLabel.RESULT_END:
				OnResultEnd();
				break;

			case NotifyLabel.DEMO_PLAY_END:
				
				// デモの終了処理に遷移させる.
				// ゲーム側の制御を停止させて演出側に遷移させる.
				if(Singleton<Property>.Instance.ReplayParam.ReplayModeType == Property.ReplayParamData.ReplayType.SCORE_ATTACK)
				{
					// Active replays are switched to their EXIT variant; OnDemoPlayEnd handles
					// each EXIT type the same way as its plain type.
					Singleton<Property>.Instance.ReplayParam.ReplayModeType = Property.ReplayParamData.ReplayType.SCORE_ATTACK_EXIT;
				}
				else if(Singleton<Property>.Instance.ReplayParam.ReplayModeType == Property.ReplayParamData.ReplayType.RANKINGBOARD)
				{
					Singleton<Property>.Instance.ReplayParam.ReplayModeType = Property.ReplayParamData.ReplayType.RANKINGBOARD_EXIT;
				}
				
				// リザルト表示に遷移させる.
				GameFramework.Instance.Notify(GameFramework.NotifyLabel.DEMO_PLAY_END);
				// Goes straight to RESULT, bypassing the save and upload chain.
				SetPhase(GamePhase.RESULT);
			   
				break;

			case NotifyLabel.SIGNED_OUT:
				// Asks the framework to quit; UpdateQuit waits for IsCompleteQuit before tearing
				// down with no next mode.
				GameFramework.Instance.SetRequestQuit();
				SetPhase(GamePhase.QUIT_GAME);
				break;

			default:
				break;
			}
		}
	}

	public enum NotifyLabel {
		NONE,
		SETTING_ACTION,		// 値: セッティング画面での決定項目.  -1: キャンセル.
		LOAD_COURCE_END,	// コースのロード終了.
		SKIN_LOAD_END,		// スキンのロード終了.
		GAME_END,			// ゲーム終了.
		SAVE_END,			// セーブ終了.
		RANKING_UPLOAD_END,	// ランキングボードアップロード終了.
		RESTART_GAME,		// リザルトからゲーム再開.値: 0 なら コース初めから.  1 なら コース選択から.
		RESULT_END,			// リザルト画面終了.
		DEMO_PLAY_END,		// デモ再生終了.
		SIGNED_OUT,			// サインアウトした通知.
	};
	
	/// <summary>
	/// Pairs a label with an int whose meaning depends on the label, such as a setting action code
	/// or a restart choice; it is 0 when the caller passes nothing.
	/// </summary>
	private class NotifyParam {
		public NotifyLabel		_notifyLabel;
		public int				_value;
		
		public NotifyParam(NotifyLabel label, int value) {
			_notifyLabel = label;
			_value = value;
		}
	}

	/// <summary>
	/// Only enqueues: nothing is handled until the next ProcessNotify, and duplicates are each
	/// processed in the order they were added.
	/// </summary>
	public void Notify(NotifyLabel label, int value = 0) {
		NotifyParam notifyParam = new NotifyParam(label, value);
		_notifyList.Add(notifyParam);
	}

	/// <summary>
	/// Called from TermWait after GameFramework has been deleted; NONE creates nothing, which is
	/// the case after a quit.
	/// </summary>
	private void CreateNextMode() {
		switch (_nextMode) {
		case NextMode.NONE:
			break;

		case NextMode.ADV_COURCE_SELECT:
		{
			// コースのアドベンチャーエリアIDを見て、
			// チュートリアルエリアの場合はチュートリアルエリア選択画面へ移行する.
			// それ以外のエリアの場合はアドベンチャーコース選択を呼び出す.
			int courceId = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCourceId();
			GameTuningParam tp = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
			GameTuningParamCource tpc = tp.GetTuningParamCource(courceId);
			// A course whose tuning advAreaId is 0 or 1 goes to the tutorial course select, and
			// any other to the adventure course select.
			if (tpc.advAreaId == 0 || tpc.advAreaId == 1)
			{
				SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<UI.ModeTutorialCourseSelect>();
			}
			else
			{
				SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<UI.ModeAdventureCourseSelect>();
			}
			break;
		}
		case NextMode.ADV_RETRY:
			SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeAdventureRetry>();
			break;
				
		case NextMode.SA_COURCE_SELECT:
			SingletonMonoBehaviour<ModeManager>.Instance.
				CreateMode<UI.ModeScoreAttackCourseSelect>(null, SingletonMonoBehaviour<ModeManager>.Instance.EnableUICanvasPixelPerfect);
			break;
				
		case NextMode.SA_RETRY:
			SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeScoreAttackRetry>();
			break;
				
		case NextMode.RANKINGBOARD: {
			var modeScoreBoard = SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<UI.ModeScoreBoard>();
			// The score board is told to return to score attack course select.
			modeScoreBoard.JumpMode = UI.ModeScoreBoard.JumpModeLabel.ScoreAttackCourseSelect;
			break;
		}
		
		case NextMode.TITLE:
			SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<UI.ModeTitle>();
			break;
				
		case NextMode.MAIN_MENU:
			SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<UI.ModeMainMenu>();
			break;
		}
	}

	/// <summary>
	/// Sets the menu skybox by name once per teardown; the flag makes repeat calls do nothing and
	/// makes TermWait wait for PlayMenuSkybox.
	/// </summary>
	private void StartMenuSkybox()
	{
		if (!_isSetMenuSkybox) {
			SingletonMonoBehaviour<Framework>.Instance.SetSkyboxName(PCE2.Define.AssetBundleConstans.SkyboxMenu, false);
			_isSetMenuSkybox = true;
		}
	}

	/// <summary>
	/// Retried on every TermWait frame; the flag is cleared only once a skybox controller exists,
	/// which lets TermWait proceed on the following frame.
	/// </summary>
	private void PlayMenuSkybox()
	{
		if (_isSetMenuSkybox) {
			if (SingletonMonoBehaviour<Framework>.Instance.GetSkyboxController() != null) {
				Framework.Instance.GetSkyboxController().Play(true);
				_isSetMenuSkybox = false;
			}
		}
	}

	/// <summary>
	/// Removes the map tunnel for every destination except ADV_RETRY and SA_RETRY, so a retry keeps
	/// it.
	/// </summary>
	private void DestoryTunnel()
	{
		switch (_nextMode) {
		case NextMode.NONE:
		case NextMode.ADV_COURCE_SELECT:
		case NextMode.SA_COURCE_SELECT:
		case NextMode.RANKINGBOARD:
		case NextMode.TITLE:
		case NextMode.MAIN_MENU:
			Singleton<MapModelManager>.Instance.DestoryTunnel();
			break;
		}
	}
	
	
	
	
	/// <summary>
	/// Pause ends once ModeManager no longer holds a ModePause, that is, once the pause UI has
	/// closed.
	/// </summary>
	protected bool IsPauseEnd() {
		bool end = false;

		if (!SingletonMonoBehaviour<ModeManager>.Instance.IsExistMode<ModePause>()) {
			end = true;
		}

		return end;
	}
	
	/// <summary>
	/// Pause logic runs every frame. The framework update and the phase handler run only when the
	/// game is not paused and HasFocus() is true, and SetUpdated tells the framework which of the
	/// two happened.
	/// </summary>
	protected void UpdateMain() {
		float time = Time.deltaTime;

		UpdatePause();
		if (!IsPaused() && HasFocus()) {
			GameFramework.Instance.SetUpdated(true);
			GameFramework.Instance.Update();
			if (_updateFunc != null) {
				_updateFunc();
			}
		} else {
			GameFramework.Instance.SetUpdated(false);
		}
	}

	/// <summary>
	/// Three states: WORKING_PAUSE waits for the resume conditions, WORKING_UNPAUSE counts down
	/// before resuming, and NONE checks the pause triggers. Replay mode never pauses or unpauses
	/// here.
	/// </summary>
	private void UpdatePause() {
		if (Singleton<Property>.Instance.ReplayParam.IsReplayMode()) {
			return;
		}

		// ポーズ中.
		if (_pauseFlag == PauseFlag.WORKING_PAUSE) {
			bool unpause = false;
			
			// ディスプレイ切断、スリープなどの後、復帰したときにはポーズ状態を解除する.
			if (_suspendFlag == SuspendFlag.RequestResume) {
				// Resume clears the suspend state; a WorkingSuspend with no resume event yet keeps
				// the pause from ending.
				_suspendFlag = SuspendFlag.None;
			}
			// A closed controller dialog after a disconnect counts as a reconnection.
			// DetectConnect is cleared straight after, so it never outlives this call.
			if (!SingletonMonoBehaviour<Framework>.Instance.IsControllerDialogOpen() &&
			    _disconnFlag != PadDisconnFlag.None) {
				_disconnFlag = PadDisconnFlag.DetectConnect;
			}
			
			// パッド再接続を検出したときは、
			// 次の処理を省略して解除開始させる.
			if (_disconnFlag == PadDisconnFlag.DetectConnect) {
				_disconnFlag = PadDisconnFlag.None;
			}
			// Unpausing needs no suspend, no disconnect and no remaining ModePause, all at once.
			if (_suspendFlag == SuspendFlag.None && 
			    _disconnFlag == PadDisconnFlag.None &&
				IsPauseEnd()) {
				// ポーズ解除.
				unpause = true;
			}
			
			if (unpause) {
				// 終了中の処理開始.
				_pauseFlag = PauseFlag.WORKING_UNPAUSE;
				
				// Counts down PAUSE_END_WAIT (60) units, one per call in the branch below, before
				// sound, HUD and skybox resume.
				_pauseTimer.InitCountDown(PAUSE_END_WAIT);
			}
		} 
		// 終了処理中.
		else if (_pauseFlag == PauseFlag.WORKING_UNPAUSE) {
			// 経過时间を更新.
			_pauseTimer.Update(1);
			if (_pauseTimer.IsStop() || _pauseTimer.GetTime() <= 0) {
				// 終了.
				_pauseFlag = PauseFlag.NONE;
				// Boss demo flag is cleared again here, so a request made during the pause does
				// not pause the game again straight after resuming.
				_isBossDemoPaused = false;
				SingletonMonoBehaviour<SoundManager>.Instance.AllResume();
				SingletonMonoBehaviour<SoundManager>.Instance.ResumeUpdateEffect();
				if (_displayControll != null) {
					_displayControll.Resume();
				}
				var skyboxController = Framework.Instance.GetSkyboxController();
				if (skyboxController != null) {
					skyboxController.Resume();
				}

				// フェードアウト.
				ModeManager.SEventParam eventParam;
					eventParam = new ModeManager.SEventParam();
					eventParam.type         = ModeManager.EventType.OutGame;
					eventParam.outgameMessage = OutGameMessage.GAME_PAUSE_OUT;
				SingletonMonoBehaviour<ModeManager>.Instance.
					NotifyEvent(ref eventParam);
					
			}
		} 
		// ゲーム中.
		else {
			// ポーズ状態にして良いかどうかを取得.
			if (GameFramework.Instance.IsEnablePause()) {
				// Controller dialog opening while the pad is recorded as connected is taken as a
				// disconnect.
				if (Framework.Instance.IsControllerDialogOpen() && _disconnFlag == PadDisconnFlag.None) {
					_disconnFlag = PadDisconnFlag.DetectDisconn;
				}
				
				bool pause = false;
				// Any one trigger pauses: pause input, a pending suspend, a new disconnect or a
				// boss demo request. None of them is checked while IsEnablePause is false.
				if (Pce2Input.SystemInput.IsTrig(HumanInput.SystemInputLabel.PAUSE) ||
				    _suspendFlag == SuspendFlag.RequestSuspend ||
				    _disconnFlag == PadDisconnFlag.DetectDisconn ||
					_isBossDemoPaused == true) {
					// ポーズが必要.
					pause = true;
				}

				if (pause) {
					_pauseFlag = PauseFlag.WORKING_PAUSE;
					
					// 一時停止処理用シーンの作成.
					SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<UI.ModePause>();
					
					// スリープ操作を行った場合は、スリープ処理中状態へ移行させる.
					if (_suspendFlag == SuspendFlag.RequestSuspend) {
						// Request states move to their working states so the same request does not
						// trigger a second pause.
						_suspendFlag = SuspendFlag.WorkingSuspend;
					}
					if (_disconnFlag == PadDisconnFlag.DetectDisconn) {
						_disconnFlag = PadDisconnFlag.WorkingDisconn;
					}

					// ポーズ処理開始.
					SingletonMonoBehaviour<SoundManager>.Instance.AllPause();
					// Sound, sound effects, HUD and skybox are paused here and resumed in the same
					// order in the unpause branch.
					SingletonMonoBehaviour<SoundManager>.Instance.PauseUpdateEffect();
					if (_displayControll != null) {
						_displayControll.Pause();
					}
					var skyboxController = Framework.Instance.GetSkyboxController();
					if (skyboxController != null) {
						skyboxController.Pause();
					}
					_isBossDemoPaused = false;

					// フェードイン.
					ModeManager.SEventParam eventParam;
						eventParam = new ModeManager.SEventParam();
						eventParam.type         = ModeManager.EventType.OutGame;
						eventParam.outgameMessage = OutGameMessage.GAME_PAUSE_IN;
					SingletonMonoBehaviour<ModeManager>.Instance.
						NotifyEvent(ref eventParam);
						
				}
			}
		}
	}

	/// <summary>
	/// Returns true when the setting UI is skipped, that is, on a restart at READY GO or in replay.
	/// In that case the black filter fade's finish callback starts play through OnSettingAction(0).
	/// Otherwise it opens the mode's setting screen, switches to UpdateSetting and returns false.
	/// </summary>
	protected bool OnSetting() {
		// アドベンチャーモードではコースのミッションを開始する.
		if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.ADVENTURE)
		{
			int courceId = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCourceId();
			GameTuningParam tp = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
			GameTuningParamCource tpc = tp.GetTuningParamCource(courceId);
			// Adventure starts the course's mission from its tuning rule, goal id and three goal
			// values before the setting screen or play.
			Singleton<QuestController>.Instance.StartMission(tpc.GetGameRule(), tpc.missionGoalId, tpc.goalValue1, tpc.goalValue2, tpc.goalValue3);

			// ミッションを表示する.
			ModeManager.SEventParam eventParam;
			eventParam = new ModeManager.SEventParam();
			eventParam.type = ModeManager.EventType.OutGame;
			eventParam.outgameMessage = OutGameMessage.APPEAR_MISSION;
			SingletonMonoBehaviour<ModeManager>.Instance.NotifyEvent(ref eventParam);
		}
		
		GameFramework gameFW = GameFramework.Instance;
		
		// ゲーム開始できるようにしておく.
		// READY GOはセッティング後すぐにゲーム開始となるわけではない.
		// また、READY GO表示中に自機を扱いたいので、開始準備がOKになっている.
		gameFW.InitTimer();
		
		// セッティングを飛ばして、即、ゲームを開始する場合はここで遷移させる.
		bool skipSetting = false;
		if (Singleton<Property>.Instance.GameSetting.RestartPoint == Property.GameSettingParam.RestartType.READY_GO ||
			Singleton<Property>.Instance.ReplayParam.IsReplayMode() == true)
		{
			SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.GAME_TOP, true);
			skipSetting = true;
		}
		if (skipSetting) {
			
			// 黒フィルターをフェードアウトさせてからゲームを開始する.
			GameObject UICanvas = GameObject.Find("UICanvas");
			// BlackFilter under UICanvas is shown and faded to 0 with ANIM_TIME 0.4; when the
			// animation finishes, the filter is hidden and the game starts.
			DORLABEX.DLGUI filter = new DORLABEX.DLGUI(UICanvas, "BlackFilter");
			filter.Active = true;
			const float ANIM_TIME = 0.4f;
			DORLABEX.DLFadeAnimation fadeAnim = filter.AnimFade(0f, new DORLABEX.DLGUI.AnimationInfoArg(ANIM_TIME, 0f));
			fadeAnim.FinishAnimation.AddListener(delegate(DORLABEX.DLEasingAnimationBase animeBase) {
				filter.Active = false;
				OnSettingAction(0);
			});

			return true;
		}
		
		// モードセレクトを表示する.
		if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.SCORE_ATTACK) {
			SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeScoreAttackSetting>();
		}
		else {
			SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeAdventureReady>();
		}

		// スキン選択などのUIを呼び出して、ゲーム開始の意思決定を行わせる.
		gameFW.Notify(GameFramework.NotifyLabel.SETTING_START);
		_updateFunc = UpdateSetting;
		
		return false;
	}
	
	protected void UpdateSetting() {
	}
	
	/// <summary>
	/// Codes from the setting UI: 0 starts play, -1 returns to course select, 1 reports a new skin,
	/// 2 starts the jukebox, and 3 starts the attract demo; other codes are ignored.
	/// </summary>
	private void OnSettingAction(int act) {
		switch (act) {
		case 0:		// ゲームスタート.
			SetPhase(GamePhase.PLAYING);
			break;

		case -1:	// モード選択へ戻る.
			SetPhase(GamePhase.RETURN_TO_COURCE_SELECT);
			// TermGameFramework inside SetPhase has already set TermBegin; clearing _updateFunc as
			// well stops the setting handler.
			_state = StateType.TermBegin;
			_updateFunc = null;
			break;

		case 1:		// 自機切り替え.
			GameFramework.Instance.Notify(GameFramework.NotifyLabel.NEW_SKIN_SELECTED);
			break;

		case 2:		// ジュークボックス.
		{
			// ジュークボックスはスコアアタックのみ可能.
			Singleton<Property>.Instance.ReplayParam.ReplayModeType = Property.ReplayParamData.ReplayType.SCORE_ATTACK;
			SetPhase(GamePhase.PLAYING);
			break;
		}

		case 3:		// アトラクトデモ.
		{
			// スコアアタックかアドベンチャーかで分ける.
			if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.SCORE_ATTACK) {
				Singleton<Property>.Instance.ReplayParam.ReplayModeType = Property.ReplayParamData.ReplayType.SA_DEMO;
			}
			else {
				Singleton<Property>.Instance.ReplayParam.ReplayModeType = Property.ReplayParamData.ReplayType.ADV_DEMO;
			}

			// Attract demo goes through the retry path with the matching demo replay type set.
			SetPhase(GamePhase.RETRY_FROM_READY_GO);
			break;
		}

		default:
			break;
		}
	}
	
	protected void UpdateGamePlay() {
	}

	protected void UpdateScoreAttackResult() {
		// no impl.
	}
	
	protected void UpdateAdventureResult() {
	}
	
	/// <summary>
	/// Only disables the result camera; the next step comes from later notifications.
	/// </summary>
	public void OnAdventureResultEnd() {
		// リザルトカメラを無効にする.
		SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.RESULT, false);
	}

	/// <summary>
	/// Decides what follows a game or a result. A replay goes to OnDemoPlayEnd. Adventure with
	/// RestartPoint COURCE_START moves through the area's course table, and any other adventure
	/// restart point retries. Score attack always retries, with COURCE_START turned into SETTING.
	/// </summary>
	public void OnResultEnd() {
		// リザルトカメラを無効にする.
		SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.RESULT, false);
		
		// デモの終了確認.
		if (Singleton<Property>.Instance.ReplayParam.IsReplayMode())
		{
			OnDemoPlayEnd();
			return;
		}

		if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.ADVENTURE) {
			// アドベンチャーモードかつ、再挑戦(コース初めから)のときは、
			// ゲームの続きからリトライさせる.
			if (Singleton<Property>.Instance.GameSetting.RestartPoint == Property.GameSettingParam.RestartType.COURCE_START) {
				GameTuningParam tuningParam = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
				
				// アドベンチャー中はselectCourceにセットしてあるcourceIdを使う.
				// 現在セットされているIDがエリア終了のあるコースならエリア選択へ.
				// エリア終了がない場合、次のコースのスタート設定になる.
				// （ゲーム終了がある場合はエリア終了のために、条件分岐させ、一つ進める）
				int courceId = Singleton<Property>.Instance.GameSetting.AdventureSetting.GetCourceId();
				GameTuningParamCource tuningParamCource = tuningParam.GetTuningParamCource(courceId);
				// Courses of the finished course's adventure area, in table order.
				GameTuningParamCource[] courceTable = tuningParam.GetTuningParamCourceTableOfAdvArea(tuningParamCource.advAreaId);
				// Stays -1 if the course is not found in its area's table.
				int courceIndex = -1;
				for (int i=0; i<courceTable.Length; i++) {
					if (courceTable[i].courceId == courceId) {
						courceIndex = i;
						break;
					}
				}
				// クリアした際は、次のエリア表示のためにカウントアップする.
				int advCourceIndex = (GameFramework.Instance.GetGameResult() == GameFramework.GameResult.CLEARED ? (courceIndex + 1) : courceIndex);

				// 最終エリアの最終コース、又はインデックスが見取らない値のとき.
				if (courceIndex < 0 || courceIndex >= courceTable.Length - 1) {
					// アドベンチャーモードのボスコース攻略時.
					// クエスト通知を受けてのキャリーオーバーで鍵が出現しているので、ここで再挑々をさせる.
					GameRecords.AdvParam advParam = Singleton<QuestController>.Instance.GetGameRecords().GetAdvParam(courceId);
					// Reached for the last course of an area or an unfound course, e.g. index 4 in
					// a 5-course table. With ClearCount 0, continuous play is switched off and
					// area 0 returns to the main menu, while any other area returns to course
					// select.
					if (Singleton<Property>.Instance.MiscData.ClearCount == 0)
					{
						// ストーリモード初回クリア時、ボスコースをクリアしたところで、１周クリアと判定されてしまうので、ここで個別に処理
						Singleton<Property>.Instance.GameSetting.AdventureSetting.SetContinuousPlay(false);
						if (tuningParamCource.advAreaId == 0)
						{
							SetPhase(GamePhase.RETURN_TO_MAINMENU);
						}
						else
						{
							SetPhase(GamePhase.RETURN_TO_COURCE_SELECT);
						}
					}
					else if(tuningParamCource.advAreaId == 7 || tuningParamCource.advAreaId == 1)
					{
						// Areas 7 and 1 also end continuous play and return to course select.
						Singleton<Property>.Instance.GameSetting.AdventureSetting.SetContinuousPlay(false);
						
						SetPhase(GamePhase.RETURN_TO_COURCE_SELECT);
					}
					else
					{
						// 一つエリアを進めてみる.
						GameTuningParamCource[] newTuningParamCourceTable = tuningParam.GetTuningParamCourceTableOfAdvArea(tuningParamCource.advAreaId + 1);
						// Otherwise moves to the first course of area advAreaId + 1 and restarts
						// from the setting screen.
						Singleton<Property>.Instance.GameSetting.GetGameModeSetting().SetCourceId(newTuningParamCourceTable[0].courceId);
						Singleton<Property>.Instance.GameSetting.RestartPoint = Property.GameSettingParam.RestartType.SETTING;
						// ストーリーモードの進行が、前回プレイ選択、としてアドベンチャーに持ち込まれていることがある
						if(Singleton<Property>.Instance.GameSetting.AdventureSetting.IsContinuousPlay() == false)
						{
							// Without continuous play, difficulty is chosen again. For an
							// uncleared next course, a last selected difficulty of 0 sets
							// difficulty 0 with practice on (off in the area-6 case checked
							// below), and n above 0 sets difficulty n - 1 with practice off. If
							// the next course has been cleared, the finished course's record
							// difficulty minus 1 is used.
							GameRecords.AdvParam oAdvParam = Singleton<QuestController>.Instance.GetGameRecords().GetAdvParam(newTuningParamCourceTable[0].courceId);
							if (oAdvParam.ClearCount == 0)
							{
								OptionRecords oRecord = Framework.Instance.currentUserProfile.saveProperty.GetOptionRecords();
								int nLastDifficulty = oRecord.MemoryOption.LastSelectDifficult;
								if (nLastDifficulty == 0)
								{
									GameTuningParamCource param = tuningParam.GetTuningParamCource(newTuningParamCourceTable[0].courceId);
									// BossCourseモードの場合かつチュートリアルモードEasyの場合にはチャレンジ表示が無いので、プラクティスに戻す.
									if(tuningParamCource.advAreaId == 6 && param != null && param.gameRule == 2001)
									{
										Singleton<Property>.Instance.GameSetting.AdventureSetting.SetPractice(false);
									}
									else
									{
										Singleton<Property>.Instance.GameSetting.AdventureSetting.SetPractice(true);
									}
									Singleton<Property>.Instance.GameSetting.AdventureSetting.SetDifficulty(0);
								}
								else
								{
									Singleton<Property>.Instance.GameSetting.AdventureSetting.SetPractice(false);
									Singleton<Property>.Instance.GameSetting.AdventureSetting.SetDifficulty(nLastDifficulty - 1);
								}
							}
							else
							{
								Singleton<Property>.Instance.GameSetting.AdventureSetting.SetDifficulty(advParam.Difficulty - 1);
							}
						}
						// Remembers the new course as last selected: the tutorial slot when the
						// finished course is in area 0 or 1, the adventure slot otherwise.
						OptionRecords.Memory oMemory = Framework.Instance.currentUserProfile.saveProperty.GetOptionRecords().MemoryOption;
						if(tuningParamCource.advAreaId == 0 || tuningParamCource.advAreaId == 1)
						{
							oMemory.LastSelectTutorialCourseID = newTuningParamCourceTable[0].courceId;
						}
						else
						{
							oMemory.LastSelectAdventureCourseID = newTuningParamCourceTable[0].courceId;
						}
						SetPhase(GamePhase.RETRY_FROM_READY_GO);
					}
				}
				else {
					// Next course in the same area; if it is locked, the player returns to course
					// select instead.
					GameTuningParamCource nextCourceParam = courceTable[advCourceIndex];
					if (nextCourceParam.IsUnlock() == false) {
						// 鍵が開いていない: エリア選択へ戻る.
						SetPhase(GamePhase.RETURN_TO_COURCE_SELECT);
					}
					else {
						// ボス戦の場合は、フラグを立てて継続状態へ.
						if (nextCourceParam.GetGameRule() == Property.GameSettingParam.GameRule.BOSS) {
							// Only a BOSS next course turns continuous play on; other courses
							// leave the setting as it was.
							Singleton<Property>.Instance.GameSetting.AdventureSetting.SetContinuousPlay(true);
						}
						
						OptionRecords.Memory oMemory = Framework.Instance.currentUserProfile.saveProperty.GetOptionRecords().MemoryOption;
						if(tuningParamCource.advAreaId == 0 || tuningParamCource.advAreaId == 1)
						{
							oMemory.LastSelectTutorialCourseID = nextCourceParam.courceId;
						}
						else
						{
							oMemory.LastSelectAdventureCourseID = nextCourceParam.courceId;
						}

						Singleton<Property>.Instance.GameSetting.GetGameModeSetting().SetCourceId(nextCourceParam.courceId);
						Singleton<Property>.Instance.GameSetting.RestartPoint = Property.GameSettingParam.RestartType.SETTING;
						SetPhase(GamePhase.RETRY_FROM_READY_GO);
					}
				}
			}
			
			// ゲーム続行（ゲームの途中でとまった場合と、コース選択後にコースのスタートから始める場合）.
			else {
				// Any other restart point retries unchanged.
				SetPhase(GamePhase.RETRY_FROM_READY_GO);
			}
		}
		else {
			// スコアアタックモードの場合は、問答無用でリトライさせる.
			if (Singleton<Property>.Instance.GameSetting.RestartPoint == Property.GameSettingParam.RestartType.COURCE_START) {
				Singleton<Property>.Instance.GameSetting.RestartPoint = Property.GameSettingParam.RestartType.SETTING;
			}
			SetPhase(GamePhase.RETRY_FROM_READY_GO);
		}
	}
	
	/// <summary>
	/// Marks the replay finished, which TermWait uses to clear the replay type, then picks the
	/// exit. Attract demo goes to the title and ranking board replays go to the ranking board.
	/// Score attack and demo replays retry from the setting screen, and any other type retries with
	/// COURCE_START turned into SETTING.
	/// </summary>
	private void OnDemoPlayEnd()
	{
		// 終了したフラグを立てる.
		Singleton<Property>.Instance.ReplayParam.IsReplayEnd = true;
		
		Property.ReplayParamData.ReplayType replayType = Singleton<Property>.Instance.ReplayParam.ReplayModeType;
		switch (replayType)
		{
			case Property.ReplayParamData.ReplayType.ATRACT_DEMO:
				// タイトルに遷移させる.
				SetPhase(GamePhase.RETURN_TO_TITLE);
				break;
				
			case Property.ReplayParamData.ReplayType.RANKINGBOARD:
			case Property.ReplayParamData.ReplayType.RANKINGBOARD_EXIT:			
				// ランキングボードキャラ選択に遷移させる.
				SetPhase(GamePhase.RETURN_TO_RANKINGBOARD);
				break;
			
			case Property.ReplayParamData.ReplayType.SCORE_ATTACK:
			case Property.ReplayParamData.ReplayType.SCORE_ATTACK_EXIT:			// ランキングボードスコアアタック.
			case Property.ReplayParamData.ReplayType.ADV_DEMO:					// アドベンチャーデモ.
			case Property.ReplayParamData.ReplayType.SA_DEMO:					// スコアアタックデモ.
				Singleton<Property>.Instance.GameSetting.RestartPoint = Property.GameSettingParam.RestartType.SETTING;
				SetPhase(GamePhase.RETRY_FROM_READY_GO);
				break;
				
			default:
				if (Singleton<Property>.Instance.GameSetting.RestartPoint == Property.GameSettingParam.RestartType.COURCE_START)
				{
					Singleton<Property>.Instance.GameSetting.RestartPoint = Property.GameSettingParam.RestartType.SETTING;
				}
				SetPhase(GamePhase.RETRY_FROM_READY_GO);
				break;
		}
	}
	
	/// <summary>
	/// Only records the request; UpdatePause acts on it during a later Active frame. Other event
	/// types are ignored.
	/// </summary>
	public void OnSystemEvent(GaltaRio.SystemEventType type) {
		switch (type) {
		case GaltaRio.SystemEventType.Suspend:
			UnityEngine.Debug.Log("Suspend");
			_suspendFlag = SuspendFlag.RequestSuspend;
			break;
			
		case GaltaRio.SystemEventType.Resume:
			UnityEngine.Debug.Log("Resume");
			_suspendFlag = SuspendFlag.RequestResume;
			break;
			
		default:
			break;
		}
	}
	
	/// <summary>
	/// Polled every frame in QUIT_GAME while Active. Once GameFramework reports the quit complete,
	/// teardown starts, and TermGameFramework moves _state to TermBegin, so it starts only once.
	/// The callback assigns NONE directly, overriding any destination set earlier.
	/// </summary>
	private void UpdateQuit() {
		// 終了処理中.
		if (_state == StateType.Active) {
			if (GameFramework.Instance.IsCompleteQuit()) {
				// 終了処理が完了した.

				// ユニティロゴ表示だと、上画面が真っ暗になったときに目立つので、非表示しておく.
				SingletonMonoBehaviour<UI.UIUtility>.Instance.SetShowWait(false);

				// 事前処理を行う.
				TermGameFramework(() => {
					// モード作成しない.（タイトルもメインメニューもセーブしているので、次への橋渡しは必要ない.）
					_nextMode = NextMode.NONE;
					StartMenuSkybox();
				});
			}
		}
	}
	
	//--------------
	// ゲームフレームワーク終了.

	// 終了して、ゲーム終了処理前に行う処理.
	private void TermGameFramework(System.Action cbEndTerm = null) {
		// 事前処理中に遷移させる.
		_state = StateType.TermBegin;
		// Holds Update's TermBegin stage until the coroutine clears this flag at its end.
		_bTermingGameFW = true;
		StartCoroutine(TermGameFrameworkCoroutine(cbEndTerm));
	}

	/// <summary>
	/// Tears the game down in a fixed order with waits between steps: 0.1 s at the start, 0.04 s
	/// after most steps and 0.1 s after the character models. Each step is wrapped in
	/// GameVersionDisplay BeginState/EndState. Cameras go first, then the HUD, fireworks, effects,
	/// lights, camera director, game objects, map and character models. The callback runs last, and
	/// only then is the flag cleared.
	/// </summary>
	private IEnumerator TermGameFrameworkCoroutine(System.Action cbEndTerm = null) {
		yield return new WaitForSeconds(0.1f);

		// Captured here and used throughout; the instance itself is deleted later in TermWait.
		GameFramework gameFW = GameFramework.Instance;
		
		// ゲームカメラを無効にする.
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.GameFW_Term_DisableInGameCamera);
		SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.OFFSCREEN_FLOOR, false);
		SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.OFFSCREEN_MAZE, false);
		SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.TUNNEL, false);
		SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.MAZE, false);
		SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.CHARA, false);
		SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.GAME_TOP, false);
		yield return new WaitForSeconds(0.04f);
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.GameFW_Term_DisableInGameCamera);
		
		// HUD reference is dropped before release, destroy and unload, so code that checks
		// _displayControll skips the HUD from here on.
		if (_displayControll != null) {
			SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.GameFW_Term_DisplayGame);
			_displayControll.IsShow = false;
			_displayControll = null;
			DisplayGame.ReleaseDisplayGame();
			yield return new WaitForSeconds(0.04f);
			DisplayGame.DestroyDisplayGame();
			yield return new WaitForSeconds(0.04f);
			// Waits for the HUD unload coroutine to finish before the next step.
			yield return StartCoroutine(DisplayGame.UnloadDisplayGames());
			yield return new WaitForSeconds(0.04f);
			SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.GameFW_Term_DisplayGame);
		}
		
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.GameFW_Term_EndAdvClearFireworks);
		gameFW.EndAdvClearFireworks();
		yield return new WaitForSeconds(0.04f);
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.GameFW_Term_EndAdvClearFireworks);
		
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.GameFW_Term_EffectGenerator);
		Singleton<EffectGenerator>.Instance.Term();
		yield return new WaitForSeconds(0.04f);
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.GameFW_Term_EffectGenerator);
		
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.GameFW_Term_EffectResource);
		Singleton<EffectResource>.Instance.ReleaseGameEffect();
		yield return new WaitForSeconds(0.04f);
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.GameFW_Term_EffectResource);
		
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.GameFW_Term_LightManager);
		SingletonMonoBehaviour<LightManager>.Instance.TermGame();
		yield return new WaitForSeconds(0.04f);
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.GameFW_Term_LightManager);

		SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.GameFW_Term_CameraManager);
		SingletonMonoBehaviour<CameraManager>.Instance.GameDirector.ReturnInitialGameMode();
		yield return new WaitForSeconds(0.04f);
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.GameFW_Term_CameraManager);
		
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.GameFW_Term_GameObjectController);
		gameFW.GetGameObjectController().Term();
		yield return new WaitForSeconds(0.04f);
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.GameFW_Term_GameObjectController);
		
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.GameFW_Term_MapFramework);
		gameFW.GetMapFramework().Term();
		yield return new WaitForSeconds(0.04f);
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.GameFW_Term_MapFramework);
		
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.GameFW_Term_CharaModelManager);
		Singleton<CharacterModelManager>.Instance.DestroyMapObject();
		Singleton<CharacterModelManager>.Instance.RelasePool();
		yield return new WaitForSeconds(0.1f);
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.GameFW_Term_CharaModelManager);

		SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.GameFW_Term_EndCallback);
		// Callback sets _nextMode and the skybox request before the flag is cleared, so
		// DestoryTunnel and TermWait see them.
		if (cbEndTerm != null) {
			cbEndTerm();
		}
		_bTermingGameFW = false;
		SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.GameFW_Term_EndCallback);
	}
}
