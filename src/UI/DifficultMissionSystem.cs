/*
 * Turns the first mission item into a four-step difficulty picker (Practice, Easy, Normal, Hard)
 * driven by a SelectMenu found under MissionGroup. _InitializeDisplay loads the four localized
 * labels and sets the mission title, using a variant key for a fixed set of course ids. It also
 * caches the up and down arrows and subscribes _ChangeDifficult to the menu's change event. Each
 * change, from Next, Prev, SetDifficult or the menu itself, rewrites item 0's text and star count
 * and hides the arrow at either end. While UpdateSystemFlg is true, a change also writes practice
 * mode and difficulty to the game settings and resets the game timer. The public methods need
 * _InitializeDisplay to have run, since mMenu is assigned there.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using DORLABEX;
using System.Linq;

namespace UI
{
	/// <summary>
	///  難易度選択用ミッションシステムクラス
	/// </summary>
	public class DifficultMissionSystem : AdventureMissionSystemBase
	{
        /// <summary>
        /// When false, _ChangeDifficult updates only the display and leaves game settings and the
        /// timer untouched.
        /// </summary>
        private bool mUpdateSystemFlg = true;     ///< プレイモードを更新するか

		/// <summary>
		/// Courses listed here get the mission title key with "2" appended.
		/// </summary>
		private readonly List<int> ChaseFruitsCourseIDList = new List<int>()
		{
			10915,
			10415,
			10215,
			10115,
			10515,
			10615,
			10715,
			10815,
			10315,
			11015,
			22115,
			22116,
			22117,
			22118,
		};

		/// <summary>
		/// Assigned in _InitializeDisplay; null before that.
		/// </summary>
		private    SelectMenu      mMenu;					///< 選択メニュー
        /// <summary>
        /// Indexed by difficulty 0 to 3 in the order Practice, Easy, Normal, Hard.
        /// </summary>
        private    string[]        mDifficultTextList = new string[4]; ///< 各選択肢のテキスト
		/// <summary>
		/// Index 0 holds the Up arrow, index 1 the Down arrow.
		/// </summary>
		private    DLGUI[]         mArrowGUIList = new DLGUI[2];       ///< 左右矢印リスト

        /// <summary>
		///  ひとつ上の難易度を選択
		/// </summary>
		public void NextDifficult()
		{
			mMenu.Next();
		}

		/// <summary>
		///  ひとつ下の難易度を選択
		/// </summary>
		public void PrevDifficult()
		{
			mMenu.Prev();
		}

        /// <summary>
        /// 難易度変更通知のイベントを追加登録
        /// </summary>
        /// <param name="iEvent">難易度変更通知イベント</param>
		public void AddChangeDifficultEvent( UnityAction<int,SelectMenu> iEvent )
		{
			// Listeners get the new index and the menu; notifications sent from SetDifficult pass
			// null as the menu.
			mMenu.OnChangeSelect.AddListener( iEvent );
		}

		/// <summary>
		///  難易度の指定
		/// </summary>
		///  @param[in] iDifficult      難易度インデックス
		///  @param[in] iForceRefresh   難易度に変化がなくても、変更通知を出す
		public void SetDifficult( int iDifficult, bool iForceRefresh )
		{
			// Out-of-range input is clamped, so -1 becomes 0 (Practice) and 7 becomes 3 (Hard).
			iDifficult = Mathf.Clamp( iDifficult, 0, 3 );
			MissionItem item = mMissionItemList[0];
			item.SetMissionText( mDifficultTextList[iDifficult] );
			item.SetStarVal( iDifficult );

			// 難易度が変わったなら通知する
			if( mMenu.SelectIndex != iDifficult )
			{
				// The event fires before SelectIndex is updated, so listeners reading the menu
				// still see the old index.
				mMenu.OnChangeSelect.Invoke( iDifficult, null );
				mMenu.SelectIndex = iDifficult;    
			}
			// 強制的に更新して
			else if( iForceRefresh )
			{
				// Re-sends the unchanged index so listeners, and with them the game settings, are
				// applied again.
				mMenu.OnChangeSelect.Invoke( iDifficult, null );
			}
		}
		

		/// <summary>
		///  左右矢印のクリア
		/// </summary>
		public void ClearArrow()
		{
			mArrowGUIList[0].Active = false;
			mArrowGUIList[1].Active = false;
		}

        /// <summary>
        ///  表示リソースの初期化
        /// </summary>
        protected override void _InitializeDisplay()
        {
            MultiLanguageTextManager mulManager = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;

            // 難易度関連テキスト初期化
            string[] difficultyTextAry = new string[4] { "Practice", "Easy", "Normal", "Hard" };
            foreach( int index in Enumerable.Range( 0, 4 ) )
            {
                // Builds keys such as "ADV_RD_TimeEasy" from the label table.
                mDifficultTextList[index] = mulManager.GetText( "ADV_RD_Time" + difficultyTextAry[index] );
            }

            // 親タイトル変更
            int objectNum = GameFramework.Instance.GetMapFramework().GetMapObjectNum();
            // ここで特殊な条件が必要ならば入力
            string missionTitleId = "ADV_RD_TimeTitle";
            int courceId = mCourseParam.courceId;
            if( ChaseFruitsCourseIDList.Exists( iID => { return iID == courceId; } ) )
            {
                missionTitleId += "2";
            }
            mWindowGUI.GetGUI( "MissionTitle" ).Components.Text.SetText( mulManager.GetText( missionTitleId, objectNum.ToString() ), false, true );

            // 矢印リストの取得
            DLGUI arrowGUI = mWindowGUI.GetGUI( "ArrowGroup" );
            mArrowGUIList[0] = arrowGUI.GetGUI( "Up" );
            mArrowGUIList[1] = arrowGUI.GetGUI( "Down" );


            // 難易度メニュー生成
            mMenu = mWindowGUI.FindObject( "MissionGroup" ).GetComponent<SelectMenu>();
            // This subscription is what routes every menu selection change into _ChangeDifficult.
            mMenu.OnChangeSelect.AddListener( _ChangeDifficult );
        }

        /// <summary>
        ///  難易度の変更通知受け取り
        /// </summary>
        ///  @param[in] iSelectIndex    選択難易度インデックス
        ///  @param[in] iMenu           難易度選択メニュー
        private void _ChangeDifficult(int iSelectIndex, SelectMenu iMenu)
        {
            // ミッション名称
            MissionItem item = mMissionItemList[0];
            item.SetMissionText( mDifficultTextList[iSelectIndex] );
            // The star count equals the index, so Practice shows no stars and Hard shows three.
            item.SetStarVal( iSelectIndex );

            // 矢印の設定
            mArrowGUIList[0].Active = iSelectIndex > 0;
            // The Up arrow is hidden at Practice (0) and the Down arrow at Hard (3), as there is
            // nothing further in that direction.
            mArrowGUIList[1].Active = iSelectIndex < 3;

            // サウンドの再生
            if( iMenu != null )
            {
                // A null menu means the change came from SetDifficult, which plays no sound.
                SoundManager.Instance.Play( CommonSETagEnum.CommonSETag.menu_wa );
            }

            if( mUpdateSystemFlg )
            {
                // 練習設定
                Singleton<Property>.Instance.GameSetting.GetGameModeSetting().SetPractice( iSelectIndex == 0 );

                // 難易度設定
                int diff = Mathf.Clamp( iSelectIndex - 1 , 0 , 2 );
                // The menu index maps to difficulty by subtracting one and clamping to 0 to 2:
                // Practice and Easy both give 0, Normal 1, Hard 2. Practice is told apart only by
                // the SetPractice flag set just above.
                Singleton<Property>.Instance.GameSetting.AdventureSetting.SetDifficulty( diff );

                // タイマーの初期化
                GameFramework.Instance.InitTimer();
            }
        }

        /// <summary>
        ///  難易度実際初期化が行われるかどうかを返す
        /// </summary>
        public bool UpdateSystemFlg
        {
            get { return mUpdateSystemFlg; }
            // Set this before a change to choose whether it also reaches the game settings.
            set { mUpdateSystemFlg = value;}
        }
	}
}
