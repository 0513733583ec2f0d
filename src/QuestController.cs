/*
 * Tracks the mission or rating rule of one play and turns the outcome into stars and saved
 * records. StartMission clears the old state and stores the rule and three goal values. For a
 * mission ID of zero or more it also builds a script VM, seeds it with the ghost, train-leader and
 * boss-maze counts, and initialises the matching goal; StartCheck then starts the timer. The
 * static Notify methods queue events in a shared QuestNotify, and Update forwards them to the VM
 * each frame. CheckMission and GetResult read the goal; the Store methods write values and stars
 * to the save records.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using PCE2;
using PCL;

/// <summary>
/// ミッションコントローラ.
/// </summary>
class QuestController : Singleton<QuestController> {
	/// <summary>
	/// The success values are 0 and 1, while the failure states are negative.
	/// </summary>
	public enum CheckRet {
		CONTINUE = 0,
		SUCCEED,
		FAILURE = -1,
		NOT_WORKING = -2,
	}
	public enum SleepingState {
		SLEEP,
		AWAKE,
	}
	/// <summary>
	/// Filled by LoadMissionData and searched by FindMissionGoal.
	/// </summary>
	private XMLScript.MissionGoal[] _missionGoalsTbl;
	private XMLScript.MissionGoal _curMissionGoal;
	private XMLScript.ScriptVM _curMissionCtx = null;
	private bool _isWorking;
	private PCE2.CountTimer _timer;
	/// <summary>
	/// -1 means no mission; IsMission tests for zero or more.
	/// </summary>
	private int _missionGoalId = -1;
	/// <summary>
	/// Copied from the goal's Index by CheckMission while the goal is running or met, and reset to
	/// 0 by StartMission.
	/// </summary>
	private int _expressionIndex;
	public enum ReceivedRule {
		NONE = 0,
		SCORE,
		TIME,
		BOSS,
	}
	private ReceivedRule _ruleId;
	/// <summary>
	/// Three thresholds, one per star level; StartMission fills them and CancelMission zeroes them.
	/// </summary>
	private int[] _goalValueTbl;
	/// <summary>
	/// Static so the static Notify methods can reach it; it is created in the constructor.
	/// </summary>
	private static QuestNotify _questNotify = null;
	/// <summary>
	/// The saved stars and value for the course, read at StartMission.
	/// </summary>
	private int _beforeStarNum;
	/// <summary>
	/// This play's stars and value, set by the Store methods.
	/// </summary>
	private int _lastGainedStarNum;
	private long _beforeValue;
	private long _lastValue;
	/// <summary>
	/// The value returned by the records update when a result is stored.
	/// </summary>
	private long _prevValue;

	/// <summary>
	/// コントローラコンストラクタ.
	/// </summary>
	public QuestController() {
		_questNotify = new QuestNotify();
		_goalValueTbl = new int[3];
		_timer = new PCE2.CountTimer(false);
	}

	/// <summary>
	/// 指定したIDのミッション目標を返す.
	/// </summary>
	/// <returns>ミッション目標.</returns>
	/// <param name="id">ID.</param>
	public XMLScript.MissionGoal FindMissionGoal(int id) {
		// LoadMissionData must have run first, because Array.FindIndex rejects a null array. An ID
		// that no goal has gives null.
		int indx = Array.FindIndex(_missionGoalsTbl, (m) => m.ID == id);

		var missionGoal = (indx >= 0) ? _missionGoalsTbl[indx] : null;
		return missionGoal;
	}

	/// <summary>
	/// ミッション管理のワーキングフラグを取得する.
	/// </summary>
	/// <returns>true/false.</returns>
	public bool IsWorking() {
		return _isWorking;
	}

	/// <summary>
	/// 評価ルールIDを取得する.
	/// </summary>
	/// <returns>評価ルールID.</returns>
	public ReceivedRule GetRuleId() {
		return _ruleId;
	}

	/// <summary>
	/// ミッション有効を取得する.
	/// </summary>
	/// <returns>true/false.</returns>
	public bool IsMission() {
		return _missionGoalId >= 0;
	}

	/// <summary>
	/// ミッション目標を取得する.
	/// </summary>
	/// <returns>ミッション課題.</returns>
	public XMLScript.MissionGoal GetMissionGoal() {
		return _curMissionGoal;
	}

	/// <summary>
	/// 設定目標値を取得する.
	/// </summary>
	/// <param name="index">目標レベル値.</param>
	public int GetGoalValue(int index) {
		// Any index of 3 or more gives 0.
		if (index < _goalValueTbl.Length) {
			return _goalValueTbl[index];
		}
		return 0;
	}

	/// <summary>
	/// リザルト用指標座標取得.
	/// </summary>
	public int GetResult(long value) {
		int resultIndex = 0;

		// In a mission this calls CheckMission, which also refreshes _expressionIndex. Running or
		// met gives that index, and failed or not working gives -1.
		if (IsMission()) {
			var missionComplete = CheckMission();
			switch (missionComplete) {
			case QuestController.CheckRet.NOT_WORKING:
				resultIndex = -1;
				break;
			case QuestController.CheckRet.CONTINUE:
				resultIndex = _expressionIndex;
				break;
			case QuestController.CheckRet.SUCCEED:
				resultIndex = _expressionIndex;
				break;
			case QuestController.CheckRet.FAILURE:
				resultIndex = -1;
				break;
			}
		} else {
			// NONE leaves the result at 0.
			switch (_ruleId) {
			case ReceivedRule.NONE:
				break;
			case ReceivedRule.SCORE:
				// The levels are tested from the top. For example, with goals 1000, 2000 and 3000
				// and a value of 2500, i=2 fails and i=1 passes, giving 2. A value of 500 fails
				// all three and gives -1.
				for (var i = _goalValueTbl.Length - 1; i >= 0; i--) {
					resultIndex = -1;
					if (value >= _goalValueTbl[i]) {
						resultIndex = i + 1;
						break;
					}
				}
				break;
			case ReceivedRule.TIME:
				// Any positive time gives the difficulty plus one, so difficulty 2 gives 3. Zero
				// or less gives -1.
				resultIndex = (value > 0) ? Property.Instance.GameSetting.AdventureSetting.GetDifficulty() + 1 : -1;
				break;
			case ReceivedRule.BOSS:
				for (var i = _goalValueTbl.Length - 1; i >= 0; i--) {
					resultIndex = -1;
					if (value >= _goalValueTbl[i]) {
						resultIndex = i + 1;
						break;
					}
				}
				break;
			}
		}
		return resultIndex;
	}

	/// <summary>
	/// 評価判定の式のインデックスを返す.
	/// </summary>
	/// <returns>indx.</returns>
	public int GetExpressionIndex() {
		return _expressionIndex;
	}

	public int GetBeforeStarNum() {
		return _beforeStarNum;
	}

	public int GetLastGainedStarNum() {
		return _lastGainedStarNum;
	}

	public long GetBeforeValue() {
		return _beforeValue;
	}

	public long GetLastValue() {
		return _lastValue;
	}

	public long GetPrevValue() {
		return _prevValue;
	}

	public GameRecords GetGameRecords() {
		Framework mgr = Framework.Instance;
		return mgr.currentUserProfile.saveProperty.GetGameRecords();
	}

	/// <summary>
	/// Returns 3 for a course without a mission under SCORE, TIME or BOSS, and 1 for a mission
	/// course in area 0 or 1. An unknown course or any other case gives 0.
	/// </summary>
	public int GetRewardStarMaxNum(int courceId) {
		Framework framework = Framework.Instance;
		GameTuningParam gameTuningParam = framework.GetGameTuningParam();
		GameTuningParamCource gameTuningParamCource = gameTuningParam.GetTuningParamCource(courceId);
		if (gameTuningParamCource == null) {
			return 0;
		}

		if (gameTuningParamCource.missionGoalId == -1) {
			switch (gameTuningParamCource.GetGameRule()) {
			case Property.GameSettingParam.GameRule.SCORE:
			case Property.GameSettingParam.GameRule.TIME:
			case Property.GameSettingParam.GameRule.BOSS:
				return 3;
			}
		} else {
			if (gameTuningParamCource.advAreaId == 0) {
				return 1;
			} else if (gameTuningParamCource.advAreaId == 1) {
				return 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Covers the same cases as GetRewardStarMaxNum and also returns the course's star
	/// magnification. It returns false with both outputs at 0 when no case applies.
	/// </summary>
	public bool GetRewardStarMaxNumAndMag(int courceId, out int starMaxNum, out int starMag) {
		Framework framework = Framework.Instance;
		starMaxNum = 0;
		starMag = 0;
		GameTuningParam gameTuningParam = framework.GetGameTuningParam();
		GameTuningParamCource gameTuningParamCource = gameTuningParam.GetTuningParamCource(courceId);
		if (gameTuningParamCource == null) {
			return false;
		}

		if (gameTuningParamCource.missionGoalId == -1) {
			switch (gameTuningParamCource.GetGameRule()) {
			case Property.GameSettingParam.GameRule.SCORE:
				starMaxNum = 3;
				starMag = gameTuningParamCource.starMagnification;
				return true;
			case Property.GameSettingParam.GameRule.TIME:
				starMaxNum = 3;
				starMag = gameTuningParamCource.starMagnification;
				return true;
			case Property.GameSettingParam.GameRule.BOSS:
				starMaxNum = 3;
				starMag = gameTuningParamCource.starMagnification;
				return true;
			}
		} else {
			if (gameTuningParamCource.advAreaId == 0) {
				starMaxNum = 1;
				starMag = gameTuningParamCource.starMagnification;
				return true;
			} else if (gameTuningParamCource.advAreaId == 1) {
				starMaxNum = 1;
				starMag = gameTuningParamCource.starMagnification;
				return true;
			}
		}
		return false;
	}

	public void Init() {
	}

	public void LoadMissionData() {
		_missionGoalsTbl = XMLScript.MissionGoal.XMLLoadTest();
	}

	//----------------------------------------------------------------------
	// 以下、ゲームが使用.
	//----------------------------------------------------------------------

	/// <summary>
	/// 更新毎の処理.
	/// </summary>
	public void Update() {
		// ミッションの通知管理
		if (_curMissionCtx != null) {
			// Queued events reach the VM once per frame. With no mission context they are dropped,
			// so they do not pile up for a later mission.
			_questNotify.Update(_curMissionCtx);
		}
		else {
			_questNotify.ResetNotify();
		}
		// The timer runs only between StartCheck and CancelMission.
		if (_isWorking) {
			_timer.Update();
		}
	}

	/// <summary>
	/// ゲームが参照するメソッド.
	/// </summary>
	public void StartCheck() {
		// These events are only queued, so they reach the VM at the next Update. _ruleId must
		// already be set by StartMission.
		NotifySleepingGhostNum(GameFramework.Instance.GetSleepGhostNum());
		if (this.GetRuleId() == ReceivedRule.BOSS) {
			NotifyBossMazeRest(GameFramework.Instance.GetMapFramework().GetRestMapNum() - 1);
		}
		_isWorking = true;
		_timer.Reset(true);
	}

	/// <summary>
	/// ゲームが参照するメソッド.
	/// </summary>
	/// <param name="ruleId">リザルト評価ルール.</param>
	/// <param name="missionGoalId">ミッション課題ID.</param>
	public void StartMission(Property.GameSettingParam.GameRule ruleId,
							 int missionGoalId, int goalValue1, int goalValue2, int goalValue3) {
		// Cancelling first means nothing from an earlier play survives, including the timer and
		// goal.
		CancelMission();

		// Drops any events queued before this start.
		_questNotify.ResetNotify();

		// Any other rule keeps the NONE set by CancelMission.
		switch (ruleId) {
		case Property.GameSettingParam.GameRule.SCORE:
			_ruleId = ReceivedRule.SCORE;
			break;
		case Property.GameSettingParam.GameRule.TIME:
			_ruleId = ReceivedRule.TIME;
			break;
		case Property.GameSettingParam.GameRule.BOSS:
			_ruleId = ReceivedRule.BOSS;
			break;
		}
		_missionGoalId = missionGoalId;
		_goalValueTbl[0] = goalValue1;
		_goalValueTbl[1] = goalValue2;
		_goalValueTbl[2] = goalValue3;

		int courceId = Property.Instance.GameSetting.GetGameModeSetting().GetCourceId();
		
		if (missionGoalId >= 0) {    // ミッションが有効な場合のみ.
			_curMissionCtx = new XMLScript.ScriptVM();

			GameTuningParamMap tuningParamMap0 = GameFramework.Instance.GetGamePlayInfo().GetTuningParamMap(0);
			int trainNum = tuningParamMap0.GetTrainNum();


			MapFramework mapFramework = GameFramework.Instance.GetMapFramework();
			MapObject mapObject = mapFramework.GetMapObject(0);

			// These go straight to the VM, not through the queue, and before the goal's Init runs.
			_curMissionCtx.sendEvent(new XMLScript.SetSleepingGhostEvent(mapObject._SleepGhostTotal));
			_curMissionCtx.sendEvent(new XMLScript.SetTrainLeaderCountEvent(trainNum));
			// The boss mazes left is the map object count minus one.
			_curMissionCtx.sendEvent(new XMLScript.SetBossMazeRestEvent(GameFramework.Instance.GetMapFramework().GetMapObjectNum() - 1));

			_curMissionGoal = FindMissionGoal(missionGoalId);
			// With an unknown ID the goal stays null. CheckMission then reports NOT_WORKING, while
			// IsMission still returns true.
			if (_curMissionGoal != null) {
				_curMissionGoal.Init(_curMissionCtx);
			}
		}

		GameRecords.AdvParam advParam = Singleton<QuestController>.Instance.GetGameRecords().GetAdvParam(courceId);
		// With no saved record, the before values keep what an earlier play stored.
		if (advParam != null) {
			this._beforeStarNum = advParam.GainedStarNum;
			this._beforeValue = advParam.Value;
		}
		// This play's results start at 0 and are filled by the Store methods.
		this._lastGainedStarNum = 0;
		this._lastValue = 0;
		this._prevValue = 0;
		this._expressionIndex = 0;
	}

	public void CancelMission() {
		_ruleId = ReceivedRule.NONE;
		_missionGoalId = -1;
		for (var i = 0; i < _goalValueTbl.Length; i++) {
			_goalValueTbl[i] = 0;
		}
		_curMissionCtx = null;
		_curMissionGoal = null;
		_isWorking = false;
		_timer.Reset(false);
	}

	/// <summary>
	/// 現在の状態が目標条件に近づいているかを判定し、フラグドバックする.
	/// </summary>
	/// <returns>-1:失敗(未達), 0:継続中(条件未達成).! 0:成功（条件達成）</returns>
	public QuestController.CheckRet CheckMission() {
		var timer = _timer.GetTime();
		// A time of 1 or less counts as just started. It gives CONTINUE while working and
		// NOT_WORKING otherwise, never FAILURE.
		if (timer <= 1) {
			// スタート直後はここにくる可能性があり、ミッション失敗にしないように
			// 状況に応じて失敗とNOT_WORKINGの判断が必要.
			return _isWorking ? QuestController.CheckRet.CONTINUE : QuestController.CheckRet.NOT_WORKING;
		}

		if (_curMissionGoal == null) {
			return QuestController.CheckRet.NOT_WORKING;
		}
		// A result of 0 means still running, positive means met and negative means failed.
		int ret = _curMissionGoal.Check(_curMissionCtx);

		if (ret == 0) {
			_expressionIndex = _curMissionGoal.Index;
			// 判定中だが条件未達成時は親クラスのフラグを返す.
			return QuestController.CheckRet.CONTINUE;
		} else if (ret > 0) {
			_expressionIndex = _curMissionGoal.Index;
			// 条件を満たした時点で成功とする.
			return QuestController.CheckRet.SUCCEED;
		}
		return QuestController.CheckRet.FAILURE;
	}

	/// <summary>
	/// Practice plays store nothing and leave the last values unchanged. An unknown course leaves
	/// them at 0. Otherwise the total score is saved as a score-attack record, and _prevValue takes
	/// what the records return.
	/// </summary>
	public void StoreScoreAttackResult() {
		bool isPractice = Property.Instance.GameSetting.GetGameModeSetting().IsPractice();
		if (isPractice) {
			return;
		}

		int courceId = Property.Instance.GameSetting.GetGameModeSetting().GetCourceId();
		
		GameTuningParam gameTuningParam = Framework.Instance.GetGameTuningParam();
		GameTuningParamCource gameTuningParamCource = gameTuningParam.GetTuningParamCource(courceId);

		this._lastGainedStarNum = 0;
		this._lastValue = 0;

		if (gameTuningParamCource == null) {
			return;
		}

		GamePlayInfo gamePlayInfo = GameFramework.Instance.GetGamePlayInfo();

		this._lastValue = gamePlayInfo.ScoreMng.Score.Total;

		GameRecords.SAParam saParam = new GameRecords.SAParam();
		saParam.Set(courceId, this._lastValue);
		this._prevValue = this.GetGameRecords().SetUpdatedSaParam(saParam);
	}


	/// <summary>
	/// Works out this play's value and stars, then saves them as an adventure record when the play
	/// counts as cleared.
	/// </summary>
	public void StoreAdventureResult() {
		int courceId = Property.Instance.GameSetting.GetGameModeSetting().GetCourceId();
		
		GameTuningParam gameTuningParam = Framework.Instance.GetGameTuningParam();
		GameTuningParamCource gameTuningParamCource = gameTuningParam.GetTuningParamCource(courceId);

		bool isPractice = Property.Instance.GameSetting.GetGameModeSetting().IsPractice();
		// Returns early only for a practice play on a known, non-boss course outside areas 0 and
		// 1.
		if (gameTuningParamCource != null && gameTuningParamCource.GetGameRule() != Property.GameSettingParam.GameRule.BOSS
				&& isPractice && gameTuningParamCource.advAreaId != 0 && gameTuningParamCource.advAreaId != 1) {
			return;
		}

		this._lastGainedStarNum = 0;
		this._lastValue = 0;
		int goalNum = 0;
		int rate = 0;
		long value = 0;

		if (gameTuningParamCource == null) {
			return;
		}

		bool isCleared = false;

		GamePlayInfo gamePlayInfo = GameFramework.Instance.GetGamePlayInfo();
		// For a course without a mission, SCORE always counts as cleared and takes its level from
		// GetResult on the total score. TIME takes the difficulty plus one, and BOSS takes
		// GetResult on Zanki.
		if (gameTuningParamCource.missionGoalId == -1) {
			switch (gameTuningParamCource.GetGameRule()) {
			case Property.GameSettingParam.GameRule.SCORE:
				isCleared = true;
				value = gamePlayInfo.ScoreMng.Score.Total;
				goalNum = GetResult(value);
				rate = gameTuningParamCource.starMagnification;
				break;
			case Property.GameSettingParam.GameRule.TIME:
				if (GameFramework.Instance.GetGameResult() == GameFramework.GameResult.CLEARED) {
					isCleared = true;
				}
				value = gamePlayInfo.GetProgressTime(false);
				goalNum = Property.Instance.GameSetting.AdventureSetting.GetDifficulty() + 1;
				rate = gameTuningParamCource.starMagnification;
				break;
			case Property.GameSettingParam.GameRule.BOSS:
				if (GameFramework.Instance.GetGameResult() == GameFramework.GameResult.CLEARED) {
					isCleared = true;
				}
				value = gamePlayInfo.Zanki;
				goalNum = GetResult(value);
				rate = gameTuningParamCource.starMagnification;
				break;
			}
		} else {
			// For a mission course, the value depends on the rule. The level and magnification
			// come from GetRewardStarMaxNumAndMag for areas 0 and 1; other areas give 0.
			if (GameFramework.Instance.GetGameResult() == GameFramework.GameResult.CLEARED) {
				isCleared = true;
			}
			switch (gameTuningParamCource.GetGameRule()) {
			case Property.GameSettingParam.GameRule.BOSS:
				value = gamePlayInfo.Zanki;
				break;
			case Property.GameSettingParam.GameRule.SCORE:
				value = gamePlayInfo.ScoreMng.Score.Total;
				break;
			default:
				value = gamePlayInfo.GetProgressTime(false);
				break;
			}

			if (gameTuningParamCource.advAreaId == 0) {
				int starMaxNum;
				int starMag;
				GetRewardStarMaxNumAndMag(courceId, out starMaxNum,  out starMag);
				goalNum = starMaxNum;
				rate = starMag;
			} else if (gameTuningParamCource.advAreaId == 1) {
				int starMaxNum;
				int starMag;
				GetRewardStarMaxNumAndMag(courceId, out starMaxNum, out starMag);
				goalNum = starMaxNum;
				rate = starMag;
			}
		}

		this._lastValue = value;
		// Stars are given only for a CLEARED result. The magnification is at least 1 and a
		// negative level counts as 0. For example, level 2 with magnification 0 gives 2 stars, and
		// level -1 gives 0.
		if (GameFramework.Instance.GetGameResult() == GameFramework.GameResult.CLEARED) {
			rate = Math.Max(1, rate);
			this._lastGainedStarNum = Math.Max(0, goalNum) * rate;
		}

		// A SCORE course without a mission is saved even when not CLEARED, and then with 0 stars.
		if (isCleared) {
			GameRecords.AdvParam advParam = new GameRecords.AdvParam();
			advParam.Set(courceId, this._lastGainedStarNum, this._lastValue);
			this._prevValue = this.GetGameRecords().SetUpdatedAdvParam(advParam);
		}
	}


	//----------------------------------------------------------------------
	// 通知.
	//----------------------------------------------------------------------

	// Event.Serial = Ex.TAG_GAUGE_MAX
	public static void NotifyGaugeMax() {
		// Each Notify method only queues an event. The event reaches the mission VM at the next
		// Update, and only if a mission context exists then.
		_questNotify.Notify(new XMLScript.GaugeMaxEvent());
	}

	// Event.Serial = Ex.TAG_EAT_FRUIT
	public static void NotifyEatFruit() {
		_questNotify.Notify(new XMLScript.EatFruitEvent());
	}

	// Event.Serial = Ex.TAG_JUMP_UP
	public static void NotifyJumpUp() {
		_questNotify.Notify(new XMLScript.JumpEvent(XMLScript.JumpEvent.Jump.JumpUp));
	}

	// Event.Serial = Ex.TAG_LANDING
	public static void NotifyLanding() {
		_questNotify.Notify(new XMLScript.JumpEvent(XMLScript.JumpEvent.Jump.Landing));
	}

	// Event.Serial = Ex.TAG_TOUCH_GHOST
	public static void NotifyTouchGhost() {
		_questNotify.Notify(new XMLScript.GhostTouchEvent());
	}

	// Event.Serial = Ex.TAG_MAKE_GHOST_ANGRY
	public static void NotifyMakeGhostAngry() {
		_questNotify.Notify(new XMLScript.MakeGhostAngryEvent());
	}

	// Event.Serial = Ex.TAG_TOUCH_ANGRY_GHOST
	public static void NotifyTouchAngryGhost() {
		_questNotify.Notify(new XMLScript.TouchAngryGhostEvent());
	}

	// Event.Serial = Ex.TAG_POS
	public static void NotifyPacmanPosition(int x, int y) {
		_questNotify.Notify(new XMLScript.PositionEvent(x, y));
	}

	// Event.Serial = Ex.TAG_SLEEP_GHOST_SET_NUM
	public static void NotifySleepingGhostNum(int sleepingGhostNum) {
		_questNotify.Notify(new XMLScript.SetSleepingGhostEvent(sleepingGhostNum));
	}

	// Event.Serial = Ex.TAG_SLEEP_GHOST_NUM
	public static void NotifySleepingGhost(SleepingState state) {
		// The cast assumes SLEEP and AWAKE have the same values in both enums.
		_questNotify.Notify(new XMLScript.SleepingGhostEvent((XMLScript.SleepingGhostEvent.SleepingState) state));
	}

	// Event.Serial = Ex.TAG_EAT_POWER_COOKIE
	public static void NotifyEatPowerCookie() {
		_questNotify.Notify(new XMLScript.EatPowerUpEvent());
	}

	// Event.Serial = Ex.TAG_EAT_IJIKE_GHOST
	public static void NotifyEatIjikeGhost() {
		_questNotify.Notify(new XMLScript.EatAfraidGhostEvent());
	}

	// Event.Serial = Ex.TAG_TRAIN_LEADER_NUM
	public static void NotifyTrainLeaderNum(int num) {
		_questNotify.Notify(new XMLScript.SetTrainLeaderCountEvent(num));
	}

	// Event.Serial = Ex.TAG_TRAIN_LEADER_NUM_MINUS
	public static void NotifyEatGhostLeader() {
		_questNotify.Notify(new XMLScript.EatTrainLeaderEvent());
	}

	// Event.Serial = Ex.TAG_EAT_TRAIN_BODY_GHOST
	public static void NotifyEatTrainBodyGhost() {
		_questNotify.Notify(new XMLScript.EatTrainBodyGhostEvent());
	}

	// Event.Serial = Ex.TAG_TRAIN_SPEED
	public static void NotifyTrainSpeed(int speed) {
		_questNotify.Notify(new XMLScript.TrainSpeedEvent(speed));
	}

	// Event.Serial = Ex.TAG_EAT_ITEM_GHOST
	public static void NotifyEatItemGhost() {
		_questNotify.Notify(new XMLScript.EatItemGhostEvent());
	}

	// Event.Serial = Ex.TAG_BOSS_MAZE_REST
	public static void NotifyBossMazeRest(int rest) {
		_questNotify.Notify(new XMLScript.SetBossMazeRestEvent(rest));
	}

	// Event.Serial = Ex.TAG_EAT_SUPER_POWER_COOKIE
	public static void NotifyEatSuperPowerCookie() {
		_questNotify.Notify(new XMLScript.EatSuperPowerCoockieEvent());
	}

	// Event.Serial = Ex.TAG_MOVE_MAP
	public static void NotifyMoveMap() {
		_questNotify.Notify(new XMLScript.NextStageEvent());
	}

	// Event.Serial = Ex.TAG_USE_BRAKE
	public static void NotifyUseBrake() {
		_questNotify.Notify(new XMLScript.BrakeEvent());
	}

	// Event.Serial = Ex.TAG_SPARK
	public static void NotifySpark() {
		_questNotify.Notify(new XMLScript.SparkEvent());
	}

	// Event.Serial = Ex.TAG_INCREASE_BOMB
	public static void NotifyIncreaseBomb() {
		_questNotify.Notify(new XMLScript.IncreaseBomEvent());
	}

	// Event.Serial = Ex.TAG_SCORE_DOWN
	public static void NotifyScoreDown() {
		_questNotify.Notify(new XMLScript.ScoreDownEvent());
	}

	// Event.Serial = Ex.TAG_SCORE_500
	public static void NotifyScore500() {
		_questNotify.Notify(new XMLScript.Score500Event());
	}

	// Event.Serial = Ex.DEC_REMAINING_PACMAN
	public static void NotifyEatPacmanOnMap() {
		_questNotify.Notify(new XMLScript.DecRemainingPacmanEvent());
	}

	// Event.Serial = Ex.TAG_REMAINING_PACMAN
	public static void NotifyRemainingPacmanNum(int num) {
		_questNotify.Notify(new XMLScript.SetRemainingPacmanEvent(num));
	}

	// Event.Serial = Ex.TAG_STOCK_PACMAN
	public static void NotifyStockPacmanNum(int num) {
		_questNotify.Notify(new XMLScript.SetStockCountEvent(num));
	}

	// Event.Serial = Ex.TAG_INC_TRAIN_LENGTH
	public static void NotifyIncrimentTrainLength() {
		_questNotify.Notify(new XMLScript.IncTrainLengthEvent());
	}

	// Event.Serial = Ex.TAG_INDIGATOR_TIMEOUT
	public static void NotifyIndigatorTimeout() {
		_questNotify.Notify(new XMLScript.IndicatorTimeOut());
	}
}
