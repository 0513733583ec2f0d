//----------------------------------------------------------------------
/*!
\file
\brief		パックマンのアニメーションを設定するクラス
\date		2016/03/18
*/
//----------------------------------------------------------------------

using UnityEngine;

[CreateAssetMenu(fileName = "PacmanAnimationSetting", menuName = "Settings/PacmanAnimationSetting", order = 3)]
public class PacmanAnimationSetting : ModelAnimationSetting
{
    /// <summary>
    /// Clears first so the list holds exactly one clipless entry per PacmanAnimationList name and
    /// nothing else.
    /// </summary>
    public PacmanAnimationSetting()
    {
        m_AnimationList.Clear();
        _SetState(typeof(PCE2.Pacman.Animation.PacmanAnimationList));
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
