/*
 * Defines the request descriptors that ResourcesManager updates as loads and unloads finish. The
 * base class tracks state with flags, and BeginUnload followed by EndUnload moves a define from
 * unloading to unloaded. A bundle define becomes done on its parameterless Notify. An asset define
 * collects each name and object passed to Notify. When the number of notifications reaches the
 * number of requested names, it becomes done, builds a LoadAssetData and runs its optional
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using PCE2;

public abstract class LoadDefineBase
{
	public string AssetBundleName { get; protected set; }
	public bool IsDone { get; protected set; }
	public bool IsUnloading { get; protected set; }
	public bool IsUnloaded { get; protected set; }

	protected LoadDefineBase()
	{
		IsDone = false;
		IsUnloading = false;
		IsUnloaded = false;
	}

	/// <summary>
	/// IsDone is never cleared and IsUnloaded is never reset, so loading again needs a new define.
	/// </summary>
	public void BeginUnload()
	{
		IsUnloading = true;
	}

	public void EndUnload()
	{
		IsUnloading = false;
		IsUnloaded = true;
	}

	public virtual void Notify() { }

	public virtual void Notify(string iAssetName, UnityEngine.Object iObject) { }
}

public class LoadAssetBundleDefine : LoadDefineBase
{
	public LoadAssetBundleDefine(string iAssetBundle)
	{
		AssetBundleName = iAssetBundle;
	}

	public override void Notify()
	{
		IsDone = true;
	}
}

public class LoadAssetDefine : LoadDefineBase
{
	private Dictionary<string, UnityEngine.Object> m_AssetList = new Dictionary<string, UnityEngine.Object>();

	public string[] AssetNames { get; private set; }

	public LoadAssetData AssetData { get; private set; }

	private int m_LoadCnt = 0;

	private Action<LoadAssetData> m_Callback = null;

	public LoadAssetDefine(string iAssetBundle, params string[] iAssetNames)
	{
		AssetBundleName = iAssetBundle;
		AssetNames = iAssetNames;
		m_Callback = null;
	}

	public LoadAssetDefine(Action<LoadAssetData> iCallback, string iAssetBundle, params string[] iAssetNames)
	{
		AssetBundleName = iAssetBundle;
		AssetNames = iAssetNames;
		m_Callback = iCallback;
	}

	public override void Notify(string iAssetName, UnityEngine.Object iObject)
	{
		// A duplicate name keeps its first object but still counts toward completion.
		if (!m_AssetList.ContainsKey(iAssetName))
		{
			m_AssetList.Add(iAssetName, iObject);
		}

		// This counts calls, not distinct names. With AssetNames {"a","b"}, calling Notify("a")
		// twice also reaches 2 and completes with only "a" stored. Null objects from failed loads
		// count as well.
		if (++m_LoadCnt == AssetNames.Length)
		{
			IsDone = true;
			// AssetData wraps this same dictionary, so later ReleaseAsset calls also change what
			// AssetData sees.
			AssetData = new LoadAssetData(m_AssetList);

			// 登録したコールバックの実行
			if (m_Callback != null) m_Callback(AssetData);
		}
	}

	public void Release()
	{
		if (AssetData != null) { AssetData.Release(); AssetData = null; }
		if (m_AssetList != null) { m_AssetList.Clear(); m_AssetList = null; }
	}

	/// <summary>
	/// Removes the entry from the shared dictionary, so it also disappears from AssetData.
	/// </summary>
	public void ReleaseAsset(string iAssetName)
	{
		if (!m_AssetList.ContainsKey(iAssetName)) return;
		m_AssetList.Remove(iAssetName);
	}
}
