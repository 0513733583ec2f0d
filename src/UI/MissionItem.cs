/*
 * One row of the mission window, made of a mission text, up to six star icons, a number label and
 * a mark group. The mark group shows either a check for cleared or a cross for failed. Initialize
 * must run first, because it looks up the child GUI objects that every other method uses. A mark
 * can be shown at once or with a scale-in that starts at 2.5 times size, plays a sound and moves
 * the row to the front. ClearMark hides the mark, after an optional fade, and the pause and finish
 * methods act on the mark's current easing animation.
 */
using UnityEngine;
using UnityEngine.UI;
using DORLABEX;
using System.Linq;

namespace UI
{
	/// <summary>
	///  ミッション表示のアイテムクラス
	/// </summary>
	public class MissionItem : MonoBehaviour
	{
        private    Text            mMissionText;       ///< ミッション名表示
        private    DLGUI           mStarGroupGUI;      ///< 星グループ
        /// <summary>
        /// Parent of both the check and failed marks; its Active flag is what IsShowMark reports.
        /// </summary>
        private    DLGUI           mMarkGroupGUI;      ///< マークグループ
        private    DLGUI           mCheckGUI;          ///< クリアマーク
        private    DLGUI           mFailedGUI;         ///< 失敗マーク
        private    DLGUI           mNoTextGUI;         ///< ミッション番号表示

        /// <summary>
        ///  初期化
        /// </summary>
        public void Initialize()
        {
            // Children are found by fixed paths, so the prefab hierarchy must use these names.
            mMissionText = this.FindObject( "MissionGroup/MissionTextGroup/MissionText").GetComponent<Text>();
            mStarGroupGUI = this.GetGUI( "MissionGroup/StarGroup" );
            mMarkGroupGUI = this.GetGUI( "CheckGroup/MarkGroup" );
            mCheckGUI = mMarkGroupGUI.GetGUI( "Check" );
            mFailedGUI = mMarkGroupGUI.GetGUI( "Failed" );
            mNoTextGUI = this.GetGUI( "No/Text" );
        }

		/// <summary>
		/// ミッション番号の指定
		/// </summary>
		/// <param name="iNo">ミッション番号</param>
		public void SetNo( int iNo )
		{
			// A negative number clears the label; zero or more is shown with a trailing period, so
			// 2 becomes "2.".
			if( iNo < 0 )
			{
				mNoTextGUI.ClearText();
			}
			else
			{
				mNoTextGUI.Components.Text.SetText( string.Format( "{0}.", iNo ), false, true );
			}
		}

        /// <summary>
        ///  星数を指定
        /// </summary>
        ///  @param[in] iStarVal           表示する星数
        public void SetStarVal(int iStarVal)
        {
            // 星の有効無効
            foreach( int index in Enumerable.Range( 0, 6 ))
            {
                // Only six star slots exist (Star0 to Star5): 3 shows Star0 to Star2, values above
                // 6 show all six, and 0 or less shows none.
                mStarGroupGUI.GetGUI( "Star{0}", index).Active = (index < iStarVal);
            }
        }

        /// <summary>
        ///  クリアと失敗を消す
        /// </summary>
        /// <param name="iFadeTime">フェードアウトの時間</param>
        public void ClearMark( float iFadeTime = 0.0f )
        {
			// With a positive time the mark fades to alpha 0 and is then deactivated with alpha
			// reset to 1, so the next show starts opaque.
			if( iFadeTime > 0.0f )
			{
				// Running animations are removed first so a scale-in still playing does not
				// overlap the fade.
				mMarkGroupGUI.DeleteAllAnim();

				DLFadeAnimation animation = mMarkGroupGUI.AnimFade( 0, new DLGUI.AnimationInfoArg( iFadeTime, 0 ) );
				animation.FinishAnimation.AddListener( a => {
					mMarkGroupGUI.SetAlpha( 1.0f );
					mMarkGroupGUI.Active = false;
				} );
			}
			else
			{
	            // With no fade time the mark is stopped, made opaque and hidden at once.
	            mMarkGroupGUI.DeleteAllAnim();
				mMarkGroupGUI.SetAlpha( 1.0f );
                mMarkGroupGUI.Active = false;
			}
        }

