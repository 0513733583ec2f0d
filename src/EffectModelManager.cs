using PCE2.Define;

/// <summary>
/// マップエフェクトモデル管理
/// </summary>
public class EffectModelManager
{
	/// <summary>
	/// Index of each effect in MapModelManager.GetEffectList (AssetBundleConstans.MapEffectAssetList).
	/// </summary>
	public enum EffectList
	{
		JumpPoint	= (int)MapConstans.MapEffectType.JumpLine,		// ジャンプ台
		JumpEnd		= (int)MapConstans.MapEffectType.JumpLine2,		// 終了ジャンプ台
		Fruit		= (int)MapConstans.MapEffectType.Safearea,		// フルーツ出現位置
		FloorHikari	= (int)MapConstans.MapEffectType.FloorAttack,	// 床ダメージ発光
		BreakHikari	= (int)MapConstans.MapEffectType.FloorBroken,	// 壊れ発光
	}
}
