/*
 * Pairs a front material with its alpha-side material in one serializable struct.
 */
using System;

using UnityEngine;

namespace PCE2.MapModel {
    /// <summary>
    /// 表側/透過側のマテリアルを纏める
    /// </summary>
    [Serializable]
    public struct SideMaterial {
        public Material m_FrontMaterial;
        public Material m_AlphaMaterial;
    }
}
