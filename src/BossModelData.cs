using UnityEngine;
using System.Collections.Generic;

//==================================================//
/// <summary>
/// Bossで使用するモデルデータを持つ
/// </summary>
//==================================================//
public class BossModelData : MonoBehaviour
{
    /// <summary>
    /// ピボット管理用親
    /// </summary>
    public GameObject m_PivotRoot;

    /// <summary>
    /// 本物
    /// </summary>
    public GameObject m_Body;

    /// <summary>
    /// アニメーション
    /// </summary>
    public Animator m_Animator;

    /// <summary>
    /// 骨データ
    /// </summary>
    public List<GameObject> m_PivotList = new List<GameObject>();
} // Class::BossModelData
