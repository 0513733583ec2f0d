using UnityEngine;

namespace PCE2.Define
{
	/// <summary>
	/// ファイル系変数の定義郡
	/// </summary>
	public struct FilePathConstans
	{
		///<summary>ターゲット用RootPath</summary>
		public static readonly string TargetRootPath = "Assets/pce2/target/";
		///<summary>Assets以下のRootPath</summary>
		public static readonly string AssetRootPath = "Assets/pce2/common/";
		///<summary>GameData配下の正式なEditor用パス(各個人云々は前場で自動で付属させる)</summary>
		public static readonly string GameDataEditorPath = "GameData/Editor/";
		///<summary>GameData配下の正式なCommon用パス(各個人云々は前場で自動で付属させる)</summary>
		public static readonly string GameDataCommonPath = "GameData/Common/";
		///<summary>AssetBundle用のルートパス(共通スタティック用で正式なRevisionを適用する)</summary>
		public static readonly string AssetBundlePath = "AssetBundle/Resources/";


		#region Editor用パス
		/// <summary>
		/// マップ情報のパス(Editor)
		/// </summary>
		public static readonly string MapDataPath = GameDataEditorPath + "MapData/";
		/// <summary>
		/// エクセル情報のパス(Editor)
		/// </summary>
		public static readonly string ExcelDataPath = GameDataEditorPath + "Excel/";



		/// <summary>
		/// マップ情報のパス(Editor/Asset)
		/// </summary>
		public static readonly string MapAssetPath = AssetRootPath + GameDataEditorPath + "MapData/";
		/// <summary>
		/// エクセル情報のパス(Editor/Asset)
		/// </summary>
		public static readonly string ExcelAssetPath = AssetRootPath + GameDataEditorPath + "Excel/";



		/// <summary>
		/// マップprefabのpath(Editor)
		/// </summary>
		public static readonly string MapPrefabPath = AssetRootPath + GameDataEditorPath + "Prefab/Map/";
		/// <summary>
		/// キャラprefabのpath(Editor)
		/// </summary>
		public static readonly string CharaPrefabPath = AssetRootPath + GameDataEditorPath + "Prefab/Character/";
		/// <summary>
		/// デバッグ設定のpath(Editor)
		/// </summary>
		public static readonly string DebugSettingPath = AssetRootPath + GameDataEditorPath + "Setting/";
		#endregion

		

		#region アセットのパス
		/// <summary>
		/// キャラのprefabパス(AssetBundle)
		/// </summary>
		public static readonly string ABCharaPath = AssetRootPath + AssetBundlePath + "Character/";
		/// <summary>
		/// マップprefabパス(AssetBundle)
		/// </summary>
		public static readonly string ABMapPath = AssetRootPath + AssetBundlePath + "Static/MapData/";
		/// <summary>
		/// エクセルパス(共通スタティック=AssetBundle)
		/// </summary>
		public static readonly string ABExcelPath = AssetRootPath + GameDataCommonPath + "Setting/";
		/// <summary>
		/// 床パターンprefabパス(AssetBundle)
		/// </summary>
		public static readonly string ABFloorPath = AssetRootPath + AssetBundlePath + "Static/Map/Prefab/Floor/";
		#endregion
	}
}
