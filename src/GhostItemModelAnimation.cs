/*
 * Play restarts from the first entry of the animation list and its clip.
 */
using UnityEngine;

[System.Serializable]
public class GhostItemModelAnimation : ModelAnimationBase
{

	public GhostItemModelAnimation()
	{
	}

	public void Play()
	{
		m_CurAnimation = 0;
		m_CurClip = m_Setting.m_AnimationList[0].m_Clip;
	}



}
