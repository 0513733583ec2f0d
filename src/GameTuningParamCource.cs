/*
 * Holds one course's tuning values and turns its raw integer codes into game enums: mode, rule,
 * score attack mode, BGM length, lives and bombs for each difficulty, and rank from score. Unlock
 * checks combine this course's fields with the player's records from the QuestController singleton
 * and with other courses' settings from the tuning param held by the Framework singleton. Score
 * attack courses unlock by rank on up to two target courses. Adventure boss and tutorial courses
 * unlock once a total from the records reaches unlockValue.
 */
using System;
using UnityEngine;

[Serializable]
public class GameTuningParamCource
{
	/// <summary>
	/// Only 0 and 1 name a mode, and every other gameMode yields NONE, which IsUnlock treats as
	/// unlocked.
	/// </summary>
	public Property.GameSettingParam.GameMode GetGameMode()
	{
		switch (this.gameMode)
		{
		case 0:
			return Property.GameSettingParam.GameMode.SCORE_ATTACK;
		case 1:
			return Property.GameSettingParam.GameMode.ADVENTURE;
		default:
			return Property.GameSettingParam.GameMode.NONE;
		}
	}

	/// <summary>
	/// Reads gameRule in blocks of 1000 by dropping the last three digits. For example, 2005 gives
	/// 2005 - 5 = 2000, so the rule is TIME. The 3000 block gives BOSS, and the 1000 block and
	/// every unmatched block fall back to SCORE.
	/// </summary>
	public Property.GameSettingParam.GameRule GetGameRule()
	{
		int num = this.gameRule - this.gameRule % 1000;
		if (num == 1000)
		{
			return Property.GameSettingParam.GameRule.SCORE;
		}
		if (num == 2000)
		{
			return Property.GameSettingParam.GameRule.TIME;
		}
		if (num != 3000)
		{
			return Property.GameSettingParam.GameRule.SCORE;
		}
		return Property.GameSettingParam.GameRule.BOSS;
	}

	/// <summary>
	/// A course counts as a tutorial only in adventure mode with missionGoalId at 0 or above, so
	/// the default -1 keeps it a normal course.
	/// </summary>
	public bool IsTutorial()
	{
		return this.gameMode == 1 && this.missionGoalId >= 0;
	}

	/// <summary>
	/// Area 0 is read as the tutorial area and area 1 as the training area, and both also require
	/// IsTutorial.
	/// </summary>
	public bool IsAreaTutorial()
	{
		return this.IsTutorial() && this.advAreaId == 0;
	}

	public bool IsAreaTraining()
	{
		return this.IsTutorial() && this.advAreaId == 1;
	}

	/// <summary>
	/// Reads none of this course's fields: the result depends only on isExit and on whether the
	/// global restart point is READY_GO.
	/// </summary>
	public bool IsSkipBossDemo(bool isExit = false)
	{
		return !isExit && Singleton<Property>.Instance.GameSetting.RestartPoint == Property.GameSettingParam.RestartType.READY_GO;
	}

	public bool IsBossAppear()
	{
		return this.GetGameRule() == Property.GameSettingParam.GameRule.BOSS;
	}

	/// <summary>
	/// saRowIdx is cast directly, so rows 0 to 3 map to SingleTrain through Practice and -1 maps to
	/// None. Any other value gives an unnamed enum value.
	/// </summary>
	public GameTuningParamCource.ScoreAttackMode GetScoreAttackMode()
	{
		if (this.GetGameMode() != Property.GameSettingParam.GameMode.SCORE_ATTACK)
		{
			return GameTuningParamCource.ScoreAttackMode.None;
		}
		return (GameTuningParamCource.ScoreAttackMode)this.saRowIdx;
	}

	/// <summary>
	/// Difficulty 1 picks zanki2 and 2 picks zanki3. The default -1, 0 and any other value fall
	/// back to zanki. GetBombStock uses the same mapping.
	/// </summary>
	public int GetZanki(int difficulty = -1)
	{
		int result = this.zanki;
		if (difficulty != 1)
		{
			if (difficulty == 2)
			{
				result = this.zanki3;
			}
		}
		else
		{
			result = this.zanki2;
		}
		return result;
	}

	public int GetBombStock(int difficulty = -1)
	{
		int result = this.bombStockNum;
		if (difficulty != 1)
		{
			if (difficulty == 2)
			{
				result = this.bombStockNum3;
			}
		}
		else
		{
			result = this.bombStockNum2;
		}
		return result;
	}

	public Vector2 GetAdvCourceSelectLayout()
	{
		return new Vector2(this.advSelLayoutX, this.advSelLayoutY);
	}

