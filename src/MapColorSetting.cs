/*
 * Holds a map's color setup: a side material, a back material placed 2.0 units deep by default,
 * and a list of color variations.
 */
using UnityEngine;
using System.Collections.Generic;

using PCE2.MapModel;

/**
 *	@brief	マップの色設定
 */
[CreateAssetMenu(fileName = "MapColorSetting", menuName = "Settings/MapColorSetting", order = 1)]
public class MapColorSetting : ScriptableObject
{
    public SideMaterial m_SideMaterial;
    public Material     m_BackMaterial;
    public float        m_BackDepth = 2.0f;
    public List<ColorVariation> m_Variation = new List<ColorVariation>();
}
