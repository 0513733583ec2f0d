/*
 * Loads a scene from an asset bundle: Update waits for the bundle, then starts one additive or
 * replacing async scene load; IsDone reports that load's completion or the bundle's download
 * error.
 */
using UnityEngine;
using PCE2;

public class AssetBundleLoadLevelOperation : AssetBundleLoadOperationBase
{
	protected string m_AssetBundleName;
	protected string m_LevelName;
	protected bool m_IsAdditive;
	protected string m_DownloadingError;
	protected AsyncOperation m_Request;

	public AssetBundleLoadLevelOperation(string assetbundleName, string levelName, bool isAdditive)
	{
		m_AssetBundleName = assetbundleName;
		m_LevelName = levelName;
		m_IsAdditive = isAdditive;
	}

	// Once the bundle holding the scene is loaded, the scene load starts and the operation leaves the manager's list.
	public override bool Update()
	{
		if (m_Request != null)
		{
			return false;
		}

		LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName, out m_DownloadingError);
		if (bundle != null)
		{
			// m_IsAdditive picks whether the scene is added to the open ones or replaces them.
			m_Request = m_IsAdditive ? Application.LoadLevelAdditiveAsync(m_LevelName) : Application.LoadLevelAsync(m_LevelName);
			return false;
		}

		return true;
	}

	public override bool IsDone()
	{
		// A download error with no load started counts as done, so IsDone returns true instead of
		// staying false.
		if (m_Request == null && m_DownloadingError != null)
		{
			DebugLog.LogError("[AssetBundleLoadLevelOperation]:" + m_DownloadingError);
			return true;
		}

		return m_Request != null && m_Request.isDone;
	}
}
