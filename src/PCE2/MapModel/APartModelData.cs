/*
 * Groups, for Unity serialization, the root object of a map part with its left, center and right
 * pieces.
 */
using UnityEngine;

namespace PCE2.MapModel {
    /// <summary>
    /// Aパーツのモデル
    /// </summary>
    [System.Serializable]
    public struct APartModelData {
        public GameObject   m_Apart;                                // オブジェクトの格納
        public GameObject   m_Left;                                 // 左
        public GameObject   m_Center;                               // 中央
        public GameObject   m_Right;                                // 右
    }
}