	/// <summary>
	/// Checks thresholds from S downward and returns the first one the score meets. For example,
	/// with S at 10000 and A at 8000, a score of 9000 gives A. A score below rankValueD gives E
	/// whatever rankValueE holds, and if the thresholds don't fall from S to D, an earlier rank
	/// wins.
	/// </summary>
	public PCE2.Define.PlayRank GetScoreAttackRank(int score)
	{
		if (score >= this.rankValueS)
		{
			return PCE2.Define.PlayRank.S;
		}
		if (score >= this.rankValueA)
		{
			return PCE2.Define.PlayRank.A;
		}
		if (score >= this.rankValueB)
		{
			return PCE2.Define.PlayRank.B;
		}
		if (score >= this.rankValueC)
		{
			return PCE2.Define.PlayRank.C;
		}
		if (score >= this.rankValueD)
		{
			return PCE2.Define.PlayRank.D;
		}
		return PCE2.Define.PlayRank.E;
	}

	/// <summary>
	/// Any rank outside S to E returns 0.
	/// </summary>
	public int GetRankValue(PCE2.Define.PlayRank rank)
	{
		switch (rank)
		{
		case PCE2.Define.PlayRank.S:
			return this.rankValueS;
		case PCE2.Define.PlayRank.A:
			return this.rankValueA;
		case PCE2.Define.PlayRank.B:
			return this.rankValueB;
		case PCE2.Define.PlayRank.C:
			return this.rankValueC;
		case PCE2.Define.PlayRank.D:
			return this.rankValueD;
		case PCE2.Define.PlayRank.E:
			return this.rankValueE;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Score attack courses give 0. Otherwise areas 0 and 1 give a base of 1 and other areas give
	/// 3, and the base is multiplied by starMagnification when that is enabled. For example, area 2
	/// with a magnification of 2 gives 6, and a magnification of 0 gives 0.
	/// </summary>
	public int GetStarNum(bool enableMagnification)
	{
		if (this.GetGameMode() == Property.GameSettingParam.GameMode.SCORE_ATTACK)
		{
			return 0;
		}
		int num = 3;
		if (this.advAreaId == 0 || this.advAreaId == 1)
		{
			num = 1;
		}
		if (enableMagnification)
		{
			num *= this.starMagnification;
		}
		return num;
	}

	/// <summary>
	/// Only 1, 3 and 10 are mapped; 5 and every other value, including 0, fall back to min5.
	/// </summary>
	public PCE2.BgmLengthType GetBgmLengthType()
	{
		PCE2.BgmLengthType result = PCE2.BgmLengthType.min5;
		switch (this.bgmLengthType)
		{
		case 1:
			result = PCE2.BgmLengthType.min1;
			break;
		case 3:
			result = PCE2.BgmLengthType.min3;
			break;
		case 10:
			result = PCE2.BgmLengthType.min10;
			break;
		default:
			result = PCE2.BgmLengthType.min5;
			break;
		}
		return result;
	}

	public int GetBgmStartDelay()
	{
		return this.bgmStartDelay3;
	}

	/// <summary>
	/// Reports whether an unlock condition exists, not whether it is met. Score attack needs a
	/// target course ID of 0 or more. Adventure needs a boss rule or a tutorial, plus unlockValue
	/// above 0. Both modes also need non-null records and tuning param.
	/// </summary>
	public bool IsCheckUnlock()
	{
		bool result = false;
		if (this.GetGameMode() == Property.GameSettingParam.GameMode.SCORE_ATTACK)
		{
			GameRecords gameRecords = Singleton<QuestController>.Instance.GetGameRecords();
			GameTuningParam gameTuningParam = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
			if (gameTuningParam != null && gameRecords != null && (this.unlockTgtCourceId1 >= 0 || this.unlockTgtCourceId2 >= 0))
			{
				result = true;
			}
		}
		else if (this.GetGameMode() == Property.GameSettingParam.GameMode.ADVENTURE)
		{
			GameRecords gameRecords2 = Singleton<QuestController>.Instance.GetGameRecords();
			GameTuningParam gameTuningParam2 = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
			if (gameTuningParam2 != null && gameRecords2 != null && (this.GetGameRule() == Property.GameSettingParam.GameRule.BOSS || this.IsTutorial()) && this.unlockValue > 0)
			{
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Picks the check for the course's mode, and a NONE course skips both checks and counts as
	/// unlocked.
	/// </summary>
	public bool IsUnlock()
	{
		if (this.GetGameMode() == Property.GameSettingParam.GameMode.SCORE_ATTACK)
		{
			return this.IsUnlockScoreAttack();
		}
		return this.GetGameMode() != Property.GameSettingParam.GameMode.ADVENTURE || this.IsUnlockAdventure();
	}

	/// <summary>
	/// Either target alone is enough. A target is met when the rank number earned from its recorded
	/// score is at or below the required one: with S:0 to E:5, a requirement of 1 (A) is met by S
	/// or A. If both target IDs are negative the course is open, but missing records or tuning
	/// param keep it locked.
	/// </summary>
	private bool IsUnlockScoreAttack()
	{
		bool result = false;
		if (this.GetGameMode() == Property.GameSettingParam.GameMode.SCORE_ATTACK)
		{
			GameRecords gameRecords = Singleton<QuestController>.Instance.GetGameRecords();
			GameTuningParam gameTuningParam = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
			if (gameTuningParam != null && gameRecords != null)
			{
				if (this.unlockTgtCourceId1 >= 0)
				{
					// Ranks the recorded score with the target course's own thresholds, not this
					// course's.
					GameTuningParamCource tuningParamCource = gameTuningParam.GetTuningParamCource(this.unlockTgtCourceId1);
					GameRecords.SAParam saParam = gameRecords.GetSaParam(this.unlockTgtCourceId1);
					if ((int)tuningParamCource.GetScoreAttackRank((int)saParam.Score) <= this.unlockTgtCourceRank1)
					{
						result = true;
					}
				}
				if (this.unlockTgtCourceId2 >= 0)
				{
					GameTuningParamCource tuningParamCource2 = gameTuningParam.GetTuningParamCource(this.unlockTgtCourceId2);
					GameRecords.SAParam saParam2 = gameRecords.GetSaParam(this.unlockTgtCourceId2);
					if ((int)tuningParamCource2.GetScoreAttackRank((int)saParam2.Score) <= this.unlockTgtCourceRank2)
					{
						result = true;
					}
				}
				if (this.unlockTgtCourceId1 < 0 && this.unlockTgtCourceId2 < 0)
				{
					result = true;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Boss and tutorial courses unlock once GetTotalStartNum, called with 2 for tutorials and 1
	/// otherwise, reaches unlockValue. The check after it unlocks every other adventure course,
	/// even when records are missing.
	/// </summary>
	private bool IsUnlockAdventure()
	{
		bool result = false;
		if (this.GetGameMode() == Property.GameSettingParam.GameMode.ADVENTURE)
		{
			GameRecords gameRecords = Singleton<QuestController>.Instance.GetGameRecords();
			GameTuningParam gameTuningParam = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
			if (gameTuningParam != null && gameRecords != null)
			{
				int totalStartNum = gameRecords.GetTotalStartNum(gameTuningParam, (!this.IsTutorial()) ? 1 : 2);
				if (totalStartNum >= this.unlockValue)
				{
					result = true;
				}
			}
			if (this.GetGameRule() != Property.GameSettingParam.GameRule.BOSS && !this.IsTutorial())
			{
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Any non-zero enableDemoReplay turns on the lookup by courceId, while 0 returns null without
	/// reaching the Framework singleton.
	/// </summary>
	public DemoRecord GetDemoRecord()
	{
		if (this.enableDemoReplay == 0)
		{
			return null;
		}
		return SingletonMonoBehaviour<Framework>.Instance.GetDemoRecords().GetDemoRecord(this.courceId);
	}

	public bool HasDemoRecord()
	{
		return this.GetDemoRecord() != null;
	}

	[Tag(Comment = "コースID")]
	public int courceId;

	[Tag(Comment = "コースマップID")]
	public int courceMapId;

	[Tag(Comment = "デフォルトキャラスキンテーブルID")]
	public int defCharaSkinTableId;

	[Tag(Comment = "デフォルトメイズスキンテーブルID")]
	public int defMazeSkinTableId;

	[Tag(Comment = "デフォルト最背景スキンテーブルID")]
	public int defBGSkinTableId;

	[Tag(Comment = "デフォルトBGM")]
	public int defBGMId;

	[Tag(Comment = "BGMの長さの種類(1:1min, 3:3min, 5:5min, 10:10min)")]
	public int bgmLengthType;

	[Tag(Comment = "デフォルトカメラID")]
	public int defCameraId;

	[Tag(Comment = "デフォルトボススキンID")]
	public int defBossSkinId;

	[Tag(Comment = "通常ゴースト設定ID")]
	public int ghostId;

	[Tag(Comment = "特殊ゴースト設定ID")]
	public int spGhostId;

	[Tag(Comment = "スペシャルアイテムゴースト設定ID")]
	public int spItemGhostId;

	[Tag(Comment = "開始時残機(☆)")]
	public int zanki;

	[Tag(Comment = "開始時残機(☆☆)")]
	public int zanki2;

	[Tag(Comment = "開始時残機(☆☆☆)")]
	public int zanki3;

	[Tag(Comment = "開始時ボム残弾数(☆)")]
	public int bombStockNum;

	[Tag(Comment = "開始時ボム残弾数(☆☆)")]
	public int bombStockNum2;

	[Tag(Comment = "開始時ボム残弾数(☆☆☆)")]
	public int bombStockNum3;

	[Tag(Comment = "最大ボム残弾数")]
	public int bombStockMax;

	[Tag(Comment = "プレイ時間")]
	public int time;

	[Tag(Comment = "逆転時間に掛ける比率")]
	public float powerUpTimeRate;

	[Tag(Comment = "ゲームモード")]
	public int gameMode;

	[Tag(Comment = "ゲームルール")]
	public int gameRule;

	[Tag(Comment = "☆取得条件値")]
	public int goalValue1;

	[Tag(Comment = "☆☆取得条件値")]
	public int goalValue2;

	[Tag(Comment = "☆☆☆取得条件値")]
	public int goalValue3;

	[Tag(Comment = "☆の獲得倍率")]
	public int starMagnification;

	[Tag(Comment = "ノルマスコア(ノルマスコアを達成したらクリアにするルールの時に使用)")]
	public int goalScore;

	[Tag(Comment = "アドベンチャーコース選択の配置(X)")]
	public float advSelLayoutX;

	[Tag(Comment = "アドベンチャーコース選択の配置(Y)")]
	public float advSelLayoutY;

	[Tag(Comment = "スコアアタックコース選択のサムネイルID")]
	public int saThumbnailId;

	[Tag(Comment = "スコアアタックコース選択のモード名テキストID")]
	public int saModeTextId;

	[Tag(Comment = "コース選択のコース名テキストID")]
	public int courceTextId;

	[Tag(Comment = "スコアアタックコース選択のコース説明文テキストID")]
	public int saDescriptionTextId;

	/// <summary>
	/// Range only shapes the Unity inspector slider for this field.
	/// </summary>
	[Tag(Comment = "スカイボックスパターンの更新間隔（0なら毎大面更新ごとに更新）")]
	[Range(0f, 5f)]
	public int skyboxUpdateInterval;

	[Tag(Comment = "Sランク判定条件値")]
	public int rankValueS;

	[Tag(Comment = "Aランク判定条件値")]
	public int rankValueA;

	[Tag(Comment = "Bランク判定条件値")]
	public int rankValueB;

	[Tag(Comment = "Cランク判定条件値")]
	public int rankValueC;

	[Tag(Comment = "Dランク判定条件値")]
	public int rankValueD;

	[Tag(Comment = "Eランク判定条件値")]
	public int rankValueE;

	[Tag(Comment = "デモリプレイ対応(1:対応, 0:未対応)")]
	public int enableDemoReplay;

	[Tag(Comment = "BGMのスタート遅延時間(フレーム)")]
	public int bgmStartDelay1;

	[Tag(Comment = "BGMのスタート遅延時間(フレーム)")]
	public int bgmStartDelay2;

	[Tag(Comment = "BGMのスタート遅延時間(フレーム)")]
	public int bgmStartDelay3;

	[Tag(Comment = "チュートリアルクリア条件ID")]
	public int missionGoalId = -1;

	/// <summary>
	/// Areas 0 and 1 are read as the tutorial and training areas, and they lower the base star
	/// count to 1.
	/// </summary>
	[Tag(Comment = "アドベンチャーエリアID")]
	public int advAreaId = -1;

	[Tag(Comment = "アドベンチャーエリアサブID")]
	public int advAreaSubId = -1;

	[Tag(Comment = "アドベンチャーコース選択のアイコンID")]
	public int advSelIconId = -1;

	[Tag(Comment = "スコアアタックコース選択の配置(列)")]
	public int saColumnIdx = -1;

	[Tag(Comment = "スコアアタックコース選択の配置(行)")]
	public int saRowIdx = -1;

	/// <summary>
	/// Must be above 0 for IsCheckUnlock to report a condition on a boss or tutorial course.
	/// </summary>
	[Tag(Comment = "アンロックに必要な☆の数(ボス戦限定)")]
	public int unlockValue = -1;

	[Tag(Comment = "アンロックに必要なコースID１")]
	public int unlockTgtCourceId1 = -1;

	/// <summary>
	/// Compared with the target's rank number using &lt;=, so a larger value is a looser
	/// requirement.
	/// </summary>
	[Tag(Comment = "アンロックに必要なコースのクリアランク１(S：0, A：1, B：2, C：3, D：4, E：5)")]
	public int unlockTgtCourceRank1 = -1;

	[Tag(Comment = "アンロックに必要なコースID２")]
	public int unlockTgtCourceId2 = -1;

	[Tag(Comment = "アンロックに必要なコースのクリアランク２(S：0, A：1, B：2, C：3, D：4, E：5)")]
	public int unlockTgtCourceRank2 = -1;

	public enum ScoreAttackMode
	{
		None = -1,
		SingleTrain,
		Main,
		Hell,
		Practice
	}
}
