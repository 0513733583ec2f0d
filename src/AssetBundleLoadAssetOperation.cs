/*
 * Base for load operations that return their loaded asset cast to a requested Unity type.
 */
using UnityEngine;

public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperationBase
{
	public abstract T GetAsset<T>() where T : UnityEngine.Object;
}
