/*
 * Holds speed tuning for item ghosts. It sets base and near speed ratios, the distance and hold
 * time for the speed-up, and a travel-distance range over which speed drops toward a minimum
 * multiple.
 */
using System;

[Serializable]
public class GameTuningParamItemGhost
{
	[Tag(Comment = "アイテムゴースト設定ID")]
	public int _ItemGhostId;

	[Tag(Comment = "アイテムゴーストの通常時スピード割合(1.0の時パックマンの速度)")]
	public float _ItemGhostSpeedRateBase;

	[Tag(Comment = "アイテムゴーストの接近時スピード割合(1.0の時パックマンの速度)")]
	public float _ItemGhostSpeedRateNear;

	[Tag(Comment = "アイテムゴーストのスピードアップを開始する距離")]
	public float _ItemGhostSpeedChangeDistance;

	[Tag(Comment = "アイテムゴーストのスピードアップを維持する時間(フレーム)")]
	public float _ItemGhostSpeedChangeTime;

	[Tag(Comment = "アイテムゴーストの減速を開始する移動距離")]
	public float _ItemGhostSpeedDownMoveDistanceStart;

	[Tag(Comment = "アイテムゴーストの減速を終了する移動距離")]
	public float _ItemGhostSpeedDownMoveDistanceEnd;

	[Tag(Comment = "アイテムゴーストの移動距離による減速率(最低減速率)")]
	public float _ItemGhostSpeedDownMultipleMin;
}
