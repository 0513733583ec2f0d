/*
 * Pulses a UI object's scale in time with the bass. Play stores a duration and a target scale and
 * turns polling on. Each later Update starts a scale animation from one to the target when no
 * animation is running on the object and SoundManager reports a bass response. Stop sets the scale
 * back to one and turns polling off. Start must have run before Stop or Update uses the GUI.
 */
using UnityEngine;
using DORLABEX;

namespace UI
{
    /// <summary>
    /// キックするタイミングでオブジェクトを出し入れする
    /// ※キックはSoundManagerのBassを呼んで判定
    /// </summary>
    public class KickScaler : MonoBehaviour
    {
        // Play中かどうか
        private bool mPlay = false;
        // アニメーションにかける時間
        private float mAnimationTime = 0.0f;
        // 拡大率
        private Vector2 mScale = Vector2.zero;

        // 制御するオブジェクトのGUIコンポーネント
        private DLGUI mGUI;

        // Use this for initialization
        void Start()
        {
            this.mGUI = DORLABEX.Extensions.GetGUI(this);
        }

        // Update is called once per frame
        void Update()
        {
            // The IsPlayAnim check stops a pulse from starting while another is running, so bass
            // hits during a pulse are dropped.
            if (this.mPlay && this.mGUI.IsPlayAnim() == false && SingletonMonoBehaviour<SoundManager>.Instance.IsShouldResponseBass() == true)
            {
                // 拡大縮小アニメーション
                DLScaleAnimation lAnimation = this.mGUI.AnimScale(Vector2.one, this.mScale, new DLGUI.AnimationInfoArg(this.mAnimationTime, 0.0f));
                lAnimation.LoopKindProp = DLEasingAnimationBase.LoopKind.LOOP_REVERSE;
                lAnimation.LoopTypeProp = DLEasingAnimationBase.LoopType.LOOP_TYPE_COUNT;
                lAnimation.MaxLoopCount = 2;
                lAnimation.FinishAnimation.AddListener(iAnim =>
                {
                    // 変更を適用済みの為、アニメーション終了時の値は上書きしない
                    iAnim.IgnoreApplyTarget = true;
                });
            }
        }

        // 起動
        public void Play(float iAnimationTime, Vector2 iScale)
        {
            this.mAnimationTime = iAnimationTime;
            this.mScale = iScale;
            this.mPlay = true;
        }

        // 停止
        public void Stop()
        {
            // 拡大率を戻しておく
            this.mGUI.SetScale(Vector2.one);

            // A pulse that is already running is not cancelled here. Only later pulses are
            // prevented.
            this.mPlay = false;
        }
    }
}
