//----------------------------------------------------------------------
/*!
\file
\brief		モデルアニメーション設定クラス
\date		2016/03/22
*/
//----------------------------------------------------------------------

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base for the animation setting assets; the shown subclasses fill m_AnimationList from enum names
/// in their constructors and leave m_AnimationName untouched.
/// </summary>
public class ModelAnimationSetting : ScriptableObject
{
    public List<AnimationData> m_AnimationList = new List<AnimationData>();
    // AnimationList.csで使うための文字列リスト
    public List<string> m_AnimationName = new List<string>();
}
