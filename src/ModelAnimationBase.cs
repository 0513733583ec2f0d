/*
 * Poses the GameObject by sampling AnimationClips directly, with UpdateAnimation advancing
 * m_PlayTime by a fixed frame step on each call. PlayAction and PlayCommon pick clips by index
 * from m_Setting or m_CommonSetting, and can queue a second clip that replaces the first once it
 * has run its full length. Stop parks the current clip in m_PrvClip, and Play rewinds and restores
 * a parked clip. The layer level is cleared when a non-looping clip ends or on Stop.
 */
using UnityEngine;

public class ModelAnimationBase : MonoBehaviour {
	/// <summary>
	/// アニメーション更新
	/// </summary>
	/// <param name="iDuration">開始点からの差分時間をフレーム数で指定する</param>
	public void UpdateAnimation(int iDuration=0)
	{
		// After Stop the current clip is null, so nothing is sampled and time does not advance.
		if(m_CurClip == null)		return;

		float fTotalTime = m_CurClip.length;

		// 次のアニメの再生時間になった場合は入れ替える
		if(m_CurClip != null && m_NxtClip != null && m_PlayTime >= fTotalTime) {

			m_CurAnimation = m_NxtAnimation;
			m_NxtAnimation = -1;

			m_CurLayerLevel = m_NxtLayerLevel;
			m_NxtLayerLevel = PCE2.Model.Animation.AnimationLayer.None;

			m_CurClip = m_NxtClip;
			m_NxtClip = null;

			m_PlayTime = 0.0f;
		}

		// アニメのインデックスが異なる場合は再生時間をリセットする
		if(m_PrvAnimation != m_CurAnimation) {
			m_PlayTime = 0;
			m_PrvAnimation = m_CurAnimation;
		}

		// ループ機能がONの場合は再生時間を0から順に更新する
		if(m_CurClip.wrapMode == UnityEngine.WrapMode.Loop && m_PlayTime > fTotalTime)
		{
			m_PlayTime=0;
		}
		// ループ機能がOFFの場合は、再生時間が総合再生時間に達するまで更新する
		else
		{
			// Non-looping clips hold at their length and keep sampling the final pose.
			m_PlayTime = Mathf.Clamp(m_PlayTime, 0, fTotalTime);
			// アニメ再生終了
			if(m_PlayTime >= fTotalTime)
			{
				m_CurLayerLevel = PCE2.Model.Animation.AnimationLayer.None;
			}
		}

		m_CurClip.SampleAnimation(this.gameObject, m_PlayTime);

		// Time advances after sampling, so the first call after a switch samples time 0; an
		// iDuration of 2 advances three frames' worth.
		m_PlayTime += PCE2.Define.GameConstants.TimePerFrame * (iDuration+1);
	}

	/// <summary>
	/// m_PrvClip is never cleared, so once Stop has run, Play returns to that clip even after later
	/// PlayAction calls.
	/// </summary>
	public void Play()
	{
		m_PlayTime = 0.0f;

		// 再生中だった場合は、キャッシュからクリップを設定する
		if(m_PrvClip != null)
		{
			m_CurClip = m_PrvClip;
			m_CurAnimation = m_PrvAnimation;
		}
	}

	public void PlayAction(int iActionIndex)
	{
		m_PrvAnimation = m_CurAnimation;

		m_CurAnimation = iActionIndex;
		// The index is not range-checked, and a next clip queued by an earlier two-index call
		// stays queued.
		m_CurClip = m_Setting.m_AnimationList[iActionIndex].m_Clip;
	}

	public void PlayCommon(int iActionIndex)
	{
		m_PrvAnimation = m_CurAnimation;

		m_CurAnimation = iActionIndex;
		m_CurClip = m_CommonSetting.m_AnimationList[iActionIndex].m_Clip;
	}

	public void PlayAction(int iActionIndex, int iNextIndex)
	{
		m_PrvAnimation = m_CurAnimation;

		m_CurAnimation = iActionIndex;
		m_NxtAnimation = iNextIndex;

		m_CurClip = m_Setting.m_AnimationList[iActionIndex].m_Clip;
		// On the swap, m_CurLayerLevel takes m_NxtLayerLevel, which these methods never set.
		m_NxtClip = m_Setting.m_AnimationList[iNextIndex].m_Clip;
	}

	public void PlayCommon(int iActionIndex, int iNextIndex)
	{
		m_PrvAnimation = m_CurAnimation;

		m_CurAnimation = iActionIndex;
		m_NxtAnimation = iNextIndex;

		m_CurClip = m_CommonSetting.m_AnimationList[iActionIndex].m_Clip;
		m_NxtClip = m_CommonSetting.m_AnimationList[iNextIndex].m_Clip;
	}

	public void Stop()
	{
		// 登録されているアニメーションがあり、アニメが再生されている場合は停止する
		if (m_CurAnimation != -1 && m_CurClip != null)
		{
			m_PrvClip = m_CurClip;
			m_CurClip = null;

			m_PrvAnimation = m_CurAnimation;
		}

		// アニメレイヤを初期化する
		m_CurLayerLevel = PCE2.Model.Animation.AnimationLayer.None;
	}

