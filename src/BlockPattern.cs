/*
 * ScriptableObject asset, created from the Settings/BlockPattern menu entry, that holds an
 * editable list of BlockPatternData entries.
 */
using PCE2.MapData;
using System.Collections.Generic;
using UnityEngine;
using PCE2.Pattern;
using PCE2;

[CreateAssetMenu(fileName = "BlockPattern", menuName = "Settings/BlockPattern", order = 10)]
public class BlockPattern : ScriptableObject
{
    public List<BlockPatternData> m_BlockTypeList = new List<BlockPatternData>();
    public static BlockPattern Get() { return null; }
}