        /// <summary>
        ///  クリアフラグが表示されているか
        /// </summary>
        public bool IsShowMark()
        {
            // True from a Show call until ClearMark finishes hiding the group.
            return mMarkGroupGUI.Active;
        }

        /// <summary>
        ///  クリア表示
        /// </summary>
        ///  @param[in] iAnimationTime      拡縮アニメーションの再生時間
        /// @retval 以下の条件の時 : 成功エフェクトを出す時に取得可能です
        /// (それ以外は null を返す)
        public DLScaleAnimation ShowCheckMark(float iAnimationTime = 0.0f)
        {
            // Alpha is forced to 1 so a mark left partly faded by an interrupted ClearMark fade
            // shows fully.
            mMarkGroupGUI.SetAlpha(1.0f);
            mMarkGroupGUI.Active = true;
            mCheckGUI.Active = true;
            mFailedGUI.Active = false;

			// Only a positive time animates and returns the scale animation; otherwise the mark
			// snaps to normal scale and null is returned.
			if( iAnimationTime > 0.0f )
			{
                // サウンドの再生
                SoundManager.Instance.Play(CommonSETagEnum.CommonSETag.MissionSuccess);

				mMarkGroupGUI.DeleteAllAnim();
				// The mark starts at 2.5 times its size and shrinks to 1 with a back easing.
				mMarkGroupGUI.SetScale( Vector2.one * 2.5f );
				DLGUI.AnimationInfoArg arg = new DLGUI.AnimationInfoArg( iAnimationTime, 0 );
				arg.Type = DLEasing.Type.EASING_TYPE_BACK;
				arg.InOutType = DLEasing.InOutType.EASING_INOUT_TYPE_IN;
				DLScaleAnimation animation = mMarkGroupGUI.AnimScale( Vector2.one, arg );
				animation.FinishAnimation.AddListener( a => {
					mMarkGroupGUI.SetAlpha( 1.0f );
				} );

				// Moving this row to the last sibling slot draws it above the other rows while the
				// enlarged mark shrinks.
				this.GetGUI().Transform.SetAsLastSibling();

                return animation;
			}
			else
			{
				mMarkGroupGUI.DeleteAllAnim();
				// Scale is reset in case an earlier animated show was cut off mid-shrink.
				mMarkGroupGUI.SetScale( Vector2.one );
			}

            return null;
        }

        /// <summary>
        ///  失敗マーク表示
        /// </summary>
        ///  @param[in] iAnimationTime      拡縮アニメーションの再生時間
        public void ShowFailedMark(float iAnimationTime = 0.0f)
        {
            mMarkGroupGUI.SetAlpha( 1.0f );
            mMarkGroupGUI.Active = true;
            mCheckGUI.Active = false;
            mFailedGUI.Active = true;
			// Follows the same flow as ShowCheckMark with the failed mark and sound, but the
			// animation is not returned.
			if( iAnimationTime > 0.0f )
			{
                // サウンドの再生
                SoundManager.Instance.Play(CommonSETagEnum.CommonSETag.MissionFailed);
				mMarkGroupGUI.DeleteAllAnim();
				mMarkGroupGUI.SetScale( Vector2.one * 2.5f );

				DLGUI.AnimationInfoArg arg = new DLGUI.AnimationInfoArg( iAnimationTime, 0 );
				arg.Type = DLEasing.Type.EASING_TYPE_BACK;
				arg.InOutType = DLEasing.InOutType.EASING_INOUT_TYPE_IN;
				DLScaleAnimation animation = mMarkGroupGUI.AnimScale( Vector2.one, arg );
				animation.FinishAnimation.AddListener( a => {
					mMarkGroupGUI.SetAlpha( 1.0f );
				} );

				this.GetGUI().Transform.SetAsLastSibling();
			}
			else
			{
				mMarkGroupGUI.DeleteAllAnim();
				mMarkGroupGUI.SetScale( Vector2.one );
			}
        }

