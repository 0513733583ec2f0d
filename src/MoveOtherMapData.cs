using UnityEngine;
using System;
using static GameFramework;

/// <summary>
/// マップ移動テーブルデータ
/// </summary>
[System.Serializable]
public class MoveOtherMapData
{
	/// <summary>
	/// コメント
	/// </summary>
	[Tag(tagName = "Default", Comment = "コメント")]
	public string _comment;

	/// <summary>
	/// 大面更新データID
	/// </summary>
	[Tag(tagName = "Default", Comment = "大面更新のデータID")]
	public int _id;

	/// <summary>
	/// 使用する大面更新タイプ
	/// </summary>
	[Tag(tagName = "Default", Comment = "使用する大面更新タイプ")]
	public ChangeOtherMapType _otherStageMapType;

	/// <summary>
	/// 大面更新のマップ間隔
	/// </summary>
	[Tag(tagName = "Default", Comment = "大面更新のマップ間隔")]
	public float _mapDistance;

	/// <summary>
	/// 移動先マップ表示フレーム
	/// </summary>
	[Tag(tagName = "Default", Comment = "移動先マップ表示フレーム")]
	public float _nextMapDisplayTime;

	/// <summary>
	/// 大面更新マップ移動アニメーションカーブ
	/// （移動先）
	/// </summary>
	[Tag(tagName = "Default", Comment = "通常大面更新マップ移動曲線（移動先）")]
	public AnimationCurve _otherStageMapTransAnimCurve1;

	/// <summary>
	/// 大面更新マップ移動アニメーションカーブ
	/// （移動元）
	/// </summary>
	[Tag(tagName = "Default", Comment = "通常大面更新マップ移動曲線（移動元）")]
	public AnimationCurve _otherStageMapTransAnimCurve2;

	/// <summary>
	/// 反転大面更新マップ移動アニメーションカーブ
	/// （移動元）
	/// </summary>
	[Tag(tagName = "Default", Comment = "反転大面更新マップ移動曲線（移動元）")]
	public AnimationCurve _otherStageRevMapTransAnimCurve1;

	/// <summary>
	/// 反転大面更新マップ移動アニメーションカーブ
	/// （移動先）
	/// </summary>
	[Tag(tagName = "Default", Comment = "反転大面更新マップ移動曲線（移動先）")]
	public AnimationCurve _otherStageRevMapTransAnimCurve2;

	/// <summary>
	/// 大面更新フェードアウトアニメーションカーブ
	/// </summary>
	[Tag(tagName = "Default", Comment = "大面更時のフェードアウト曲線")]
	public AnimationCurve _otherStageFadeoutAnimCurve;

	/// <summary>
	/// 　大面更新フェードアウトアニメーションフレーム数
	/// </summary>
	[Tag(tagName = "Default", Comment = "大面更時のフェードアウト時間")]
	public float _otherStageFadeoutAnimTime;

	/// <summary>
	/// 大面更新フェードインアニメーションカーブ
	/// </summary>
	[Tag(tagName = "Default", Comment = "大面更時のフェードイン曲線")]
	public AnimationCurve _otherStageFadeinAnimCurve;

	/// <summary>
	/// 　大面更新フェードインアニメーションフレーム数
	/// </summary>
	[Tag(tagName = "Default", Comment = "大面更時のフェードイン時間")]
	public float _otherStageFadeinAnimTime;

	/// <summary>
	/// 通常大面更新トンネル移動アニメーションカーブ
	/// </summary>
	[Tag(tagName = "Default", Comment = "通常大面更新トンネル速度曲線")]
	public AnimationCurve _otherStageMapTunnelSpeedCurve;

	/// <summary>
	/// 反転大面更新トンネル移動アニメーションカーブ
	/// </summary>
	[Tag(tagName = "Default", Comment = "反転大面更新トンネル速度曲線")]
	public AnimationCurve _otherStageRevMapTunnelSpeedCurve;

	/// <summary>
	/// 大面更新時のトンネルの最大速度
	/// </summary>
	[Tag(tagName = "Default", Comment = "大面更時のトンネル最大速度")]
	public float _otherStageTunnelMaxSpeed;
}
