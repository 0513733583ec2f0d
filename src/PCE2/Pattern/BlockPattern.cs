/*
 * Declares a one-value MapBlockType enum and an Inspector-serializable block pattern holding its
 * type, width, height and MapItem array.
 */
using UnityEngine;
using System;
using PCE2.MapData;
using PCE2.Pattern;

namespace PCE2.Pattern{
	/// <summary>
	/// ブロックの種類
	/// </summary>
	public enum MapBlockType {
		Main,
	}
}

/// <summary>
/// マップブロックパターンデータ(UnityInspector 設定用)
/// </summary>
[Serializable]
public struct BlockPatternData {
	public MapBlockType m_Type;
	public int m_Width;
	public int m_Height;
	public MapItem[] m_Pattern;
}
