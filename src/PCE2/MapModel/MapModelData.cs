/*
 * Gathers the map's model objects for cookies, gimmicks, floor, walls, decorations and other items
 * into one serializable struct, with the part pieces nested as an APartModelData in m_Parts.
 */
using System;

using UnityEngine;

namespace PCE2.MapModel {
    /// <summary>
    /// マップのモデルを一括管理
    /// </summary>
    [Serializable]
    public struct MapModelData {
        public GameObject   m_Cookie;                               // クッキー
        public GameObject   m_Gimmick;                              // マップギミック
        public GameObject   m_Floor;                                // 床
        public GameObject   m_Wall;                                 // 壁
        public APartModelData m_Parts;                              // Aパーツのモデルデータ
        public GameObject   m_Combine;                              // 結合装飾
        public GameObject   m_Pattern;                              // 装飾
        public GameObject   m_BreakPattern;                         // 壊れた装飾
        public GameObject   m_Other;                                // その他
        /// <summary>
        /// Held as a Renderer rather than a GameObject, unlike the other fields.
        /// </summary>
        public Renderer     m_BackFloor;                            // 背景用の床
    }
}
