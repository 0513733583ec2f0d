/*
 * Holds the flags for one game rule and says which score types that rule counts. scoreType 1
 * limits scoring to cookies, 2 limits it to ghosts, and any other value allows all.
 */
using System;

[Serializable]
public class GameTuningParamGameRule
{
	public GamePlayScore.ScoreType GetEnableScoreType()
	{
		GamePlayScore.ScoreType result = GamePlayScore.ScoreType.All;
		if (this.scoreType != 1)
		{
			if (this.scoreType == 2)
			{
				result = GamePlayScore.ScoreType.Ghost;
			}
		}
		else
		{
			result = GamePlayScore.ScoreType.Cookie;
		}
		return result;
	}

	/// <summary>
	/// Returns true when the enabled type and the argument share any flag bit. A combined argument
	/// therefore passes if any one of its types is enabled.
	/// </summary>
	public bool IsEnableScore(GamePlayScore.ScoreType scoreType)
	{
		return (this.GetEnableScoreType() & scoreType) != 0;
	}

	[Tag(Comment = "ゲームルールID")]
	public int gameRule;

	[Tag(Comment = "スコア獲得タイプ(0:通常、1:クッキースコアのみ、2:ゴーストスコアのみ)")]
	public int scoreType;

	[Tag(Comment = "タイムオーバー時ボス出現")]
	public bool isBossForTimeOver;

	[Tag(Comment = "コースの最後のフルーツを食べたらクリアにする")]
	public bool isClearByEatLastFruit;

	[Tag(Comment = "ノルマスコアを達成したらクリアにする ")]
	public bool isClearByGoalScore;

	[Tag(Comment = "マップをループするか")]
	public bool isLoopMap;

	[Tag(Comment = "面ごとのタイマー有効")]
	public bool isMapTimer;

	[Tag(Comment = "残機ボーナス有効")]
	public bool isEnableZankiBonus;

	[Tag(Comment = "残ボムボーナス有効")]
	public bool isEnableZanBombBonus;

	[Tag(Comment = "フルーツ出現時にクッキーを消すか")]
	public bool isHideCookieByAppearFruit;

	[Tag(Comment = "3D連続食い中はタイマーを止める")]
	public bool isStopDuringSerialEat3D;

	[Tag(Comment = "面更新中はタイマーを止める")]
	public bool isStopDuringMoveMap;

	/// <summary>
	/// Unlike the other flags, this one defaults to true.
	/// </summary>
	[Tag(Comment = "クッキールート表示")]
	public bool isShowGhostPass = true;
}
