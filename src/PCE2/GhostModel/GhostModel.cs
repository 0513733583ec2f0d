using UnityEngine;

namespace PCE2.GhostModel {
    /// <summary>
    /// モデルファイルとエフェクトファイルを一括管理
    /// </summary>
    [System.Serializable]
    public struct ObjectData {
        /// <summary>
        /// Holds the objects for one visual state of a ghost.
        /// </summary>
        public GameObject           m_Root;             // 格納
        public GameObject           m_Effect;           // エフェクト
        public GhostModelAnimation  m_Animator;         // アニメーター
    }

    /// <summary>
    /// モデルのデータ一覧
    /// </summary>
    [System.Serializable]
    public struct ModelData {
        /// <summary>
        /// One ObjectData per ModelState other than None.
        /// </summary>
        public GameObject   m_Root;             // ゴーストオブジェクトルート

        public ObjectData   m_Normal;           // 通常状態
        public ObjectData   m_Ijike;            // イジケ状態
        public ObjectData   m_Angry;            // 怒り状態
        public ObjectData   m_Medama;           // 目玉状態
    }

    /// <summary>
    /// ゴーストのモデルステート状態
    /// </summary>
    public enum ModelState {
        /// <summary>
        /// None is 0, so an unset state is None. Normal through Medama are 1 to 4.
        /// </summary>
        None = 0,
        Normal,                         // 通常状態
        Ijike,                          // イジケ状態
        Angry,                          // 怒り状態
        Medama,                         // 目玉状態
    }
}
