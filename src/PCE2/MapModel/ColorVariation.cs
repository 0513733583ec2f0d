/*
 * Bundles two front materials and two alpha materials into one serializable color set.
 */
using System;

using UnityEngine;

namespace PCE2.MapModel {
    [Serializable]
    public struct ColorVariation {
        public Material m_FrontMaterial1;
        public Material m_FrontMaterial2;
        public Material m_AlphaMaterial1;
        public Material m_AlphaMaterial2;
    }
}
