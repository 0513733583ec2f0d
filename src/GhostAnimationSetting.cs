//----------------------------------------------------------------------
/*!
\file
\brief		ゴーストアニメーション設定クラス
\date		2016/03/18
*/
//----------------------------------------------------------------------

using UnityEngine;

[CreateAssetMenu(fileName = "GhostAnimationSetting", menuName = "Settings/GhostAnimationSetting", order = 3)]
public class GhostAnimationSetting : ModelAnimationSetting
{
    /// <summary>
    /// Clears first so the list ends up with exactly one entry per GhostAnimationList name, with no
    /// clip set on any of them.
    /// </summary>
    public GhostAnimationSetting()
    {
        m_AnimationList.Clear();
        _SetState(typeof(PCE2.Ghost.Animation.GhostAnimationList));
    }

    /// <summary>
    /// Appends one AnimationData for each member name of the given enum type, in the value-sorted
    /// order that Enum.GetNames returns.
    /// </summary>
    private void _SetState(System.Type iType)
    {
        foreach (var name in System.Enum.GetNames(iType))
        {
            m_AnimationList.Add(new AnimationData(name));
        }
    }
}
