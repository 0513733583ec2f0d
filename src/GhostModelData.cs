/*
 * Holds the 2D and 3D model sets that GhostModel switches between.
 */
using PCE2;
using UnityEngine;
using ModelData  = PCE2.GhostModel.ModelData;
using ObjectData = PCE2.GhostModel.ObjectData;

/// <summary>ゴーストのパービスモデル管理</summary>
public class GhostModelData : MonoBehaviour
{
    public ModelData m_Model2D, m_Model3D;
}
