/*
 * Shows the skin selection screen before an adventure course starts. _Initialize waits one frame,
 * finds SkinSettingSystem in the prefab and initializes it with CourseID and the first material,
 * then maps arrow keys to category and item moves. OK either returns to category 0 or starts the
 * game. Cancel closes the screen, and IsCancel tells the caller which of the two happened. Both
 * are ignored while a skin is loading.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DORLABEX;

namespace UI
{
	public class ModeAdventureSetting : ModeDLBase
	{
		/** コース */
		private int						mCourseID;

		private bool mCancelFlg = false;

		private SkinSettingSystem		mSkinSettingSystem = null;

		protected override string PrefabName {
			get{ return "ModeAdventureSetting"; }
		}

		protected override string PrefabPath {
			get{ return "Adventure/Ready/Prefabs/ModeAdventureSetting"; }
		}

		/// <summary>
		/// Read in _Initialize, so it must be set before the mode initializes.
		/// </summary>
		public int CourseID {
			get{ return mCourseID; }
			set{ mCourseID = value; }
		}

		/// <summary>
		/// False after a game start, true after a cancel.
		/// </summary>
		public bool IsCancel {
			get{ return mCancelFlg;}
			private set{ mCancelFlg = value; }
		}

		//------------------------------------------------------------

		protected override IEnumerator _Initialize()
		{
			yield return 0;

			// スキン設定システムの初期化
			GameObject system_obj = mBaseObject.FindObject("SkinSettingSystem");
			mSkinSettingSystem = system_obj.GetComponent<SkinSettingSystem>();
			mSkinSettingSystem.Initialize(mCourseID, mModeDef.MaterialList[0]);

			// ボタンハンドリング
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.UP, () => {
				mSkinSettingSystem.MoveCategory(true);
			});

			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.DOWN, () => {
				mSkinSettingSystem.MoveCategory(false);
			});

			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.LEFT, () => {
				mSkinSettingSystem.MoveCategoryIndex(true);
			});

			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.RIGHT, () => {
				mSkinSettingSystem.MoveCategoryIndex(false);
			});

			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.OK, () => {
				_GameStart();
			});

			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.CANCEL, () => {
				_CancelMode();
			});
		}

		protected override IEnumerator _BeginScene()
		{
			mBaseGUI.SetAlpha(1.0f);
			yield return 0;
		}

		protected override IEnumerator _EndScene()
		{
			yield return 0;
		}

		protected override IEnumerator _Terminate()
		{
			yield return 0;
		}

		//------------------------------------------------------------
		/// <summary>
		/// ゲームを開始する
		/// </summary>
		private void _GameStart()
		{
			// The decide sound plays even when a load then blocks the start.
			SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);

			//	カテゴリアイコン選択モードでなければ、選択モードにする
			if(mSkinSettingSystem.GetSelectCategoryIndex() != 0)
			{
				//	サウンドを再生しないように設定
				mSkinSettingSystem.MuteFlg = true;

				//	[0]:ゲームスタート
				mSkinSettingSystem.ChangeCategory( 0 );

				//	サウンドの再生設定を戻す
				mSkinSettingSystem.MuteFlg = false;
			}
			else
			{
				//	ロード中ならゲームを開始しない
				if(mSkinSettingSystem.IsLoading){ return;}

				// Only from category 0 and with no load pending does the game start; IsCancel is
				// cleared for the caller.
				mSkinSettingSystem.PlayFrameDecideAnimation();

				mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_RIGHT);
				mCancelFlg = false;
				End(false);
			}
		}

		/// <summary>
		/// モードを閉じる
		/// </summary>
		private void _CancelMode()
		{
			//	ロード中なら閉じない
			if(mSkinSettingSystem.IsLoading){ return;}

			mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_LEFT);
			SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.menu_ka);
			
			// Marks the close as a cancel for whoever reads IsCancel.
			mCancelFlg = true;
			End(false);
		}
	}
}
