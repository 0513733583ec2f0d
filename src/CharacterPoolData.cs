/*
 * Inspector-serializable pool settings for one model type, holding its source prefab, pooled
 * instance list, three integer limits and a coroutine handle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PCE2.CharacterModel;

/// <summary>
/// キャラクタプールデータ(UnityInspector 設定用)
/// </summary>
[Serializable]
public struct CharacterPoolData {
	public ModelList m_Type;
	public GameObject m_Prefab;
	public List<GameObject> m_Pool;
	public int m_MaxCount;
	public int m_PrepareCount;
	public int m_Interval;
	public Coroutine m_ReleaseCheck;
}
