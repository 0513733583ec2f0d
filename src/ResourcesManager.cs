/*
 * Singleton MonoBehaviour that drives asset bundle loading and unloading through
 * AssetBundleManager with coroutines. LoadManifest must be called first, because every load
 * coroutine waits for IsLoadManifest before issuing requests. Loaded bundle names are tracked in
 * m_AssetBundleList. Bundles that were pulled in only by an asset request are also kept in
 * m_DirectAssetBundleList, so that unloading those assets unloads the bundle too. Completion is
 * reported by calling Notify on the define objects. One shared _Download coroutine is started on
 * demand while requests are pending.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PCE2;
using PCE2.Define;

public class ResourcesManager : SingletonMonoBehaviour<ResourcesManager>
{
	private static readonly string AssetBundlesPath = "bin";

	public bool IsLoadManifest { get; private set; }

	public bool IsUnloadingAssetBundle { get; private set; }

	/// <summary>
	/// Holds every bundle name this manager treats as loaded. It is used to skip duplicate loads
	/// and to unload everything on finalize.
	/// </summary>
	private List<string> m_AssetBundleList = new List<string>();

	/// <summary>
	/// Holds bundles added by LoadAssetAsync without a prior LoadAssetBundle; _UnloadAssetInternal
	/// fully unloads these.
	/// </summary>
	private List<string> m_DirectAssetBundleList = new List<string>();

	/// <summary>
	/// Handle of the shared _Download coroutine; null means none is running.
	/// </summary>
	private Coroutine m_Download = null;

	private Coroutine m_LoadProgress = null;

	public override void OnInitialize()
	{
		AssetBundleManager.ManifestName = "bin";
		AssetBundleManager.SetAssetBundleLocalDirectory(AssetBundlesPath);
	}

	/// <summary>
	/// Unloads every tracked bundle at once. This is skipped while an asynchronous unload-all is
	/// running.
	/// </summary>
	public override void OnFinalize()
	{
		if (!IsUnloadingAssetBundle)
		{
			string remName = string.Empty;
			// The outer loop body runs at most once and only gives an empty list an early exit.
			while (true)
			{
				if (m_AssetBundleList.Count == 0) break;
				foreach (string assetBundleName in m_AssetBundleList)
				{
					remName = AssetBundleManager.RemapVariantName(assetBundleName);

					// This method is not a coroutine and cannot yield, so it retries on the same
					// frame until the call returns true.
					while (!AssetBundleManager.UnloadAssetBundle(remName, true, true)) 
					{
						continue;
					}
				}

				break;
			}

			m_AssetBundleList.Clear();
			m_DirectAssetBundleList.Clear();
			AssetBundleManager.Terminate();
		}
	}

	/// <summary>
	/// Returns true when all defines are done; an empty array also gives true, since 0 == 0.
	/// </summary>
	public bool IsLoadedDefine(LoadDefineBase[] iDefine)
	{
		return iDefine.Count(d => d.IsDone == true) == iDefine.Length;
	}

	/// <summary>
	/// Returns false for an empty array.
	/// </summary>
	public bool IsUnloadingDefine(LoadDefineBase[] iDefine)
	{
		return iDefine.Any(d => d.IsUnloading == true);
	}

	public bool IsUnloadedDefine(LoadDefineBase[] iDefine)
	{
		return iDefine.Count(d => d.IsUnloaded == true) == iDefine.Length;
	}

	#region LoadMainfest
	public void LoadManifest()
	{
		StartCoroutine(_LoadManifest());
	}
	#endregion

	#region LoadAssetBundle
	/// <summary>
	/// A repeated name is ignored, and the define passed with it is never notified, so its IsDone
	/// stays false.
	/// </summary>
	public void LoadAssetBundle(LoadAssetBundleDefine iDefine)
	{
		if (m_AssetBundleList.Contains(iDefine.AssetBundleName)) return;

		m_AssetBundleList.Add(iDefine.AssetBundleName);
		StartCoroutine(_LoadAssetBundleAsyncInternal(iDefine));
	}

	public void LoadAssetBundle(LoadAssetBundleDefine[] iDefine)
	{
		foreach (var item in iDefine)
		{
			LoadAssetBundle(item);
		}
	}
	#endregion

	#region LoadAsset
	/// <summary>
	/// If the bundle was not loaded first, its name goes into both lists and an error is logged,
	/// but loading still proceeds.
	/// </summary>
	public void LoadAssetAsync(LoadAssetDefine iDefine, bool bTarget = false)
	{
		if (!m_AssetBundleList.Contains(iDefine.AssetBundleName) && !m_DirectAssetBundleList.Contains(iDefine.AssetBundleName))
		{
			m_AssetBundleList.Add(iDefine.AssetBundleName);
			m_DirectAssetBundleList.Add(iDefine.AssetBundleName);
			DebugLog.LogError("アセットバンドル[" + iDefine.AssetBundleName + "]が読み込まれる前に、アセットを読み込もうとしています\n" +
				"LoadAssetAsyncの前に、LoadAssetBundleでの読み込みを推奨します");
		}

		StartCoroutine(_LoadAssetAsyncInternal(iDefine));
	}

	/// <summary>
	/// Implicit bundles for all defines are registered first, so a bundle shared by two defines is
	/// added only once; then one coroutine loads all their assets.
	/// </summary>
	public void LoadAssetAsync(LoadAssetDefine[] iDefine)
	{
		foreach (var item in iDefine.Select(e => e.AssetBundleName))
		{
			if (!m_AssetBundleList.Contains(item) && !m_DirectAssetBundleList.Contains(item))
			{
				m_AssetBundleList.Add(item);
				m_DirectAssetBundleList.Add(item);
				DebugLog.LogError("アセットバンドル[" + item + "]が読み込まれる前に、アセットを読み込もうとしています\n" +
				"LoadAssetAsyncの前に、LoadAssetBundleでの読み込みを推奨します");
			}
		}

		StartCoroutine(_LoadAssetAsyncInternal(iDefine));
	}
	#endregion

	#region UnloadAsset
	/// <summary>
	/// Untracked bundles are ignored, which leaves the define's flags unchanged.
	/// </summary>
	public void UnloadAsset(LoadAssetDefine iDefine)
	{
		if (!m_AssetBundleList.Contains(iDefine.AssetBundleName)) return;

		StartCoroutine(_UnloadAssetInternal(iDefine));
	}

	public void UnloadAsset(LoadAssetDefine[] iDefine)
	{
		foreach (var item in iDefine)
		{
			UnloadAsset(item);
		}
	}
	#endregion

	#region UnloadAssetBundle
	/// <summary>
	/// The name is removed right away, so a later LoadAssetBundle for it can start a load before
	/// this unload finishes.
	/// </summary>
	public void UnloadAssetBundle(LoadAssetBundleDefine iDefine)
	{
		if (!m_AssetBundleList.Contains(iDefine.AssetBundleName)) return;

		m_AssetBundleList.Remove(iDefine.AssetBundleName);
		StartCoroutine(_UnloadAssetBundleInternal(iDefine));
	}

	public void UnloadAssetBundle(LoadAssetBundleDefine[] iDefine)
	{
		foreach (var item in iDefine)
		{
			UnloadAssetBundle(item);
		}
	}
	#endregion

	#region UnloadAllAssetBundle
	/// <summary>
	/// IsUnloadingAssetBundle blocks repeat calls until the coroutine clears it at the end.
	/// </summary>
	public void UnloadAllAssetBundle()
	{
		if (m_AssetBundleList.Count == 0) return;
		if (IsUnloadingAssetBundle) return;

		IsUnloadingAssetBundle = true;
		StartCoroutine(_UnloadAllAssetBundleInternal());
	}
	#endregion

	public void UnloadUnusedAssets()
	{
		StartCoroutine(_UnloadUnusedAssets());
	}

	#region InternalLoad
	#region _Download
	/// <summary>
	/// Calls AssetBundleManager.Download every frame until it invokes _StopDownload, which stops
	/// this coroutine.
	/// </summary>
	private IEnumerator _Download()
	{
		while (true)
		{
			AssetBundleManager.Download(_StopDownload);
			yield return null;
		}
	}

	/// <summary>
	/// Clearing the handle lets the next pending request start a new _Download.
	/// </summary>
	private void _StopDownload()
	{
		if (m_Download != null) StopCoroutine(m_Download);
		m_Download = null;
	}
	#endregion

	/// <summary>
	/// If no manifest request is returned, the wait is skipped and IsLoadManifest still becomes
	/// true, which releases the waiting load coroutines.
	/// </summary>
	private IEnumerator _LoadManifest()
	{
		IsLoadManifest = false;
		var request = AssetBundleManager.LoadAssetBundleManifest();

		if (request != null)
		{
			// AssetBundleLoadManifestOperation sets this flag once its request completes.
			while (!AssetBundleManager.IsLoadedManifest)
			{
				if (m_Download == null) m_Download = StartCoroutine(_Download());
				yield return null;
			}

			DebugLog.Log(LogLevel.Level5, "[ResourceManager]：マニフェストの読み込み完了");
		}

		IsLoadManifest = true;
	}

	private IEnumerator _LoadAssetBundleAsyncInternal(LoadAssetBundleDefine iDefine)
	{
		while (!IsLoadManifest)
		{
			yield return null;
		}

		// The actual load runs in its own coroutine; when it finishes, the define's Notify marks
		// the define done.
		StartCoroutine(_LoadAssetBundleInternal(iDefine.AssetBundleName, iDefine.Notify));
	}

	private IEnumerator _LoadAssetAsyncInternal(LoadAssetDefine iDefine)
	{
		while (!IsLoadManifest)
		{
			yield return null;
		}

		int len = iDefine.AssetNames.Length;
		for (int i = 0; i < len; i++)
		{
			// Starts one coroutine per asset name, and the define completes after all of them call
			// Notify, in any order.
			StartCoroutine(_LoadAssetInternal(iDefine.AssetBundleName, iDefine.AssetNames[i], iDefine.Notify));
		}
	}

	private IEnumerator _LoadAssetAsyncInternal(LoadAssetDefine[] iDefine)
	{
		while (!IsLoadManifest)
		{
			yield return null;
		}

		int len = 0;
		foreach (var define in iDefine)
		{
			len = define.AssetNames.Length;
			for (int i = 0; i < len; i++)
			{
				StartCoroutine(_LoadAssetInternal(define.AssetBundleName, define.AssetNames[i], define.Notify));
			}
		}
	}

	private IEnumerator _UnloadAssetInternal(LoadAssetDefine iDefine)
	{
		iDefine.BeginUnload();
		string remName = AssetBundleManager.RemapVariantName(iDefine.AssetBundleName);

		bool isUnload = false;
		// For a bundle that came in only through LoadAssetAsync, both list entries are dropped and
		// the bundle is unloaded with retries. Otherwise the call is made once per asset without
		// checking its result.
		if (m_DirectAssetBundleList.Contains(iDefine.AssetBundleName))
		{
			isUnload = true;
			m_AssetBundleList.Remove(iDefine.AssetBundleName);
			m_DirectAssetBundleList.Remove(iDefine.AssetBundleName);
		}
			
		int cnt = iDefine.AssetNames.Length;
		for (int i = 0; i < cnt; i++)
		{
			if (isUnload)
			{
				DebugLog.Log(LogLevel.Level3, "アセット[ {0} ]の解放", iDefine.AssetNames[i]);
				// Retries every frame until the call is accepted, and this repeats for each asset
				// name.
				while(!AssetBundleManager.UnloadAssetBundle(remName, true, false))
				{
					yield return null;
				}
			}
			else
			{
				DebugLog.Log(LogLevel.Level3, "アセット[ {0} ]の解放", iDefine.AssetNames[i]);
				AssetBundleManager.UnloadAssetBundle(remName, false, false);
				yield return null;
			}

			// Either branch then removes the name from the define's stored assets.
			iDefine.ReleaseAsset(iDefine.AssetNames[i]);
		}

		iDefine.EndUnload();
	}

	private IEnumerator _UnloadAssetBundleInternal(LoadAssetBundleDefine iDefine)
	{
		iDefine.BeginUnload();
		string remName = AssetBundleManager.RemapVariantName(iDefine.AssetBundleName);

		while(!AssetBundleManager.UnloadAssetBundle(remName, true, false))
		{
			yield return null;
		}

		// Waits for the nested coroutine, so IsUnloaded becomes true only after the unused-asset
		// pass completes.
		yield return StartCoroutine(_UnloadUnusedAssets());

		iDefine.EndUnload();
	}

	/// <summary>
	/// Polls the AsyncOperation from Resources.UnloadUnusedAssets each frame until it finishes.
	/// </summary>
	private IEnumerator _UnloadUnusedAssets()
	{
		var r = Resources.UnloadUnusedAssets();

		while (!r.isDone)
		{
			yield return null;
		}
	}

	private IEnumerator _UnloadAllAssetBundleInternal()
	{
		string remName = string.Empty;
		// Iterating over a copy keeps the loop valid if the list changes while this coroutine is
		// suspended.
		foreach (string bundleName in m_AssetBundleList.ToArray())
		{
			remName = AssetBundleManager.RemapVariantName(bundleName);
			
			while(!AssetBundleManager.UnloadAssetBundle(remName, true, false))
			{
				yield return null;
			}
		}

		m_AssetBundleList.Clear();
		m_DirectAssetBundleList.Clear();
		IsUnloadingAssetBundle = false;
		AssetBundleManager.Terminate();
	}

	#region _LoadAssetBundleInternal
	private IEnumerator _LoadAssetBundleInternal(string iAssetBundleName, Action iCallback)
	{
		var request = AssetBundleManager.LoadAssetBundleAsync(iAssetBundleName);
		// On this path the callback is never called, so a bundle define never becomes done.
		if (request == null)
		{
			DebugLog.LogError("[ResourceManager]：アセットバンドル {0} を読み込むことができませんでした", iAssetBundleName);
			yield break;
		}

		while (!request.IsDone())
		{
			// Starts the shared download pump if none is running; all waiting coroutines share
			// that one pump.
			if (m_Download == null) m_Download = StartCoroutine(_Download());
			yield return null;
		}

		iCallback();
	}
	#endregion

	#region _LoadAssetInternal
	private IEnumerator _LoadAssetInternal(string iAssetBundleName, string iAssetName, Action<string, UnityEngine.Object> iCallback)
	{
		var request = AssetBundleManager.LoadAssetAsync(iAssetBundleName, iAssetName, typeof(UnityEngine.Object));
		if (request == null)
		{
			// Both failure paths still call the callback with null, so the define's count advances
			// and it can complete with a null entry.
			iCallback(iAssetName, null);
			DebugLog.LogError("[ResourceManager]：アセットバンドル {0} からアセット {1} を読み込むことができませんでした", iAssetBundleName, iAssetName);
			yield break;
		}

		while (!request.IsDone())
		{
			if (m_Download == null) m_Download = StartCoroutine(_Download());
			yield return null;
		}

		var result = request.GetAsset<UnityEngine.Object>();
		
		if (result != null) iCallback(iAssetName, result);
		else
		{
			DebugLog.LogError("[ResourceManager]：アセットバンドル {0} にアセット {1} が存在していません", iAssetBundleName, iAssetName);
			iCallback(iAssetName, null);
		}
	}
	#endregion
	#endregion
}
