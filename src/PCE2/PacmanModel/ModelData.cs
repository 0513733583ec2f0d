/*
 * Holds Pac-Man's root, effect and animation objects and its PacmanModelAnimation in one
 * serializable struct, a type separate from the ghost ModelData.
 */
using System;

using UnityEngine;

namespace PCE2.PacmanModel {
    /// <summary>
    /// パックマンのモデルデータ
    /// </summary>
    [Serializable]
    public struct ModelData {
        public GameObject           m_Root;             // パックマンオブジェクトルート
        public GameObject           m_Effect;           // エフェクト
        public GameObject           m_Animation;        // アニメーション
        public PacmanModelAnimation m_Animator;         // アニメーター
    }
}
