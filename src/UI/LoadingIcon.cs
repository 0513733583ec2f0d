/*
 * A spinning loading icon. Initialize finds the "Image" child, hides it and pauses its easing
 * animation. Show and Hidden act only when visibility actually changes. While the image is
 * visible, Update turns it by hand a fixed -30 degrees about Z each frame, so the speed depends on
 * frame rate.
 */
using UnityEngine;
using DORLABEX;

namespace UI
{
    /// <summary>
    /// ロードアイコン
    /// </summary>
    public class LoadingIcon : MonoBehaviour {
        // イメージのGUI
        private DLGUI mImageGUI;
        // 回転のアニメーション
        private DLEasingAnimationBase mRotateAnimation;
        // 現在の回転角度
        private int mRotZAngle;
        // １フレームに回転する角度
        private int ROT_Z_ANGLE = -30;

        // 初期化
        public void Initialize()
        {
            // 内部パーツの取得及び初期化
            this.mImageGUI = this.GetGUI("Image");
            this.mImageGUI.Active = false;
            this.mRotateAnimation = this.mImageGUI.GameObject.GetComponent<DLEasingAnimationBase>();
            this.mRotateAnimation.IsPause = true;
            this.mRotateAnimation.RefreshProperty(false);
        }

        // 表示
        public void Show()
        {
            if (this.mImageGUI.Active == false)
            {
                this.mImageGUI.Active = true;

                // Showing restarts the angle from 0 and leaves the easing animation paused, since
                // Update drives the rotation instead.
                this.mRotateAnimation.IsPause = true;
                this.mRotZAngle = 0;
            }
        }

        // 非表示
        public void Hidden()
        {
            if (this.mImageGUI.Active == true)
            {
                this.mImageGUI.Active = false;

                // Hiding rewinds the easing animation to time 0 and keeps it paused.
                this.mRotateAnimation.SetTime(0.0f);
                this.mRotateAnimation.IsPause = true;
            }
        }

        // Update is called once per frame
        void Update () {
            // The null check lets Update run safely before Initialize.
            if (this.mImageGUI != null && this.mImageGUI.Active == true)
            {
                // 角度の更新
                Vector3 lEulerAngle = this.mImageGUI.Transform.rotation.eulerAngles;
                // C# % keeps the sign, so the angle runs 0, -30, ... -330, then -360 % 360 = 0,
                // and stays within (-360, 0].
                this.mRotZAngle = (this.mRotZAngle + this.ROT_Z_ANGLE) % 360;
                this.mImageGUI.Transform.rotation = Quaternion.Euler(lEulerAngle.x, lEulerAngle.y, this.mRotZAngle);
            }
        }
    }
}
