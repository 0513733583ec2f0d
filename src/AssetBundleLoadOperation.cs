/*
 * Waits for a named asset bundle to become available from AssetBundleManager. Update polls for it
 * on each call and records any download error. IsDone reports finished when the bundle was found
 * or when an error was recorded.
 */
using UnityEngine;
using PCE2;

public class AssetBundleLoadOperation : AssetBundleLoadOperationBase
{
	protected string m_AssetBundleName;
	protected string m_DownloadingError;
	/// <summary>
	/// Set only when a poll finds the bundle; IsDone returns it when there is no error.
	/// </summary>
	protected bool m_Request = false;

	public AssetBundleLoadOperation(string bundleName)
	{
		m_AssetBundleName = bundleName;
	}

	public override bool Update()
	{
		// The out argument overwrites the stored error on every poll.
		LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName, out m_DownloadingError);
		
		if (bundle != null)
		{
			m_Request = true;
			return false;
		}
		
		return true;
	}

	public override bool IsDone()
	{
		// A recorded error takes precedence and also counts as done, and the error is logged on
		// every such call.
		if (m_DownloadingError != null)
		{
			DebugLog.LogError("[AssetBundleLoadOperation]:" + m_DownloadingError);
			return true;
		}

		return m_Request;
	}
}