        /// <summary>
        ///  マークのアニメーションをポーズするか
        /// </summary>
        ///  @param[in] iPauseFlg    ポーズフラグ
        public void SetMarkAnimationPause(bool iPauseFlg)
        {
            // Acts on the first easing animation component on the mark object; with none present
            // the call does nothing.
            DLEasingAnimationBase animation = mMarkGroupGUI.GameObject.GetComponent<DLEasingAnimationBase>();
            if( animation != null )
            {
                animation.IsPause = iPauseFlg;
            }
        }

		/// <summary>
		///  マークにアニメーションがあるかどうか
		/// </summary>
		public bool IsMarkAnimation()
		{
            DLEasingAnimationBase animation = mMarkGroupGUI.GameObject.GetComponent<DLEasingAnimationBase>();
			// Animations are components on the mark object, so their presence is checked by
			// component lookup.
			return animation != null;
		}

		/// <summary>
		///  マークのアニメーションの終了
		/// </summary>
		public void FinishMarkAnimation()
		{
			// Jumps to the end state: animations removed, full alpha and normal scale, with the
			// mark left shown or hidden as it was.
			mMarkGroupGUI.DeleteAllAnim();
			mMarkGroupGUI.SetAlpha( 1.0f );
			mMarkGroupGUI.SetScale( Vector2.one );
		}

        /// <summary>
        /// ミッション名を指定
        /// </summary>
        ///  @param[in] iText        表示するテキスト
        public void SetMissionText(string iText, bool iScaleWidth = false)
        {
			// The GUI of the text object; its parent is the container whose width and scale are
			// adjusted.
			DLGUI missionGUI = mMissionText.GetGUI();

			// 幅が一定値を超えたら収まるように調整
			if( iScaleWidth )
			{
				// The parent's current width is the space the text must fit into.
				float beforeWidth = missionGUI.GetParent().GetWidth();

                // なぜか退避状態だとサイズ変更が効かないため
                // ここでサイズを戻しといて、どんなサイズに収まっても対応できるようにする
                missionGUI.GetParent().RectTransform.offsetMax = new Vector2( 0.0f, 1.0f );
                missionGUI.GetParent().SetWidth( 3000.0f );

                Vector2 newScale = Vector2.one;
                float newWidth = mMissionText.GetPreferredSize( iText, false ).x;
                // Text wider than that space scales both axes by old width over new width, so 400
                // available and 500 needed gives 0.8; text that fits keeps scale 1.
                if( beforeWidth < newWidth )
                {
                    float parameter = beforeWidth / newWidth;
                    newScale = new Vector2( parameter, parameter );
                }

                // The computed scale goes on the parent, leaving the Text component's font size
                // unchanged.
                missionGUI.GetParent().SetScale( newScale );
                //マルチコンポのサイズ変更の幅を消して、
                missionGUI.RemoveChildren();
				//もとに戻す
                missionGUI.GetParent().SetWidth( beforeWidth + 100.0f );
			}
            // マルチコンポのサイズ変更の幅を消しておく
            missionGUI.RemoveChildren();

			//表示テキストを変更
            mMissionText.SetText( iText, false, true );
        }

		/// <summary>
		///  ミッションタイトルテキストのフォントサイズ（※タブレット解像度の値のため解像度が変わる場合は適宜返還してください）取得
		/// </summary>
		public int GetMissionTextFontSize()
		{
			// Returns the font size set on the Text component, which the width scaling in
			// SetMissionText does not change.
			return mMissionText.fontSize;
		}
    }
}
