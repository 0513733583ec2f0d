/*
 * Holds the tuning values for one ghost configuration: hit ranges and post-hit speeds for each
 * ghost kind, train sizes and spacing, ijike train speed changes, angry-ghost behavior, auto-eat
 * camera thresholds and the extra-life score. Two lookups map a count onto one of several numbered
 * fields. GetIjikeTrainSpeedRate chooses by eatTrainNum, and GetTrainGhostNumForSerialEatSpecial
 * chooses by mapTrainNum. Counts outside the handled cases fall back to the base multiple or to 0.
 */
using System;
using UnityEngine;

[Serializable]
public class GameTuningParamGhost
{
	/// <summary>
	/// An eatTrainNum of 1 to 3 picks the matching per-eat multiple and raises it to 0 if it is
	/// negative. For example, _trainSpeedMultipleByEat2 at -0.5 returns 0. Any other count,
	/// including the default 0, returns _ijikeTrainSpeedMultiple unclamped.
	/// </summary>
	public float GetIjikeTrainSpeedRate(int eatTrainNum = 0)
	{
		float result = this._ijikeTrainSpeedMultiple;
		switch (eatTrainNum)
		{
		case 1:
			result = Mathf.Max(this._trainSpeedMultipleByEat1, 0f);
			break;
		case 2:
			result = Mathf.Max(this._trainSpeedMultipleByEat2, 0f);
			break;
		case 3:
			result = Mathf.Max(this._trainSpeedMultipleByEat3, 0f);
			break;
		default:
			result = this._ijikeTrainSpeedMultiple;
			break;
		}
		return result;
	}

	/// <summary>
	/// A mapTrainNum of 1 to 4 picks the matching special camera threshold, and every other value,
	/// including 0 and negatives, returns 0.
	/// </summary>
	public int GetTrainGhostNumForSerialEatSpecial(int mapTrainNum)
	{
		int result = 0;
		switch (mapTrainNum)
		{
		case 1:
			result = this._ijikeTrainGhostNumForAutoEatSpecialCamera01;
			break;
		case 2:
			result = this._ijikeTrainGhostNumForAutoEatSpecialCamera02;
			break;
		case 3:
			result = this._ijikeTrainGhostNumForAutoEatSpecialCamera03;
			break;
		case 4:
			result = this._ijikeTrainGhostNumForAutoEatSpecialCamera04;
			break;
		}
		return result;
	}

	[Tag(Comment = "ゴースト設定ID")]
	public int _ghostId;

	[Tag(Comment = "ゴースト初期待機時間")]
	public int _ghostRebornInitial;

	[Tag(Comment = "ゴーストを食べた時に加算するイジケ時間")]
	public int _addIjikeTimeByGhost;

	[Tag(Comment = "リーダーゴーストを食べた時に加算するイジケ時間")]
	public int _addIjikeTimeByLeader;

	[Tag(Comment = "フルーツを食べた時にゴーストを追加するフラグ")]
	public bool _trainAddGhostByEatFruit;

	[Tag(Comment = "いじけミニオンを捕食可能かのフラグ")]
	public bool _eatableIjikeMinion;

	[Tag(Comment = "パックマンとゴーストのヒット判定距離")]
	public float _hitRangePacGhost;

	/// <summary>
	/// Each initial velocity below is followed by its own deceleration rate for the same pair of
	/// actors.
	/// </summary>
	[Tag(Comment = "パックマンと通常ゴーストとのヒット時の初速")]
	public float _pacHitVelocity;

	[Tag(Comment = "パックマンと通常ゴーストとのヒット時の減速率")]
	public float _pacHitSpeedRate;

	[Tag(Comment = "パックマンといじけゴーストとのヒット判定距離")]
	public float _hitRangePacIjikeGhost;

	[Tag(Comment = "パックマンといじけミニオンゴーストとのヒット判定距離")]
	public float _hitRangePacIjikeMinionGhost;

	[Tag(Comment = "パックマンといじけゴーストとのヒット時の初速")]
	public float _pacHitIjikeGhostVelocity;

	[Tag(Comment = "パックマンといじけゴーストとのヒット時の減速率")]
	public float _pacHitIjikeGhostSpeedRate;

	[Tag(Comment = "パックマンとはぐれゴーストとのヒット時の初速")]
	public float _pacHitRoveGhostVelocity;

	[Tag(Comment = "パックマンとはぐれゴーストとのヒット時の減速率")]
	public float _pacHitRoveGhostSpeedRate;

	[Tag(Comment = "パックマンと眠りゴーストとのヒット時の初速")]
	public float _pacHitSleepGhostVelocity;

	[Tag(Comment = "パックマンと眠りゴーストとのヒット時の減速率")]
	public float _pacHitSleepGhostSpeedRate;

	[Tag(Comment = "ゴーストのヒット時の初速")]
	public float _ghostHitVelocity;

