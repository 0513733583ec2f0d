using PCE2.Define;

/// <summary>
/// イジケ道の形. Each value is the index of its prefab in the map effect list
/// (AssetBundleConstans.MapEffectAssetList, MapConstans.MapEffectType).
/// </summary>
public enum CopianTips
{
	Horizon		= (int)MapConstans.MapEffectType.IjikeHorizon,	// 横
	Vertical	= (int)MapConstans.MapEffectType.IjikeVertical,	// 縦
	Corner		= (int)MapConstans.MapEffectType.IjikeCorner,	// 角
	Cross		= (int)MapConstans.MapEffectType.IjikeCross,		// 十字
	Side3		= (int)MapConstans.MapEffectType.IjikeT,			// T字
}
