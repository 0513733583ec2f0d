/*
 * Holds only static readonly strings and string arrays: relative bundle paths under "../pack/",
 * plus the prefab, asset and list names that go with them. Paths ending in a slash, such as
 * BossAssetBundleName, are folder prefixes, while the rest name one bundle. Several single bundles
 * sit inside those folders, as ItemAssetBundleName does under CharacterAssetBundleName. The arrays
 * are readonly only as references, so any code can still overwrite their elements. The twelve
 * entries of MapEffectAssetList follow the same order as the twelve MapConstans.MapEffectType
 * members, so the two match by position only while both keep that order.
 */
using UnityEngine;

namespace PCE2.Define
{
	/// <summary>
	/// AssetBundle用の定数関数郡
	/// </summary>
	public struct AssetBundleConstans
	{
		//フォント用のバンドル名
		public static readonly string FontAssetBundleName = "../pack/07/ca";
		//スタティックに関するアセットバンドル
		public static readonly string StaticAssetBundleName = "../pack/07/cb";
		/// <summary>
		/// Third bundle in the same pack/07 folder as the font and static bundles; only the last
		/// path segment differs.
		/// </summary>
		public static readonly string TargetStaticAssetBundleName = "../pack/07/cc";
		//ボス系のバンドル名
		public static readonly string BossAssetBundleName = "../pack/00/";
		//キャラへんのバンドル名
		public static readonly string CharacterAssetBundleName = "../pack/01/";
		//アイテム系を置くバンドル名
		public static readonly string ItemAssetBundleName = "../pack/01/cb";
		//マップへんのバンドル名
		public static readonly string MapAssetBundleName = "../pack/02/";
		//マップ上に設置される系を置くバンドル名
		public static readonly string MapEffectAssetBundleName = "../pack/02/cb";
		//トンネル系を置くバンドル名
		public static readonly string TunnelAssetBundleName = "../pack/05/";
		//スカイボックスへんのバンドル名
		public static readonly string SkyboxMenuAssetBundleName = "../pack/03/";
		/// <summary>
		/// Unlike SkyboxMenuAssetBundleName, this has no trailing slash, so it names one bundle
		/// inside the folder that prefix points to.
		/// </summary>
		public static readonly string SkyboxCommonAssetBundleName = "../pack/03/ca";
		//サウンドへんのバンドル名
		public static readonly string SoundAssetBundleName = "../pack/04/";


		//UIを置いてあるバンドル名
		public static readonly string UIPrefabAssetBundleName = "../pack/06/cb";
		/// <summary>
		/// This is a single bundle in pack/06, beside UIPrefabAssetBundleName. The two paths after
		/// it end in a slash and are folder prefixes below pack/06.
		/// </summary>
		public static readonly string UICommonAssetBundleName = "../pack/06/ca";
		public static readonly string UICharaAssetBundleName = "../pack/06/01/";
		public static readonly string UIMapAssetBundleName = "../pack/06/02/";

		//スカイボックスのメニュー背景
		public static readonly string SkyboxMenu = "bcm";

		/// <summary>
		/// ボスプレハブ名
		/// </summary>
		public static readonly string BossPrefabName = "Boss3D";
		/// <summary>
		/// キャラプレハブ名リスト
		/// </summary>
		public static readonly string[] CharaPrefabList = {
			"Pacman",
			"Akabei",
			"Aosuke",
			"Pinky",
			"Guzuta",
			"Midori",
			"AkabeiTrain",
			"AosukeTrain",
			"PinkyTrain",
			"GuzutaTrain"};
		/// <summary>
		/// キャラのアイテムプレハブ名リスト
		/// </summary>
		public static readonly string[] CharaItemPrefabList = {
			"ItemBomb",
			"ItemGhost"};
		/// <summary>
		/// キャラのマップオブジェクトプレハブ名リスト
		/// </summary>
		public static readonly string[] CharaMapObjPrefabList = {
			"Cookie",
			"Cookie2",
			"PowerCookie 1"};
		/// <summary>
		/// キャラのエフェクトプレハブ名リスト
		/// </summary>
		public static readonly string[] CharaEffectPrefabList = {
			"pacman_trail"};
		/// <summary>
		/// キャラのエフェクト用ライトプレハブ名リスト
		/// </summary>
		public static readonly string[] CharaLightPrefabList = {
			"CharaLight"};
		/// <summary>
		/// 果物の分岐名
		/// </summary>
		public static readonly string FruitsPrefabBaseName = "Fruits 2D_1";

		#region マップ関連の名前
		/// <summary>
		/// マップのパーツ
		/// </summary>
		public static readonly string[] MapPartsAssetList = {
			"Corner_in",
			"Corner_out_a",
			"Corner_out_b",
			"Filler",
			"Horizon_a",
			"Horizon_b",
			"Nest_a",
			"Nest_b",
			"Terminate_a",
			"Terminate_b",
			"Vertical_a",
			"Vertical_b"};
		/// <summary>
		/// マスクマップの床アセット名
		/// </summary>
		public static readonly string MaskFloor = "Floor_Corner";
		/// <summary>
		/// 崩壊(MapBreak)マップパーツ
		/// </summary>
		public static readonly string[] MapBreakAssetList = {
			"LShape",
			"Straight"};
		/// <summary>
		/// マップのエフェクト
		/// </summary>
		public static readonly string[] MapEffectAssetList = {
			"JumpLine",
			"JumpLine2",
			"jump_effect_base",
			"safearea_effect_base",
			"ijike_road_Horizontal",
			"ijike_road_Vertical",
			"ijike_road_corner",
			"ijike_road_cross",
			"ijike_road_T",
			"ijike_road",
			//「床ダメージ動画で表現されるもの」
			"floor_attacked_fragments",
			"floor_broken_fragments",
		};
		/// <summary>
		/// マップのライトプレハブ名リスト
		/// </summary>
		public static readonly string[] MapLightPrefabList = {
			"MazeLight" };
		/// <summary>
		/// アセットに使う名前
		/// </summary>
		public static readonly string MapMazeAsset = "Maze";
		/// <summary>
		/// マップのダメージ時のエフェクト名
		/// </summary>
		public static readonly string[] MapDmgFxAssetList = {
			"FloorAttackAnimFX_1st",
			"FloorAttackAnimFX_2nd",
			"FloorDamagedFX_1st",
			"FloorDamagedFX_2nd"};

		/// <summary>
		///	マップのカラーリングデータの名前
		/// </summary>
		public static readonly string MapColorSetting = "MapColorSetting";

		/// <summary>
		///	マップの背景エフェクトのデータの名前
		/// </summary>
		public static readonly string MapBGEffectAsset = "BGEffect";

		#endregion
	}
}