	/// <summary>再生時間</summary>
	protected float m_PlayTime;

	/// <summary>アニメーションコンポーネント</summary>
	public UnityEngine.Animation m_Animation;

	/// <summary>現在のアニメーションクリップ</summary>
	protected AnimationClip m_CurClip;

	/// <summary>次のアニメーションクリップ</summary>
	protected AnimationClip m_NxtClip;

	/// <summary>前のアニメーションクリップ</summary>
	protected AnimationClip m_PrvClip;

	/// <summary>アニメーションリスト</summary>
	public ModelAnimationSetting m_Setting;

	/// <summary>共通アニメーション用設定</summary>
	public ModelAnimationSetting m_CommonSetting;

	/// <summary>現在のアニメーション</summary>
	protected int m_CurAnimation = -1;

	/// <summary>前のアニメーション</summary>
	protected int m_PrvAnimation = -1;

	/// <summary>次のアニメーション</summary>
	protected int m_NxtAnimation = -1;

	/// <summary>現在の優先度</summary>
	protected PCE2.Model.Animation.AnimationLayer m_CurLayerLevel = PCE2.Model.Animation.AnimationLayer.None;

	/// <summary>次の優先度</summary>
	protected PCE2.Model.Animation.AnimationLayer m_NxtLayerLevel = PCE2.Model.Animation.AnimationLayer.None;

	/// <summary>強制再生できるアニメーションの定義</summary>
	protected static readonly PCE2.Model.Animation.OtherAnimationList[] MoveMapStateList = new[]
	{
		PCE2.Model.Animation.OtherAnimationList.SmallMoveMap_01,
		PCE2.Model.Animation.OtherAnimationList.SmallMoveMap_02,
		PCE2.Model.Animation.OtherAnimationList.SmallMoveMap_03,
		PCE2.Model.Animation.OtherAnimationList.SmallMoveMap_04,
		PCE2.Model.Animation.OtherAnimationList.LargeMoveMap_01,
		PCE2.Model.Animation.OtherAnimationList.LargeMoveMap_02,
		PCE2.Model.Animation.OtherAnimationList.LargeMoveMap_03,
		PCE2.Model.Animation.OtherAnimationList.LargeMoveMap_04,
		PCE2.Model.Animation.OtherAnimationList.LargeMoveMap_05,
		PCE2.Model.Animation.OtherAnimationList.LargeMoveMap_06,
		PCE2.Model.Animation.OtherAnimationList.LargeMoveMap_07,
		PCE2.Model.Animation.OtherAnimationList.LargeMoveMap_08,
		PCE2.Model.Animation.OtherAnimationList.LargeMoveMap_09,
		PCE2.Model.Animation.OtherAnimationList.LargeMoveMap_10,
		PCE2.Model.Animation.OtherAnimationList.BossLargeMoveMap_01,
		PCE2.Model.Animation.OtherAnimationList.BossLargeMoveMap_02,
		PCE2.Model.Animation.OtherAnimationList.BossLargeMoveMap_03,
		PCE2.Model.Animation.OtherAnimationList.BossLargeMoveMap_04,
	};

	/// <summary>通常のアニメーションの定義</summary>
	protected static readonly PCE2.Model.Animation.OtherAnimationList[] GeneralStateList = new []
	{	// ボス用の汎用ダンス
		PCE2.Model.Animation.OtherAnimationList.BossDemo_01,
		PCE2.Model.Animation.OtherAnimationList.BossDemo_02,
		PCE2.Model.Animation.OtherAnimationList.BossDemo_03,
		PCE2.Model.Animation.OtherAnimationList.BossDemo_04,
		PCE2.Model.Animation.OtherAnimationList.BossDemo_05,
		PCE2.Model.Animation.OtherAnimationList.BossDemo_06,
		PCE2.Model.Animation.OtherAnimationList.BossDemo_07,
		PCE2.Model.Animation.OtherAnimationList.BossDemo_08,
		PCE2.Model.Animation.OtherAnimationList.BossDemo_09,
		PCE2.Model.Animation.OtherAnimationList.BossDemo_10,
		PCE2.Model.Animation.OtherAnimationList.General_01,
		PCE2.Model.Animation.OtherAnimationList.General_02,
		PCE2.Model.Animation.OtherAnimationList.General_03,
		PCE2.Model.Animation.OtherAnimationList.General_04,
		PCE2.Model.Animation.OtherAnimationList.General_05,
		PCE2.Model.Animation.OtherAnimationList.General_06,
		PCE2.Model.Animation.OtherAnimationList.General_07,
		PCE2.Model.Animation.OtherAnimationList.General_08,
		PCE2.Model.Animation.OtherAnimationList.General_09,
		PCE2.Model.Animation.OtherAnimationList.General_10,
	};
}