	[Tag(Comment = "ゴーストのヒット時の減速率")]
	public float _ghostHitSpeedRate;

	[Tag(Comment = "はぐれゴーストのヒット時の初速")]
	public float _roveGhostHitVelocity;

	[Tag(Comment = "はぐれゴーストのヒット時の減速率")]
	public float _roveGhostHitSpeedRate;

	/// <summary>
	/// Returned as-is for eatTrainNum 0 or outside 1 to 3, without the clamp at 0 that the per-eat
	/// fields get.
	/// </summary>
	[Tag(Comment = "トレインがいじけた時の速度の加算")]
	public float _ijikeTrainSpeedMultiple;

	/// <summary>
	/// Used for eatTrainNum 1, while the Eat2 and Eat3 fields serve 2 and 3.
	/// </summary>
	[Tag(Comment = "いじけトレインのリーダーを1匹食べた時の速度の変動率")]
	public float _trainSpeedMultipleByEat1;

	[Tag(Comment = "いじけトレインのリーダーを2匹食べた時の速度の変動率")]
	public float _trainSpeedMultipleByEat2;

	[Tag(Comment = "いじけトレインのリーダーを3匹食べた時の速度の変動率")]
	public float _trainSpeedMultipleByEat3;

	[Tag(Comment = "ゴーストの移動基準スピードに掛ける倍率")]
	public float _ghostSpeedMultiple;

	[Tag(Comment = "トレイン内のゴーストの最大数")]
	public int _maxTrainGhostCnt;

	[Tag(Comment = "いじけトレイン内のゴーストの最大数")]
	public int _maxIjikeTrainGhostCnt;

	[Tag(Comment = "出現時のトレイン内のゴースト数")]
	public int _startTrainGhostCnt;

	[Tag(Comment = "トレインリーダー復帰時の追加ゴーストの上限数")]
	public int _trainSpawnAddGhostNumLimit;

	[Tag(Comment = "トレインリーダーは逆転が解除されるまで巣の中で待機する")]
	public bool _trainLeaderWaitIjikeSpawn;

	[Tag(Comment = "トレインゴースト間の基本距離")]
	public float _trainBetweenGhostDistance;

	[Tag(Comment = "固定ゴーストのトレイン判定エリアサイズ")]
	public float _midoriGhostTrainRadius;

	[Tag(Comment = "トレインの伸縮速度割合")]
	public float _trainShrinkSpeedMultiple;

	[Tag(Comment = "いじけトレインが減速開始する残り時間(フレーム)")]
	public float _ijikeTrainSpeedDownTime;

	[Tag(Comment = "いじけトレインの減速率(最低減速率)")]
	public float _ijikeTrainEatSpeedDownMultipleMin;

	[Tag(Comment = "いじけトレインのゴーストを食べた時の減速率")]
	public float _ijikeTrainEatMomentSpeedDownMultiple;

	[Tag(Comment = "怒り時の移動停止時間(フレーム)")]
	public float _angryGhostStopTime;

	[Tag(Comment = "怒りゴーストの速度を上げる距離")]
	public float _angryFollowDistanceMax;

	[Tag(Comment = "怒りゴーストの増加速度割合")]
	public float _angrySpeedUpMultipleMax;

	[Tag(Comment = "怒りゴーストに変化するまでの雑魚トレインへのヒット回数")]
	public int _angryTrainHitCount;

	[Tag(Comment = "他の怒りゴーストの時間短縮率(%)")]
	public float _angryOtherGhostShorteningRate;

	[Tag(Comment = "通常自動食いカメラ発生に必要なトレインゴースト数")]
	[TagSeparator(tagSeparator = "逆転演出関連")]
	public int _ijikeTrainGhostNumForAutoEatNormalCamera;

	/// <summary>
	/// Read for mapTrainNum 1, while the 02 to 04 fields serve 2 to 4.
	/// </summary>
	[Tag(Comment = "特殊自動食いカメラ発生に必要なトレインゴースト数（リーダー１匹）")]
	public int _ijikeTrainGhostNumForAutoEatSpecialCamera01;

	[Tag(Comment = "特殊自動食いカメラ発生に必要なトレインゴースト数（リーダー２匹）")]
	public int _ijikeTrainGhostNumForAutoEatSpecialCamera02;

	[Tag(Comment = "特殊自動食いカメラ発生に必要なトレインゴースト数（リーダー３匹）")]
	public int _ijikeTrainGhostNumForAutoEatSpecialCamera03;

	[Tag(Comment = "特殊自動食いカメラ発生に必要なトレインゴースト数（リーダー４匹）")]
	public int _ijikeTrainGhostNumForAutoEatSpecialCamera04;

	[Tag(Comment = "パックマンの１ＵＰエクステンドの点数設定")]
	[TagSeparator(tagSeparator = "1UP関連")]
	public int _ScoreAddZanki;
}
