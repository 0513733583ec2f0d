//----------------------------------------------------------------------
/*!
\file
\brief		パックマンの全部で使用できるアニメーションの登録・名前引用用クラス
\date		2016/03/18
*/
//----------------------------------------------------------------------

using UnityEngine;

[CreateAssetMenu(fileName = "PacmanCommonAnimationSetting", menuName = "Settings/PacmanCommonAnimationSetting", order = 3)]
public class PacmanCommonAnimationSetting : ModelAnimationSetting
{
    /// <summary>
    /// Adds PacmanCommonAnimationList names first, then OtherAnimationList names; a name present in
    /// both enums appears twice, and its first entry comes from the common enum.
    /// </summary>
    public PacmanCommonAnimationSetting()
    {
        m_AnimationList.Clear();
        _SetState(typeof(PCE2.Pacman.Animation.PacmanCommonAnimationList));
        _SetState(typeof(PCE2.Model.Animation.OtherAnimationList));
    }

    /// <summary>
    /// Adds a clipless entry for each name that Enum.GetNames returns, sorted by enum value.
    /// </summary>
    private void _SetState(System.Type iType)
    {
        foreach (var name in System.Enum.GetNames(iType))
        {
            m_AnimationList.Add(new AnimationData(name));
        }
    }
}
