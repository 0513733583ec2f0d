/*
 * Wraps a name-to-object dictionary of loaded assets that an asset define hands over when it
 * completes. Lookups by name log a warning and return null for unknown names. Typed lookups give
 * null wherever an asset is not of the requested type. Release empties the dictionary, which is
 * the same instance the define filled, and drops the reference; the getters must not be called
 * after that.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using PCE2;


public class LoadAssetData
{
	public Dictionary<string, UnityEngine.Object> AssetList { get; private set; }

	public LoadAssetData(Dictionary<string, UnityEngine.Object> iList)
	{
		AssetList = iList;
	}

	public void Release()
	{
		AssetList.Clear();
		AssetList = null;
	}

	public UnityEngine.Object GetAsset(string iAssetName)
	{
		if (!AssetList.ContainsKey(iAssetName))
		{
			DebugLog.LogWarning(LogLevel.Level0, "{0} がリストに存在しません", iAssetName);
			return null;
		}

		return AssetList[iAssetName];
	} 

	public T GetAsset<T>(string iAssetName) where T : UnityEngine.Object
	{
		if (!AssetList.ContainsKey(iAssetName))
		{
			DebugLog.LogWarning(LogLevel.Level0, "{0} がリストに存在しません", iAssetName);
			return null;
		}

		if (AssetList[iAssetName] is T)
		{
			return AssetList[iAssetName] as T;
		}
		
		return null;
	}

	/// <summary>
	/// The result has one slot per stored asset, in dictionary enumeration order. Slots whose asset
	/// is not a T stay null, so the length equals AssetList.Count and not the number of matches.
	/// </summary>
	public T[] GetAssets<T>() where T : UnityEngine.Object
	{
		var keys = AssetList.Keys.ToArray();
		int len = keys.Length;
		T[] assets = new T[len];
		
		for (int i = 0; i < len; i++)
		{
			if (AssetList[keys[i]] is T)
			{
				assets[i] = AssetList[keys[i]] as T;
			}
		}
		
		return assets;
	}

	/// <summary>
	/// Each output index matches the index of the input name. For example, with names {"a","x"} and
	/// only "a" stored, the result is [a, null].
	/// </summary>
	public T[] GetAssets<T>(params string[] iAssetNames) where T : UnityEngine.Object
	{
		int len = iAssetNames.Length;
		string name = string.Empty;
		T[] assets = new T[len];
		
		for (int i = 0; i < len; i++)
		{
			name = iAssetNames[i];
			if (!AssetList.ContainsKey(name)) 
			{
				assets[i] = null;
				DebugLog.LogWarning(LogLevel.Level0, "{0} がリストに存在しません", name);
				continue;
			}
			
			if (AssetList[name] is T)
			{
				assets[i] = AssetList[name] as T;
			}
		}

		return assets;
	}

	/// <summary>
	/// Unlike GetAssets, only matching assets are added, so the list has no null gaps.
	/// </summary>
	public List<T> GetAssetList<T>() where T : UnityEngine.Object
	{
		List<T> list = new List<T>();

		foreach (var item in AssetList.Values)
		{
			if (item is T)
			{
				list.Add(item as T);
			}
		}

		return list;
	}
}
