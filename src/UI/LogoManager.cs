/*
 * Drives the logo's fades, slides and a shake in time with the beat. Initialize must run first. It
 * hides the logo, finds the horizontal and vertical blur animations and records the starting Y.
 * While RockBeatFlg is on, Update reacts to a bass hit when the lock is clear: it sets the lock
 * and runs _Rock. _Rock restarts the horizontal blur and, 0.066 s later, the vertical one. The
 * horizontal blur's finish listener clears the lock.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORLABEX;

namespace UI
{
    /// <summary>
    /// ロゴ関係の処理を行うクラス
    /// </summary>
    public class LogoManager : SingletonMonoBehaviour<LogoManager>
    {
        // ロックビートに合わせてぶれるかどうか
        private bool mRockBeatFlg = false;
        // ロゴの初期ポジションY
        private float mInitPosition;
        // ロック中フラグ（メインの処理で発生したアニメーションに割り込ませない）
        private bool mRockFlg;

        // ロゴオブジェクトのGUI
        private DLGUI mLogoGUI;
        // ロゴブレアニメーションリスト
        private DLEasingAnimationBase[] mBlurAnimationList = new DLEasingAnimationBase[2];

        // 初期化
        public void Initialize()
        {
            // GUIの初期化
            this.mLogoGUI = this.GetGUI("Logo");
            this.mLogoGUI.Active = false;

            // ぶれエフェクト関連の設定
            this.mBlurAnimationList[0] = this.mLogoGUI.FindObject("HorizontalBlur").GetComponent<DLEasingAnimationBase>();
            this.mBlurAnimationList[0].FinishAnimation.AddListener(iAnim =>
            {
                // The lock is released when the horizontal blur ends (or when RockBeatFlg is
                // turned off), so one beat cannot restart a blur that is still running.
                this.mRockFlg = false;
            });
            this.mBlurAnimationList[1] = this.mLogoGUI.FindObject("VerticalBlur").GetComponent<DLEasingAnimationBase>();

            // 初期座標を保存しておく
            this.mInitPosition = this.mLogoGUI.GetPositionY();
        }

        // 更新
        void Update()
        {
            // ロックビートに合わせて
            if (this.RockBeatFlg == true && this.mRockFlg == false && SingletonMonoBehaviour<SoundManager>.Instance.IsShouldResponseBass() == true)
            {
                // The lock is set before the coroutine starts, so bass hits in the following
                // frames cannot start another shake.
                this.mRockFlg = true;
                this.StartCoroutine(this._Rock());
            }
        }

        // タイトルロゴの表示
        public IEnumerator ShowTitleLogo()
        {
            // ロゴの表示
            this.mLogoGUI.Active = true;
            // The title entrance always starts from the stored initial Y at alpha 0. It awaits the
            // 1 s fade and the 0.4 s pause, then starts the final move without waiting for it.
            this.mLogoGUI.SetPositionY(this.mInitPosition);
            this.mLogoGUI.SetAlpha(0.0f);

            this.mLogoGUI.AnimFade(1.0f, new DLGUI.AnimationInfoArg(1.0f, 0.0f));
            yield return this.StartCoroutine(this.mLogoGUI.WaitAnim());

            yield return new WaitForSeconds(0.4f);

            this.mLogoGUI.AnimMoveY(250.0f, 405.0f, new DLGUI.AnimationInfoArg(1.0f, 0.0f));
        }

        // メインメニューロゴの表示
        public IEnumerator ShowMainMenuLogo()
        {
            // ロゴの表示
            this.mLogoGUI.Active = true;
            this.mLogoGUI.SetAlpha(0.0f);

            this.mLogoGUI.AnimMoveY(460.0f, 405.0f, new DLGUI.AnimationInfoArg(0.3f, 0.0f));
            // Move and fade start together, and WaitAnim waits for both.
            this.mLogoGUI.AnimFade(1.0f, new DLGUI.AnimationInfoArg(0.3f, 0.0f));
            yield return this.StartCoroutine(this.mLogoGUI.WaitAnim());
        }

        // メインメニューロゴの非表示
        public void Hidden()
        {
            // Only alpha is zeroed and the object stays active, so IsLogoActive returns false
            // afterwards.
            this.mLogoGUI.SetAlpha(0.0f);
        }

        // メインメニューの非表示
        public IEnumerator HiddenMainMenuLogo()
        {
            // ロゴの表示
            this.mLogoGUI.Active = true;
            this.mLogoGUI.AnimMoveY(405.0f, 460.0f, new DLGUI.AnimationInfoArg(0.2f, 0.0f));
            this.mLogoGUI.AnimFade(0.0f, new DLGUI.AnimationInfoArg(0.2f, 0.0f));
            yield return this.StartCoroutine(this.mLogoGUI.WaitAnim());

            // The object is deactivated only after the exit animations have completed.
            this.mLogoGUI.Active = false;
        }

        // ロゴが表示中かどうか
        public bool IsLogoActive()
        {
            // True only after Initialize, while the object is active and alpha is above zero.
            return (this.mLogoGUI != null && this.mLogoGUI.Active == true && this.mLogoGUI.GetAlpha() > 0.0f);
        }

        // ロゴ系のアニメーション中かどうか
        public bool IsLogoAnimation()
        {
            // Counts only easing components on the logo's own GameObject, not those on other
            // objects.
            DLEasingAnimationBase[] lAnimationList = this.mLogoGUI.GameObject.GetComponents<DLEasingAnimationBase>();
            return (lAnimationList.Length > 0);
        }

        // ロックビートを開始
        private IEnumerator _Rock()
        {
            // Each beat unpauses the animation and rewinds it to 0, so it replays from the start.
            this.mBlurAnimationList[0].IsPause = false;
            this.mBlurAnimationList[0].SetTime(0.0f);

            yield return new WaitForSeconds(0.066f);

            this.mBlurAnimationList[1].IsPause = false;
            this.mBlurAnimationList[1].SetTime(0.0f);
        }

        // ロックビートに合わせてぶれるかどうかの取得
        public bool RockBeatFlg
        {
            get { return this.mRockBeatFlg; }

            set
            {
                this.mRockBeatFlg = value;
                // The blur objects are switched on or off with the flag. The setter needs
                // Initialize to have filled the array.
                this.mBlurAnimationList[0].gameObject.SetActive(this.mRockBeatFlg);
                this.mBlurAnimationList[1].gameObject.SetActive(this.mRockBeatFlg);

                // Turning the flag off pauses both blurs, rewinds them to time 0 and releases the
                // lock, so a later enable starts clean.
                if (this.mRockBeatFlg == false)
                {
                    this.mBlurAnimationList[0].IsPause = true;
                    this.mBlurAnimationList[0].SetTime(0.0f);
                    this.mBlurAnimationList[1].IsPause = true;
                    this.mBlurAnimationList[1].SetTime(0.0f);
                    this.mRockFlg = false;
                }
            }
        }
    }
}
