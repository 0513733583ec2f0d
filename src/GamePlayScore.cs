/*
 * Keeps the running score of one play, split by category and summed into a total. It also tracks
 * cookie, ghost and train combo counters, extra-life thresholds, per-map clear times and bomb jump
 * counts, and two score logs. Game events arrive through the Notify methods, which compute a bonus
 * from tuning values, zero it when the current rule disables that category, pass it to AddScore,
 * and then inform the HUD. AddScore updates the category and total and calls CheckExtend, which
 * may send an extend notification to the framework. Init must run first, because Reset reads
 * course tuning and saved records through the parent play info.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// スコア担当
/// </summary>
public class GamePlayScore
{
	/// <summary>
	/// Flag values, but AddScore matches only single flags, so a combined value such as All adds to
	/// Total alone.
	/// </summary>
	[System.FlagsAttribute]
	public enum ScoreType : int
	{
		None		= 0,
		Cookie		= 1 << 0,
		Fruit		= 1 << 1,
		Ghost		= 1 << 2,
		Zanki		= 1 << 3,
		BombStock	= 1 << 4,
		Time		= 1 << 5,
		All			= 0xFF,
	}

	public class ScoreInfo{

		public ScoreInfo()
		{
			Reset();
		}

		public void Reset()
		{
			Cookie=0;
			Fruit=0;
			Ghost=0;
			Zanki=0;
			BombStock=0;
			Time=0;
			Total=0;
		}

		/// <summary>
		/// Copies every field, so the destination holds its own values rather than sharing src.
		/// </summary>
		public void Copy( ScoreInfo src )
		{
			Cookie = src.Cookie;
			Fruit = src.Fruit;
			Ghost = src.Ghost;
			Zanki = src.Zanki;
			BombStock = src.BombStock;
			Time = src.Time;
			Total = src.Total;
		}

		public long Cookie	  {get;set;}
		public long Fruit	  {get;set;}
		public long Ghost	  {get;set;}
		public long Zanki	  {get;set;}
		public long BombStock {get;set;}
		public long Time	  {get;set;}
		public long Total	  {get;set;}
	}

	public enum ScoreLogType{
		None,
		SameMoveMap,
		OtherMoveMap,
		Interval
	}

	/// <summary>
	/// A snapshot of the score at a frame; _score is a private instance that SetScoreLog copies
	/// into, so later score changes do not alter stored logs.
	/// </summary>
	public class ScoreLog{

		private int _time;
		private ScoreLogType _type;
		private ScoreInfo _score;

		public ScoreLog()
		{
			Reset();
		}

		/// <summary>
		/// Converts the stored frame count to seconds by dividing by the frame rate.
		/// </summary>
		public float GetLogTime(){
			return _time / GlobalTimer.GetFramePerSec();
		}

		public int GetLogTimeFrame(){
			return _time;
		}

		public ScoreLogType GetLogType()
		{
			return _type;
		}

		public ScoreInfo GetScoreInfo()
		{
			return _score;
		}

		public void SetScoreLog( int logTime, ScoreLogType logType, ScoreInfo scoreInfo )
		{
			_time = logTime;
			_type = logType;
			_score.Copy( scoreInfo );
		}

		public void Reset()
		{
			_time = 0;
			_type = ScoreLogType.None;
			_score = new ScoreInfo();
		}
	}

	private GamePlayInfo	_parentPlayInfo;
	private	ScoreInfo		_score = new ScoreInfo();
	private long			_highScore;
	private	int             _cookieCombo ;
	private	int				_ghostCombo ;
	private	int             _trainCombo ;
	private	long            _extendScore ;
	private	int             _lastGhostComboBonusTime ;
	/// <summary>
	/// Spacing in frames of the time-based log; NotifyRecordScore keeps only frames that are a
	/// multiple of it.
	/// </summary>
	private static int		LogRecordInterval = 60;
	private	List<ScoreLog>	_scoreLogByTime		= new List<ScoreLog>(1024);
	private	List<ScoreLog>	_scoreLogByFruit	= new List<ScoreLog>(64);

	private	int				_mapStartTime;
	private	List<int>		_mapClearTime		= new List<int>(128);

	private	int				_mapBombJumpCnt;
	private	List<int>		_mapBombJumpCntList = new List<int>(128);

	private	int				_clearTime;
	private	int				_bestClearTime;
	private	int				_bestClearZanki;

	private	int				_bombJumpCount;
	private	int				_ghostAngryCount;

	/// <summary>
	/// Cookie bonus from before the last combo penalty, held until the next cookie so the HUD can
	/// show the drop; -1 means nothing is pending.
	/// </summary>
	private int				_showCookieComboPenaltyBeforeScore = -1;

	private	GameTuningParam	_tuningParam;
	private	GameTuningParamGhost	_tuningParamGhost;

	public GamePlayScore()
    {
    }

	~GamePlayScore()
	{
	}

	public void Init(GamePlayInfo playInfo, int courceId)
	{
		_parentPlayInfo = playInfo;
		Reset(courceId);
	}

	public void Update()
	{
	}

	/// <summary>
	/// Clears all per-play state, then seeds the targets in two stages: course tuning first, then
	/// saved records, which override it when present.
	/// </summary>
	public void Reset(int courceId)
	{
		Score.Reset();
		_scoreLogByTime.Clear();
		_scoreLogByFruit.Clear();
		ResetCookieCombo();
		ResetGhostCombo ();
		ResetTrainCombo ();
		_extendScore = 0;
		_lastGhostComboBonusTime = 0;
		_showCookieComboPenaltyBeforeScore = -1;
		_bombJumpCount = 0;
		_mapBombJumpCnt = 0;
		_mapBombJumpCntList.Clear();
		_ghostAngryCount = 0;
		_mapStartTime = 0;
		_mapClearTime.Clear();
		_clearTime = 0;
		_highScore = 0;
		_bestClearTime = 54000;
		_bestClearZanki = 0;
		GameTuningParamCource cource = _parentPlayInfo.GetTuningParamCource(courceId);
		if (cource != null)
		{
			if(cource.GetGameMode() == Property.GameSettingParam.GameMode.ADVENTURE)
			{
				if(cource.GetGameRule() == Property.GameSettingParam.GameRule.TIME)
				{
					// In adventure time-rule courses goalValue1 is in seconds; at 60 frames per
					// second, a goal of 90 gives 5400 frames.
					_bestClearTime = cource.goalValue1 * (int)GlobalTimer.GetFramePerSec();
				}else if(cource.GetGameRule() == Property.GameSettingParam.GameRule.BOSS)
				{
					_bestClearZanki = cource.goalValue1;
				}else{
					_highScore = cource.goalValue1;
				}
			}else{
				// Outside adventure mode the course's D rank value becomes the starting high
				// score.
				_highScore = cource.GetRankValue(PCE2.Define.PlayRank.D);
			}
		}

		{
			GameRecords.AdvParam record = Framework.Instance.currentUserProfile.saveProperty.GetGameRecords().GetAdvParam( courceId );
			GameRecords.SAParam sa_param = Framework.Instance.currentUserProfile.saveProperty.GetGameRecords().GetSaParam( courceId );
			// A positive saved adventure value replaces all three targets at once; the saved
			// score-attack score is used only when there is no such value.
			if (record != null && record.Value > 0)
			{
				_highScore	= record.Value;
				_bestClearTime = (int)record.Value;
				_bestClearZanki = (int)record.Value;
			}
			// Endless Score.
			else if ( sa_param != null && 0 < sa_param.Score )
			{
				_highScore = sa_param.Score;
			}
		}
	}

	public void NotifyEatCookie(Vector3 eatPos)
	{
		// The combo is raised before the bonus is computed, so the first cookie of a combo (combo
		// 1) gets the start value.
		AddCookieCombo(1);
		// Each _ScoreCookieAddCount cookies after the first add one step; the divisor is at least
		// 1, so a zero tuning value cannot divide by zero.
		int cookieAddCount = Mathf.Max(0, CookieCombo - 1) / Mathf.Max(1, Tuning._ScoreCookieAddCount);
		int bonus = Tuning._ScoreCookieStart;
		if(cookieAddCount > 0)
		{
			bonus += cookieAddCount * Tuning._ScoreCookieAdd;
			// Once capped, the combo is stepped back so it stops growing. With start 10, add 10, a
			// step every cookie and max 50, combo 5 gives 50; combo 6 would give 60, so it is
			// capped at 50 and the combo returns to 5.
			if(bonus > Tuning._ScoreCookieMax)
			{
				bonus = Tuning._ScoreCookieMax;
				AddCookieCombo(-1);
			}
		}

		if (!PlayInfo.GetTuningParamGameRule().IsEnableScore(ScoreType.Cookie)) {
			bonus = 0;
		}
		AddScore(bonus, ScoreType.Cookie);
		DisplayGame.Controll hudControll = GameFw.GetHudControll();
		if (hudControll != null)
		{
			hudControll.NotifyEatEsa(bonus, GameFw.CalcSlantPos(eatPos), CookieCombo);
			// Shows the pending penalty as a before/after pair with this cookie's bonus, then
			// clears it so it appears only once.
			if(_showCookieComboPenaltyBeforeScore >= 0)
			{
				hudControll.NotifyPenalty(_showCookieComboPenaltyBeforeScore, bonus);
				_showCookieComboPenaltyBeforeScore = -1;
			}
		}
		if (bonus >= Tuning._ScoreCookieMax)
		{
			QuestController.NotifyScore500();
		}
	}

	public void NotifyEatPowerCookie(Vector3 eatPos)
	{
		// Uses the same bonus formula as a normal cookie but leaves the combo unchanged; the cap
		// is applied with Mathf.Min only.
		int cookieAddCount = Mathf.Max(0, CookieCombo - 1) / Mathf.Max(1, Tuning._ScoreCookieAddCount);
		int bonus = Tuning._ScoreCookieStart;
		if(cookieAddCount > 0)
		{
			bonus = Mathf.Min(bonus + cookieAddCount * Tuning._ScoreCookieAdd, Tuning._ScoreCookieMax);
		}

		if (!PlayInfo.GetTuningParamGameRule().IsEnableScore(ScoreType.Cookie)) {
			bonus = 0;
		}
		AddScore(bonus, ScoreType.Cookie);
		DisplayGame.Controll hudControll = GameFw.GetHudControll();
		if (hudControll != null)
		{
			hudControll.NotifyEatPowerEsa(bonus, GameFw.CalcSlantPos(eatPos), CookieCombo);
			if(_showCookieComboPenaltyBeforeScore >= 0)
			{
				hudControll.NotifyPenalty(_showCookieComboPenaltyBeforeScore, bonus);
				_showCookieComboPenaltyBeforeScore = -1;
			}
		}
		if (bonus >= Tuning._ScoreCookieMax)
		{
			QuestController.NotifyScore500();
		}
	}

	public void NotifyEatFruit(Vector3 eatPos)
	{
		int	fruitNum = PlayInfo.FruitNum;
		int bonus = Tuning._ScoreFruitStart;
		// The first fruit gives the start value and each later one adds a step; with start 100,
		// add 200 and three fruits, the bonus is 500.
		if(fruitNum > 1)
		{
			bonus += (fruitNum-1) * Tuning._ScoreFruitAdd;
		}

		if (!PlayInfo.GetTuningParamGameRule().IsEnableScore(ScoreType.Fruit)) {
			bonus = 0;
		}
		AddScore(bonus, ScoreType.Fruit);
		MapObject map = GameFw.GetCurrentMapObj();
		if(map != null)
		{
			// Cookies still left on the map when the fruit is eaten cost combo count through
			// NotifyCookieComboPenalty.
			if(map.GetCookieCnt(true) > 0)
			{
				NotifyCookieComboPenalty(Tuning._ScoreCookieCountPenaltyByLeftover);
			}
		}
		DisplayGame.Controll hudControll = GameFw.GetHudControll();
		if (hudControll != null)
		{
			hudControll.NotifyEatFruit(bonus, GameFw.CalcSlantPos(eatPos));
		}
		// Profile stats are sent only in live play, not while replaying.
		if (!Singleton<Property>.Instance.ReplayParam.IsReplayMode())
		{
			Framework.Instance.currentUserProfile.HeroStats.SendEatFruit();
		}
	}

	public void NotifyEatGhost(bool serial, PCE2.Define.ObjType objType, Vector3 eatPos,bool is3D=false,bool is3DSp=false)
	{
		DisplayGame.Controll hudControll = GameFw.GetHudControll();
		// Eating a leader resets the ghost combo and advances the train combo; its score comes
		// from a four-entry table, so the fifth and later leaders in a row all get
		// _ScoreGhostLeader4.
		if(objType == PCE2.Define.ObjType.GhostLeader)
		{
			ResetGhostCombo();
			AddTrainCombo(1);
			PlayInfo.AddEatGhostLeaderNum(1);

			int trainCombo = TrainCombo;
			if (trainCombo > 0)
			{
				int[] bonus =
				{
					Tuning._ScoreGhostLeader1,
					Tuning._ScoreGhostLeader2,
					Tuning._ScoreGhostLeader3,
					Tuning._ScoreGhostLeader4,
				};
				int score = bonus[Mathf.Clamp(trainCombo - 1, 0, bonus.Length - 1)];
				if (!PlayInfo.GetTuningParamGameRule().IsEnableScore(ScoreType.Ghost)) {
					score = 0;
				}
				AddScore(score,ScoreType.Ghost);
				if (hudControll != null)
				{
					hudControll.NotifyGetBonus(score, GameFw.CalcSlantPos(eatPos));
				}
			}
		}

		// Every ghost, leader included, then gets the ghost combo bonus; after a leader the combo
		// was reset, so it counts as combo 1 and earns the start value.
		PlayInfo.AddEatGhostNum(1);
		AddGhostCombo(1);

		// ゴースト用ボーナス計算
		int ghostCombo = GhostCombo;
		int bonusScore = Tuning._ScoreGhostStart;
		bool isSerialEat = false;
		if (ghostCombo > 1)
		{
			int nowTime = PlayInfo.GetProgressTime(true);

			if (serial)
			{
				isSerialEat = true;
				_lastGhostComboBonusTime = nowTime;
			}else{
				// Without the serial flag, only a minion eaten in a later frame than the last
				// bonus and within _ScoreGhostAddLimitTime of it continues the chain; a second
				// minion on the same frame does not chain.
				if(objType == PCE2.Define.ObjType.Minions &&
				   nowTime > _lastGhostComboBonusTime &&
				   (nowTime - _lastGhostComboBonusTime) < Tuning._ScoreGhostAddLimitTime)
				{
					isSerialEat = true;
					_lastGhostComboBonusTime = nowTime;
				}
			}
		}
		if(isSerialEat) {
			// With start 200, add 200 and max 1600, combo 4 gives 200 + 3 * 200 = 800, while combo
			// 10 is capped at 1600.
			bonusScore = Mathf.Min(bonusScore + (ghostCombo - 1) * Tuning._ScoreGhostAdd, Tuning._ScoreGhostMax);
		}

		if (!PlayInfo.GetTuningParamGameRule().IsEnableScore(ScoreType.Ghost)) {
			bonusScore = 0;
		}
		AddScore(bonusScore, ScoreType.Ghost);
		if(hudControll != null)
		{
			// The HUD eat type varies only for serial eats, and the 3D special case takes priority
			// over plain 3D.
			DisplayGame.Controll.GhostEatType type = DisplayGame.Controll.GhostEatType.NormalEat;
			if(serial)
			{
				if(is3DSp)
				{
					type = DisplayGame.Controll.GhostEatType.SpecialAriSerialEat;
				}else if(is3D)
				{
					type = DisplayGame.Controll.GhostEatType.AirSerialEat;
				}else{
					type = DisplayGame.Controll.GhostEatType.SerialEat;
				}
			}
			hudControll.NotifyEatGhost(type, bonusScore, GameFw.CalcSlantPos(eatPos), GhostCombo);
		}
		if (!Singleton<Property>.Instance.ReplayParam.IsReplayMode())
		{
			Framework.Instance.currentUserProfile.HeroStats.SendEatGhost(1);
		}
	}

	public void NotifyEndSerialEat3DSp(Vector3 pos)
	{
		int bonus = Tuning._ScoreGhostBonusAutoEat;
		if (!PlayInfo.GetTuningParamGameRule().IsEnableScore(ScoreType.Ghost)) {
			bonus = 0;
		}
		AddScore(bonus, ScoreType.Ghost);
		DisplayGame.Controll hudControll = GameFw.GetHudControll();
		if (hudControll != null)
		{
			hudControll.NotifyGetBonus(bonus, GameFw.CalcSlantPos(pos));
		}
	}

	public void NotifyAddZankiBonus(int zankiCountIdx)
	{
		int score = Tuning.GetZankiBonusScore(zankiCountIdx);
		if (!PlayInfo.GetTuningParamGameRule().IsEnableScore(ScoreType.Zanki)) {
			score = 0;
		}
		AddScore(score, ScoreType.Zanki);
	}

	public void NotifyAddBombStockBonus(int bombStockCountIdx)
	{
		int score = Tuning.GetBombStockBonusScore(bombStockCountIdx);
		if (!PlayInfo.GetTuningParamGameRule().IsEnableScore(ScoreType.BombStock)) {
			score = 0;
		}
		AddScore(score, ScoreType.BombStock);
	}

	public void NotifyEndPowerup(int remainTimeSec)
	{
		ResetGhostCombo();
		ResetTrainCombo();
	}

	public void NotifyCookieComboPenalty(int penaltyCnt, bool reset=false)
	{
		// Records the bonus the current combo would earn before lowering it, so the next cookie
		// can show the drop; when reset is set, penaltyCnt is used only for the quest
		// notification.
		int cookieAddCount = Mathf.Max(0, CookieCombo - 1) / Mathf.Max(1, Tuning._ScoreCookieAddCount);
		int bonus = Tuning._ScoreCookieStart;
		if(cookieAddCount > 0)
		{
			bonus = Mathf.Min(bonus + cookieAddCount * Tuning._ScoreCookieAdd, Tuning._ScoreCookieMax);
		}
		_showCookieComboPenaltyBeforeScore = bonus;

		if(reset)
		{
			ResetCookieCombo();
		}else{
			AddCookieCombo(-penaltyCnt);
		}
		// A reset with a zero count does not notify the quest system.
		if(penaltyCnt>0)
		{
			QuestController.NotifyScoreDown();
		}
	}
	public void NotifyMinionCapacityOver(int num)
	{
		// The bonus scales linearly with num; for example, num 3 gives three times
		// _trainMaxBonusScore.
		int bonus = Tuning._trainMaxBonusScore * num;
		if (!PlayInfo.GetTuningParamGameRule().IsEnableScore(ScoreType.Ghost)) {
			bonus = 0;
		}
		AddScore(bonus, ScoreType.Ghost);
	}

	public void NotifyOverrideReplayHighScore( int score )
	{
		// Only replays other than the adventure demo type take the passed score as the high score.
		if ( Singleton<Property>.Instance.ReplayParam.IsReplayMode() &&
			 Singleton<Property>.Instance.ReplayParam.ReplayModeType != Property.ReplayParamData.ReplayType.ADV_DEMO )
		{
			_highScore = score;
		}
	}

	public void NotifyStart()
	{
		PlayInfo.PlayState = GamePlayInfo.State.Playing;
	}

	public void NotifyClear()
	{
		// クリアタイムを保持
		if(Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.ADVENTURE)
		{
			if(Singleton<Property>.Instance.GameSetting.Rule == Property.GameSettingParam.GameRule.TIME)
			{
				_clearTime = PlayInfo.GetProgressTime(false);
				// Keeps the lowest clear time seen, measured against the target seeded in Reset.
				_bestClearTime = _clearTime < _bestClearTime ? _clearTime : _bestClearTime ;
			}
		}
		PlayInfo.PlayState = GamePlayInfo.State.GameEnd;
	}

	public void NotifyStartMap()
	{
		_mapStartTime = PlayInfo.GetProgressTime(false);
		_mapBombJumpCnt = 0;
	}
	public void NotifyClearMap(bool otherMap)
	{
		// Appends this map's duration and bomb jump count at the same index in their lists,
		// restarts both for the next map, and logs the score at the new start time.
		_mapClearTime.Add(PlayInfo.GetProgressTime(false) - _mapStartTime);
		_mapStartTime = PlayInfo.GetProgressTime(false);
		_mapBombJumpCntList.Add(_mapBombJumpCnt);
		_mapBombJumpCnt = 0;
		NotifyRecordScore((otherMap)?ScoreLogType.OtherMoveMap:ScoreLogType.SameMoveMap, _mapStartTime);
	}
	public void NotifyBombJump()
	{
		_bombJumpCount++;
		_mapBombJumpCnt++;
	}
	public void NotifyGhostAngry()
	{
		_ghostAngryCount++;
	}
	public void NotifyEndBossExit()
	{
		// Keeps the higher of the stored value and the lives remaining at boss exit.
		_bestClearZanki = Mathf.Max(_bestClearZanki, PlayInfo.Zanki);
	}

	public void NotifyRecordScore( ScoreLogType logType, int logTime )
	{
		// 時系列のログは、60フレームに一回だけ記録する。
		if (logType == ScoreLogType.Interval)
		{
			// Only frames that are a multiple of LogRecordInterval are logged, such as 0, 60 and
			// 120.
			if (logTime % LogRecordInterval == 0)
			{
				bool new_log = true;
				ScoreLog new_score_log = new ScoreLog();
				new_score_log.SetScoreLog( logTime, logType, _score );
				// 最後のデータが古い場合は更新する。
				if (0 < _scoreLogByTime.Count)
				{
					ScoreLog lastOne = _scoreLogByTime[_scoreLogByTime.Count-1];
					if (lastOne != null)
					{
						// A second call for the same frame overwrites the last entry, so each
						// frame has at most one entry.
						if (lastOne.GetLogTimeFrame() == logTime)
						{
							new_log = false;
							lastOne.SetScoreLog( logTime, logType, _score );
						}
					}
				}
				// 現在のフレームのログが無い場合。
				if (new_log)
				{
					_scoreLogByTime.Add( new_score_log );
				}
			}
		}else
		// マップ移動時のログを記録する。
		if (logType == ScoreLogType.SameMoveMap || logType == ScoreLogType.OtherMoveMap)
		{
			// Map-move entries are always appended, while ScoreLogType.None is not logged at all.
			ScoreLog new_score_log = new ScoreLog();
			new_score_log.SetScoreLog( logTime, logType, _score );

			_scoreLogByFruit.Add( new_score_log );
		}
	}


	/// <summary>
	/// 延命チェック
	/// </summary>
	public bool CheckExtend()
	{
		bool flag = false;
		if (PlayInfo.PlayState == GamePlayInfo.State.Playing)
		{
			// Total must strictly exceed the next threshold, and each success advances it by one
			// step only. With a step of 10000 and a threshold of 0, a total of 10000 returns
			// false, while 10001 returns true and moves the threshold to 10000. A gain that
			// crosses two thresholds gives one extend now and the next on a later call.
			if(_extendScore + TuningGhost._ScoreAddZanki < Score.Total)
			{
				_extendScore += TuningGhost._ScoreAddZanki;
				flag = true;
			}
		}
		return flag;
	}

	/// <summary>
	/// Score加算
	/// </summary>
	private void AddScore(int score, ScoreType type)
	{
		switch (type)
		{
		case ScoreType.Cookie:	Score.Cookie += score; break;
		case ScoreType.Fruit:	Score.Fruit += score; break;
		case ScoreType.Ghost:	Score.Ghost += score; break;
		case ScoreType.Zanki:	Score.Zanki += score; break;
		case ScoreType.Time:	Score.Time += score; break;
		case ScoreType.BombStock:Score.BombStock += score; break;
		default:
			break;
		}

		// Total rises by the score whatever the type, including types the switch ignores.
		Score.Total += score;

		if(CheckExtend())
		{
			// Lives and bomb stock bonuses still advance the extend threshold but send no
			// notification.
			if(type != ScoreType.Zanki && type != ScoreType.BombStock)
			{
				GameFw.Notify(GameFramework.NotifyLabel.EXTEND_PACMAN);
			}
		}
	}

	/// <summary>
	/// コンボカウンタ加算
	/// </summary>
	private void AddCookieCombo(int diff)
	{
		// Combo counters never go below zero, so a penalty larger than the combo leaves 0.
		_cookieCombo = Mathf.Max(0, _cookieCombo + diff);
	}

	/// <summary>
	/// コンボカウンタリセット
	/// </summary>
	private void ResetCookieCombo()
	{
		_cookieCombo = 0;
	}

	private void AddGhostCombo(int diff)
	{
		_ghostCombo = Mathf.Max(0, _ghostCombo + diff);
	}

	private void ResetGhostCombo()
	{
		_ghostCombo = 0;
	}

	private void AddTrainCombo(int diff)
	{
		_trainCombo = Mathf.Max(0, _trainCombo + diff);
	}

	private void ResetTrainCombo()
	{
		_trainCombo = 0;
	}

	public ScoreInfo Score
	{
		get{
			return _score;
		}
	}

	public List<ScoreLog> ScoreLogListByTime
	{
		get{
			// Returns the internal list itself, so changes made by callers affect the stored log.
			return _scoreLogByTime;
		}
	}

	public List<ScoreLog> ScoreLogListByFruit
	{
		get{
			return _scoreLogByFruit;
		}
	}

	public long HighScore
	{
		get{
			return _highScore;
		}
	}

	public int CookieCombo
	{
		get{
			return _cookieCombo;
		}
	}
	public int GhostCombo
	{
		get{
			return _ghostCombo;
		}
	}
	public int TrainCombo
	{
		get{
			return _trainCombo;
		}
	}
	public List<int> ClearTimeList
	{
		get{
			return _mapClearTime;
		}
	}
	public List<int> BombJumpCntList
	{
		get{
			return _mapBombJumpCntList;
		}
	}

	public int ClearTime
	{
		get{
			return _clearTime;
		}
	}
	public int BestClearTime
	{
		get{
			return _bestClearTime;
		}
	}
	public int BestClearZanki
	{
		get{
			return _bestClearZanki;
		}
	}
	public int BombJumpCount
	{
		get{
			return _bombJumpCount;
		}
	}
	public int GhostAngryCount
	{
		get{
			return _ghostAngryCount;
		}
	}


	protected GamePlayInfo PlayInfo
	{
		get{
			return _parentPlayInfo;
		}
	}
	protected GameFramework GameFw
	{
		get{
			// Reached through the play info, so Init must have set it first.
			return PlayInfo.GameFw;
		}
	}
	protected GameTuningParam Tuning
	{
		get{
			// Looked up once and cached for later calls.
			if(_tuningParam == null)
			{
				_tuningParam = Framework.Instance.GetGameTuningParam();
			}
			return _tuningParam;
		}
	}

	protected GameTuningParamGhost TuningGhost
	{
		get{
			if (_tuningParamGhost == null)
			{
				_tuningParamGhost = PlayInfo.GetTuningParamGhost();
			}
			return _tuningParamGhost;
		}
	}

}
