using UnityEngine;

namespace PCE2.Define
{
	/// <summary>
	/// Map関連の定数郡
	/// </summary>
	public struct MapConstans
	{
		/// <summary>
		/// ブロックの横幅数
		/// </summary>
		public static readonly int WidthBlockNum = 61;
		/// <summary>
		/// ブロックの高さ数
		/// </summary>
		public static readonly int HeightBlockNum = 33;
		/// <summary>
		/// out用の高さデフォルト定数
		/// </summary>
		public static readonly Vector3 OutObjectPos = new Vector3( 0f, 0f, -500f );

		#region マップエディタ用

		/// <summary>
		/// ブロック1つあたりの半分の大きさ
		/// </summary>
		public static readonly float CenterBasePos = 7.0f;

		/// <summary>
		/// プレイヤーの初期位置
		/// </summary>
		public static readonly int DefaultNestPosX = 30;
		/// <summary>
		/// プレイヤーの初期位置
		/// </summary>
		public static readonly int DefaultNestPosY = 12;

		#endregion

		#region マップモデル用
		/// <summary>
		/// マップ上に置くキャラコードの区切り
		/// </summary>
		public static class MapCharacter
		{
			public const PCE2.MapData.MapCharacter CharaStart = PCE2.MapData.MapCharacter.PACMAN;
		}
		/// <summary>
		/// 生成するブロック種類の区切り
		/// </summary>
		public static class MapType
		{
			public const RALDEDOR.Pattern.MapBlockType BlockEnd = RALDEDOR.Pattern.MapBlockType.BVertical + 1;
		}
		#endregion

		#region エフェクトタイプ
		/// <summary>
		/// エフェクトの種類
		/// </summary>
		public enum MapEffectType
		{
			/// <summary>
			/// These values line up by index with AssetBundleConstans.MapEffectAssetList, so both
			/// lists must change together.
			/// </summary>
			JumpLine=0,
			JumpLine2,
			JumpBase,
			Safearea,
			IjikeHorizon,
			IjikeVertical,
			IjikeCorner,
			IjikeCross,
			IjikeT,
			IjikeRoad,
			FloorAttack,
			FloorBroken,
		}
		#endregion
	}
}
