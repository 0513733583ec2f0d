/*
 * Pairs an animation name with its clip, which starts unassigned.
 */
using UnityEngine;

[System.Serializable]
public struct AnimationData {
    public string m_Name;
    public AnimationClip m_Clip;

    public AnimationData(string iName) {
        m_Name = iName;
        m_Clip = null;
    }

}
