/*
 * Loads the asset bundle manifest through the full asset operation. Once its request finishes, it
 * stores the manifest and the loaded flag on AssetBundleManager.
 */
using UnityEngine;

public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull
{
	public AssetBundleLoadManifestOperation (string bundleName, string assetName, System.Type type)
		: base(bundleName, assetName, type)
	{
	}

	public override bool Update ()
	{
		base.Update();
		
		if (m_Request != null && m_Request.isDone)
		{
			AssetBundleManager.AssetBundleManifestObject = GetAsset<AssetBundleManifest>();
			AssetBundleManager.IsLoadedManifest = true;
			// Returns false once the manifest is stored, and true while the request is still
			// pending.
			return false;
		}
		
		return true;
	}
}
