/*
 * Holds shared screen effects as a singleton MonoBehaviour. Most methods find their panel under
 * "UICanvas" by name each time they run and animate it through DLGUI fades and moves. The wait
 * icon is the only object cached, so Initialize must run before SetShowWait. The public fade and
 * flash methods start their coroutines and return at once, while FlashTitleDisplay and
 * EffectUnlock are coroutines that callers can wait on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using DORLABEX;

namespace UI
{
    /// <summary>
    /// 汎用UI演出を管理するクラス.
    /// </summary>
    public class UIUtility : SingletonMonoBehaviour<UIUtility>
    {
		private LoadingIcon mWaitIcon;
		
		/// <summary>
		/// 初期化.
		/// </summary>
		public void Initialize()
		{
			GameObject waitIcon = GameObject.Find("UICanvas").FindObject("WaitIcon");
			mWaitIcon = waitIcon.GetComponent<LoadingIcon>();
			mWaitIcon.Initialize();
		}

        /// <summary>
        ///  指定したUIをフェードインさせる
        /// </summary>
        public void FadeInFilter( float iFadeTime = 0.4f )
        {
            GameObject canvas = GameObject.Find("UICanvas");
            GameObject panel = canvas.FindObject("BlackFilter");
            // "Fade in" here clears the black filter to transparent and then disables it.
            StartCoroutine( _FadeInFilter( panel, iFadeTime ) );
        }

        /// <summary>
        ///  指定したUIをフェードアウトさせる
        /// </summary>
        public void FadeOutFilter( float iFadeTime = 0.4f )
        {
            GameObject canvas = GameObject.Find("UICanvas");
            GameObject panel = canvas.FindObject("BlackFilter");
            StartCoroutine( _FadeOutFilter( panel, iFadeTime ) );
        }

        /// <summary>
        /// 画面を白くフラッシュ.
        /// </summary>
        public void FlashDisplay()
		{
			GameObject canvas = GameObject.Find("UICanvas");
			GameObject panel = canvas.FindObject("FlashPanel");

			StartCoroutine( _FlashDisplay( panel ) );
		}

		/// <summary>
		/// タイトル画面用の画面を白くフラッシュ.
		/// </summary>
		public IEnumerator FlashTitleDisplay()
		{
			GameObject canvas = GameObject.Find("UICanvas");
			GameObject flash_panel = canvas.FindObject("FlashPanel");

			DLGUI panel_gui = flash_panel.ToGUI();
			// Any running animation on the flash panel is cancelled first, so a new flash always
			// starts from half alpha.
			panel_gui.DeleteAllAnim();
			panel_gui.Active = true;
			panel_gui.SetAlpha(0.5f);
			panel_gui.AnimFade(0, new DLGUI.AnimationInfoArg(0.75f, 0));
			yield return StartCoroutine(panel_gui.WaitAnim());
			panel_gui.Active = false;
		}

		/// <summary>
		/// オブジェクトの明滅開始
		/// </summary>
		public void BlinkGameObject(int iBlinkVal, float iAnimationTime, GameObject iTargetObject)
		{
			DLGUI gui = iTargetObject.ToGUI();
			gui.DeleteAllAnim();
			gui.SetAlpha(1f);
			DLFadeAnimation anim = gui.AnimFade(0f, new DLGUI.AnimationInfoArg(iAnimationTime, 0));
			anim.LoopTypeProp = DLEasingAnimationBase.LoopType.LOOP_TYPE_COUNT;
			// The fade toward zero loops with reversal; iBlinkVal 3 sets MaxLoopCount to 7.
			anim.MaxLoopCount = (2 * iBlinkVal + 1);
			anim.LoopKindProp = DLEasingAnimationBase.LoopKind.LOOP_REVERSE;
			anim.FinishAnimation.AddListener((iAnim) => 
				{
					// When the loops end, alpha is forced back to 1 and the animation stops
					// applying to the target, so the object always finishes fully visible.
					iAnim.IgnoreApplyTarget = true;
					gui.SetAlpha(1f);
				});
		}

		/// <summary>
		/// ロード中表示
		/// </summary>
		public void SetShowWait(bool iShowFlg)
		{
			if (iShowFlg)
			{
				// Both the object's active flag and the icon's own Show or Hidden state are set
				// together.
				mWaitIcon.gameObject.ToGUI().Active = true;
				mWaitIcon.Show();
			}
			else
			{
				mWaitIcon.gameObject.ToGUI().Active = false;
				mWaitIcon.Hidden();
			}
		}

		/// <summary>
		/// 南京錠のUI演出
		/// </summary>
		/// <param name="iLockGUI">自分自身のGUI</param>
		/// <param name="iEffectPosition">エフェクト表示の為のワールド座標</param>
		/// <param name="iJumpOffset">跳ね上がり回数を決める値(iAnimOffset以上の値にしてください)</param>
		/// <param name="iUpOffset">上昇して消えるまでの移動量</param>
		public IEnumerator EffectUnlock(DLGUI iLockGUI, Vector3 iEffectPosition, float iJumpOffset, float iUpOffset)
		{
			float pos = iLockGUI.GetPositionY();
			// 南京錠振動
			DLMoveYAnimation anim = iLockGUI.AnimMoveY(pos - 8f, new DLGUI.AnimationInfoArg(0.088f, 0f));
			anim.LoopTypeProp = DLEasingAnimationBase.LoopType.LOOP_TYPE_COUNT;
			anim.MaxLoopCount = 10;
			anim.LoopKindProp = DLEasingAnimationBase.LoopKind.LOOP_REVERSE;
			yield return StartCoroutine(iLockGUI.WaitAnim());

			// 上に上がる
			iLockGUI.AnimMoveY(pos + iJumpOffset, new DLGUI.AnimationInfoArg(0.18f, 0f));
			DLGUI up_gui = iLockGUI.GetGUI("Up");
			// The "Up" child moves up by iUpOffset while the padlock jumps by iJumpOffset.
			up_gui.AnimMoveY(up_gui.GetPositionY() + iUpOffset, new DLGUI.AnimationInfoArg(0.08f, 0f));
			yield return StartCoroutine(iLockGUI.WaitAnim());

			// SE再生
			SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Unlock);

			// エフェクト表示
			Singleton<EffectGenerator>.Instance.CreateEffect(Effect.EffectID.KEY_BREAK, null, iEffectPosition);

			// 上がり続けてフェードアウト
			iLockGUI.AnimMoveY(pos, new DLGUI.AnimationInfoArg(1.0f, 0f));
			// The padlock moves back to its start height while it fades to zero, and the later
			// wait lets both animations run together.
			iLockGUI.AnimFade(0f, new DLGUI.AnimationInfoArg(0.6f, 0.4f));
			yield return StartCoroutine(iLockGUI.WaitAnim());
		
			// The padlock ends up inactive, so its area is clear for whatever the caller shows
			// next.
			iLockGUI.Active = false;

			yield return new WaitForSeconds(0.1f);
		}

        /// <summary>
        /// 指定したUIをフェードインさせる
        /// </summary>
        private IEnumerator _FadeInFilter( GameObject iPanelObject, float iAnimationTime )
        {
            DLGUI filter = iPanelObject.ToGUI();
			// This only acts on a filter that is visible and not animating; otherwise the call
			// does nothing.
			if( filter.Active == true && 
				filter.IsAnim() == false )
			{
				if (iAnimationTime > 0.0f) 
				{
					filter.AnimFade(0.0f, new DLGUI.AnimationInfoArg(iAnimationTime, 0));
					yield return StartCoroutine(filter.WaitAnim());
				}
				else
				{
					// A time of zero or less sets the alpha at once with no animation.
					filter.SetAlpha(0.0f);
				}
				filter.Active = false;
			}
        }

        /// <summary>
        /// 指定したUIをフェードアウトさせる
        /// </summary>
        private IEnumerator _FadeOutFilter( GameObject iPanelObject, float iAnimationTime )
        {
            DLGUI filter = iPanelObject.ToGUI();
            // A filter that is already active is left as it is, so calling this twice does not
            // restart the fade.
            if( filter.Active == false)
            {
				filter.Active = true;
				if (iAnimationTime > 0.0f) 
				{
					filter.SetAlpha(0.0f);
					filter.AnimFade (1.0f, new DLGUI.AnimationInfoArg (iAnimationTime, 0));
					yield return StartCoroutine(filter.WaitAnim());
				}
				else
				{
					filter.SetAlpha(1.0f);
				}
            }
        }

        /// <summary>
        /// 画面を白くフラッシュ.
        /// </summary>
        private IEnumerator _FlashDisplay( GameObject iPanelObject )
		{
			DLGUI panel_gui = iPanelObject.ToGUI();
			panel_gui.DeleteAllAnim();
			panel_gui.Active = true;
			panel_gui.SetAlpha(0f);
			// The flash rises to 0.3 alpha in 0.05 seconds, falls back over the same time, and the
			// panel is then disabled.
			panel_gui.AnimFade(.3f, new DLGUI.AnimationInfoArg(0.05f, 0));
			yield return StartCoroutine(panel_gui.WaitAnim());
			panel_gui.AnimFade(0, new DLGUI.AnimationInfoArg(0.05f, 0));
			yield return StartCoroutine(panel_gui.WaitAnim());
			panel_gui.Active = false;
		}

	}
}
