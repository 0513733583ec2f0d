/*
 * Loads one named asset of a given type from an asset bundle: Update waits until the bundle is
 * loaded, then starts one async asset load; IsDone reports completion or a download error, and
 * GetAsset hands over the result.
 */
using UnityEngine;
using PCE2;

public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
{
	protected string m_AssetBundleName;
	protected string m_AssetName;
	protected string m_DownloadingError;
	protected System.Type m_Type;
	protected AssetBundleRequest m_Request;

	public AssetBundleLoadAssetOperationFull(string bundleName, string assetName, System.Type type)
	{
		m_AssetBundleName = bundleName;
		m_AssetName = assetName;
		m_Type = type;
	}

	// Returns false once the asset request is made, which takes the operation off the manager's list.
	public override bool Update()
	{
		if (m_Request != null)
		{
			return false;
		}

		LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName, out m_DownloadingError);
		if (bundle != null)
		{
			m_Request = bundle.m_AssetBundle.LoadAssetAsync(m_AssetName, m_Type);
			return false;
		}

		// The bundle is not loaded yet, so returning true keeps the operation being polled.
		return true;
	}

	public override bool IsDone()
	{
		if (m_Request == null && m_DownloadingError != null)
		{
			// This logs on every call for as long as the error stands and no request exists.
			DebugLog.LogError("[AssetBundleLoadAssetOperationFull]:" + m_DownloadingError);
			return true;
		}

		return m_Request != null && m_Request.isDone;
	}

	public override T GetAsset<T>()
	{
		if (m_Request != null && m_Request.isDone)
		{
			// The 'as' cast yields null when the loaded asset is not a T.
			return m_Request.asset as T;
		}

		return null;
	}
}
