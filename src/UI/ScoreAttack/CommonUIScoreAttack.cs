/*
 * Builds and shows the score attack course select screen. CourseSelectMap reads every score attack
 * course from the tuning parameters and game records into CourseInfo objects placed on a 4 by 10
 * grid, then fills the matching icon elements. EffectUnlock plays the padlock animation for newly
 * unlocked courses and adds them to the saved unlock list. CourseSelectInfomation shows the
 * details of one CourseInfo. Its Initialize and LoadThumbnailMap must run before Refresh, which
 * looks up the course's thumbnail in the loaded map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DORLABEX;

namespace UI.ScoreAttack
{
	
	/// <summary>
	///  各コースの情報
	/// </summary>
	public class CourseInfo
	{
		/// <summary>
		/// Set by _InitializeData for every course it builds; a grid cell with no course stays null
		/// instead.
		/// </summary>
		public GameTuningParamCource Param          = null;	// チューニングパラメータ
		public string CourseName;								// コース名
		public string CourseText;								// 説明文
		public string UnlockText;								// アンロック条件説明文
		/// <summary>
		/// True only when a game record exists and its play count is zero; a course with no record
		/// is not marked new.
		/// </summary>
		public bool	New;										// 未プレイフラグ（画面を表示してから）
		public bool	Lock;										// コースロックフラグ
		/// <summary>
		/// Set when a course that needs the unlock check is unlocked but its ID is not yet in the
		/// saved unlock list.
		/// </summary>
		public bool	BeginEffect;								// 今から開放演出するコース
		public long	Hiscore;									// ハイスコア
		/// <summary>
		/// Zero or below means no ranking, and Refresh then shows "- - -" with no arrow.
		/// </summary>
		public int  Ranking;									// 順位
		public bool RankingUpper;								// 上がっているか
		public bool PracticeMode;								// プラクティスモードかどうか
		public PCE2.Define.PlayRank Rank = PCE2.Define.PlayRank.None;	// 今のランク
	}

	/// <summary>
	///  スコアアタック
	/// </summary>
	public class CourseSelectInfomation : MonoBehaviour
	{
		/// <summary>
		/// Covers this object's sprites and text, except the unlock condition text, which
		/// Initialize removes.
		/// </summary>
		private Grayscaler      mGrayscaler;					// 背景スプライト、文字列　グレースケール化にするか否かを管理する
		private RankIcon        mRankIcon;              // ランクアイコン
		private DLGUI           mThumbnailGUI;				// サムネイルのGUI
		private DLGUI	        mUnlockGroup;				// 開放グループ
		private DLGUI	        mLockGroup;                 // 施錠グループ
		private DLGUI	        mCourseNameGUI;				// コース名
		private DLGUI           mHiscoreGUI;		        // ハイスコア
		private DLGUI	        mRankingGUI;				// 順位
		private DLGUI	        mRankingGroupGUI;           // ランキンググループ
		private DLGUI	        mHiscoreGroupGUI;           // ハイスコアグループ
		private DLGUI	        mPracticeGUI;				// プラクティスモードグループ
		private DLGUI	        mCourseTextGUI;				// 説明文
		private DLGUI	        mNewGUI;					// New表示
		/// <summary>
		/// Slot 0 holds the up arrow and slot 1 the down arrow, as set by the two index constants.
		/// </summary>
		private DLGUI[]         mRankingArrowGUIList = new DLGUI[2]; // ↑↓スプライト
        // ↑↓スプライトのインデックス
        private const int mUpArrowIndex = 0;        //!< 上矢印インデックス
        private const int mDownArrowIndex = 1;      //!< 下矢印インデックス

        // ローディング
        private LoadingIcon mRankLoadingIcon;

        // サムネイルスプライトの配列
        Dictionary<int, Sprite> mThumbnailMap = new Dictionary<int, Sprite>();

        /// <summary>
        /// 初期化処理.
        /// </summary>
        /// <param name="iGrayscaleMaterial">グレースケールマテリアル</param>
        public void Initialize( Material iGrayscaleMaterial )
        {
			// The Grayscaler is built first so that the unlock text can be removed from it further
			// down.
			mGrayscaler = new Grayscaler();
			mGrayscaler.Initialize(this.gameObject, iGrayscaleMaterial);

            // コース情報のゲームオブジェクトを取得
            DLGUI client = this.GetGUI("ClientGroup");

            // 名称のゲームオブジェクトを取得
            mCourseNameGUI      = client.GetGUI("CourseName");

            // 各オブジェクトの取得
            mThumbnailGUI       = client.GetGUI( "Thumbnail" );
            mUnlockGroup        = client.GetGUI( "UnlockGroup" );
            mHiscoreGroupGUI    = mUnlockGroup.GetGUI( "HiscoreGroup" );
            mHiscoreGUI         = mHiscoreGroupGUI.GetGUI( "Score" );
            mCourseTextGUI      = mUnlockGroup.GetGUI( "InfomationGroup/Text" );
			if(SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.IsLanguageJP())
			{
				// Japanese course descriptions get a line spacing of 1.54; for other languages the
				// unlock condition text gets 1.4 instead.
				mCourseTextGUI.Components.Text.lineSpacing = 1.54f;
			}

			mNewGUI             = mUnlockGroup.GetGUI( "NewGroup" );
            mLockGroup          = client.GetGUI( "LockGroup" );
            
            // アンロック条件文が表示されるGUIを取得し 初期値を変更しておく
            DLGUI textGui = mLockGroup.GetGUI("Text");

			if (!SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.IsLanguageJP()) 
			{
				textGui.Components.Text.lineSpacing = 1.4f;
			}
	
            // グレースケール対象から除外
			mGrayscaler.RemoveText(textGui.Components.Text);

            mRankingGroupGUI    = mUnlockGroup.GetGUI( "RankGroup" );

            mRankIcon           = mRankingGroupGUI.FindObject("RankIcon").GetComponent<RankIcon>();
            mRankingGUI         = mRankingGroupGUI.GetGUI( "Ranking/Rank" );
			DLGUI arrowGroupGUI = mRankingGroupGUI.GetGUI( "Ranking/ArrowGroup" );
			mRankingArrowGUIList[mUpArrowIndex] = arrowGroupGUI.GetGUI("Up");
			mRankingArrowGUIList[mDownArrowIndex] = arrowGroupGUI.GetGUI("Down");
            DLGUI loadGroupGui  = mRankingGroupGUI.GetGUI("Ranking/LoadingIcon");
            mRankLoadingIcon    = loadGroupGui.GameObject.GetComponent<LoadingIcon>();
            // The ranking loading icon is set up here, so _ShowRankLoadingIcon and
            // _HideRankLoadingIcon need Initialize to have run.
            mRankLoadingIcon.Initialize();

            mPracticeGUI        = mUnlockGroup.GetGUI( "PracticeGroup" );
        }

        /// <summary>
        /// サムネイルテクスチャ一括ロード処理
        /// </summary>
        /// <param name="iLoadThumbnailIDList">ロードが必要なサムネイルIDのリスト</param>
        public void LoadThumbnailMap(HashSet<int> iLoadThumbnailIDList)
        {
            const string SCATK_THUMBNAIL_PATH = "UI/OutGame/Score/CourseSelect/Images/Thumbnail/";
            foreach(int thumbnailID in iLoadThumbnailIDList)
            {
                // D2 pads the ID to at least two digits: ID 7 loads ".../Thumbnail/sa07", and 123
                // loads "sa123".
                string path = string.Format("{0}sa{1:D2}", SCATK_THUMBNAIL_PATH, thumbnailID);
                Sprite sprite = Resources.Load<Sprite>(path);
                // Dictionary.Add throws on a key that is already present, so an ID loaded by an
                // earlier call cannot be passed again. A path that Resources cannot find stores
                // null.
                mThumbnailMap.Add(thumbnailID, sprite);
            }
        }

        /// <summary>
        /// コース情報をセット（コース変更時）
        /// </summary>
        /// <param name="iCourseInfo">コース情報</param>
        public void Refresh( CourseInfo iCourseInfo )
        {
			// A null course falls through to the else branch, which shows the locked group with a
			// red "Not Found Course" name.
			if(iCourseInfo != null)
			{
	            // 名称の設定
	            mCourseNameGUI.SetText( iCourseInfo.CourseName );

	            // サムネイル情報
	            mThumbnailGUI.SetImage( mThumbnailMap[iCourseInfo.Param.saThumbnailId] );
	
	            // ロック情報の設定
	            mLockGroup.Active        = iCourseInfo.Lock;

	            // アンロック情報
	            mUnlockGroup.Active      = !mLockGroup.Active;

	            if(mUnlockGroup.Active == true)
	            {
	                // プラクティスモードの演出表示
	                mPracticeGUI.Active = iCourseInfo.PracticeMode;

	                // プラクティスモードの場合は、ランキングとハイスコアグループは表示しない
	                mRankingGroupGUI.Active = !mPracticeGUI.Active;
	                // Practice courses hide both the ranking and the high score groups, so their
	                // rank and score texts are left unchanged below.
	                mHiscoreGroupGUI.Active = !mPracticeGUI.Active;

					// ランク演出
					mRankingGUI.Active = true;

					// プレイランク
					if(iCourseInfo.PracticeMode == false)
					{
						// The rank icon, the ranking position and the high score are updated only
						// for non-practice courses.
						mRankIcon.SetRankIcon(iCourseInfo.Rank);

						// ランク
						if(0 < iCourseInfo.Ranking)
						{
							// Exactly one arrow is shown: up when the rank improved, and down
							// otherwise.
							mRankingArrowGUIList[mUpArrowIndex].Active  = iCourseInfo.RankingUpper;
							mRankingArrowGUIList[mDownArrowIndex].Active = !iCourseInfo.RankingUpper;
							mRankingGUI.SetText( SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetSeparatedNumber( iCourseInfo.Ranking ) );
						}
						else
						{
							mRankingArrowGUIList[mUpArrowIndex].Active = false;
							mRankingArrowGUIList[mDownArrowIndex].Active = false;
							mRankingGUI.SetText( "- - -" );
						}
						
						// ハイスコア
						if (0 < iCourseInfo.Hiscore)
						{
							// The long score is narrowed to int before formatting, so this display
							// relies on scores fitting in an int.
							mHiscoreGUI.SetText( SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetSeparatedNumber( (int)iCourseInfo.Hiscore ) );
						}
						else
						{
							mHiscoreGUI.SetText( "- - -" );
						}
					}

	                // 説明文
	                string info = iCourseInfo.CourseText;
	                mCourseTextGUI.SetText( info );

	                // New演出
	                mNewGUI.Active = iCourseInfo.New;

	                // An unlocked course clears any greyscale left over from a locked course shown
	                // earlier.
	                mGrayscaler.Reset();
	            }
	            else
	            {
					// Locked courses are greyed at 0.7, but the unlock condition text was removed
					// from the Grayscaler and keeps its colour.
					mGrayscaler.Grayscale(0.7f);

	                // 開放条件の文字列設定
	                mLockGroup.GetGUI( "Text" ).SetText( iCourseInfo.UnlockText );
				}
			}
			else
			{
				mLockGroup.Active        = true;
				mUnlockGroup.Active      = !mLockGroup.Active;
				// The name text uses rich text colour markup so that a missing course shows in
				// red.
				mCourseNameGUI.SetText( "<color=red>Not Found Course</color>" );
			}
        }

        /// <summary>
        /// ランキング情報のロード表示
        /// </summary>
        public void _ShowRankLoadingIcon()
        {
            // This only shows the icon; it does not hide the rank itself, which _HideRank does.
            mRankLoadingIcon.Show();
        }

        /// <summary>
        /// ランキング情報のロード非表示
        /// </summary>
        public void _HideRankLoadingIcon()
        {
            mRankLoadingIcon.Hidden();
        }

        /// <summary>
        /// ランキング情報の非表示
        /// </summary>
        public void _HideRank()
        {
            // Hides both arrows and the rank text. Refresh turns the rank text back on but not the
            // arrows, which Refresh sets only for non-practice courses.
            mRankingArrowGUIList[mUpArrowIndex].Active = false;
            mRankingArrowGUIList[mDownArrowIndex].Active = false;
            mRankingGUI.Active = false;
        }

	}

	/// <summary>
	/// スコアアタック
	/// </summary>
	public class CourseSelectMap : MonoBehaviour
	{
		/// <summary>
		/// Indexed by the PlayRank value cast to int, so it needs one sprite for each rank S to E
		/// (0 to 5); None (-1) has no entry.
		/// </summary>
		public Sprite[] RankSpirteList = new Sprite[6];
		/// <summary>
		/// Row index first, then column: 4 rows by 10 columns, matching Element1 to Element40 in
		/// the icon group.
		/// </summary>
		private DLGUI[,] mIconObjectList    = new DLGUI[4,10];  // コースアイコンのゲームオブジェクト
		private CourseInfo[,] mCourseList   = new CourseInfo[4,10];

		/// <summary>
		/// Counts the _EffectUnlock coroutines still running. Each adds one when it starts and
		/// takes one away when it ends, and EffectUnlock waits for this to reach zero.
		/// </summary>
		private int mEffectCount;

		/// <summary>
		/// 初期化処理.
		/// </summary>
		public void Initialize()
		{
			_InitializeData();
            _InitializeCourseIcon();
		}

		/// <summary>
		/// GUIの取得
		/// </summary>
		public DLGUI GetIconGUI(int iRowIndex, int iColumnIndex)
		{
			return mIconObjectList[iRowIndex,iColumnIndex];
		}

		/// <summary>
		/// コース情報
		/// </summary>
		public CourseInfo GetCourseInfo(int iRowIndex, int iColumnIndex)
		{
			return mCourseList[iRowIndex,iColumnIndex];
		}

        /// <summary>
        /// 演出
        /// </summary>
        public IEnumerator EffectUnlock()
        {
            mEffectCount = 0;
            // 開放したのリストをチェックするため南京錠リストを取得
            OptionRecords.LocksNews lockOption = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveProperty.GetOptionRecords().LocksOption;

            // Courses are visited column by column, and within each column from the top of the
            // screen down, each start delayed 0.3 seconds after the last.
            foreach(int columnIndex in Enumerable.Range(0, 10))
            {
                foreach (int rowIndex in Enumerable.Range(0, 4))
                {
                    // rowIndex 0 becomes grid row 3 and rowIndex 3 becomes row 0, so the stored
                    // rows are read in reverse.
                    int index = 3 - rowIndex;   // コース情報は、下の行から格納されているため、反転
                    CourseInfo info = mCourseList[index, columnIndex];
                    if(info.BeginEffect == false)
                    {
                        continue;
                    }
                    ++mEffectCount;

                    // 開放したリストに新しく開放したコースを追加
                    lockOption.CourseLockList.Add(info.Param.courceId);

                    // The animation runs as a separate coroutine, so several padlocks can overlap
                    // while this loop keeps staggering their starts.
                    StartCoroutine  (_EffectUnlock(index, columnIndex));
                    yield return new WaitForSeconds(0.3f);
                }
            }
            // Waits frame by frame until every started animation has counted itself down.
            while (mEffectCount > 0)
            {
                yield return 0;
            }
        }


        /// <summary>
        /// データの初期化
        /// </summary>
        private void _InitializeData()
        {
            // フォーカスモードをリセット
            Singleton<Property>.Instance.GameSetting.GetGameModeSetting().Reset();

			MultiLanguageTextManager lang = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;

            // ローカライズテキストの添え字
            const int courseStartIndex  = (int)MultiLanguageTextManager.TextID.SCATK_Course0;
            // The four text IDs are base entries, and a course's text ID or mode text ID is added
            // as an offset. For example, courceTextId 2 reads the entry two after SCATK_Course0.
            const int modeStartIndex    = (int)MultiLanguageTextManager.TextID.SCATK_Mode0;
            const int infoStartIndex    = (int)MultiLanguageTextManager.TextID.SCATK_Course0_Info1;
            const int infoModeStartIndex = (int)MultiLanguageTextManager.TextID.SCATK_Mode0_Info1;

			GameRecords gm_rec = Singleton<QuestController>.Instance.GetGameRecords();

            // アンロック演出するか否かのチェック
            var checkOption = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveProperty.GetOptionRecords();
            List<int> lockCheck = checkOption.LocksOption.CourseLockList;

			GameTuningParam gmparam = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
			foreach(GameTuningParamCource param in gmparam.GetTuningParamCourceTableOfScoreAttack())
			{
				CourseInfo info              = new CourseInfo();
				info.Param          = param;

				// --- コース情報の構成
				string courseText	= lang.GetText((MultiLanguageTextManager.TextID)(courseStartIndex + param.courceTextId));
				string modeText		= lang.GetText((MultiLanguageTextManager.TextID)(modeStartIndex + param.saModeTextId));
				// The name reads "course  >  mode", with the mode part in size 48 rich text.
				info.CourseName		= string.Format("{0}<size=48>  >  {1}</size>", courseText, modeText);

				// 説明文
				info.CourseText		= lang.GetText((MultiLanguageTextManager.TextID)(infoStartIndex + param.courceTextId));
				info.CourseText		+= "\n";
				// The description is the course text and the mode text, joined by one line break.
				info.CourseText		+= lang.GetText((MultiLanguageTextManager.TextID)(infoModeStartIndex + param.saModeTextId));
				
				//--- ロック情報
				string unlockKey    = string.Format("SCATK_Course{0}_Mode{1}_Unlock", param.courceTextId, param.saModeTextId);
                // The unlock text key is built from both IDs, for example course 1 and mode 2 give
                // "SCATK_Course1_Mode2_Unlock".
                info.UnlockText		= lang.GetText(unlockKey);

                info.Lock           = !param.IsUnlock();

                //--- ゲームレコードデータ
                GameRecords.SAParam sa_param		= gm_rec.GetSaParam( param.courceId );

                // With no game record, the high score and ranking fall back to 0 and the course is
                // not new.
                info.Hiscore		= (sa_param != null)? sa_param.Score: 0;		// ハイスコア
				info.New			= (sa_param == null)? false: sa_param.PlayCount == 0;		// プレイした回数０はNEW
                // The rank is derived from the high score through the course's own thresholds, so
                // an unplayed course is ranked from a score of 0.
                info.Rank           = info.Param.GetScoreAttackRank((int)info.Hiscore);
                info.Ranking        = (sa_param != null)? sa_param.Rank: 0;
                // && binds tighter than ||, so the rank counts as up when it is ranked now but was
                // unranked before (previous 0, now 8), or when the number fell (12 to 5). Going
                // from 5 to 8 gives false.
                info.RankingUpper   = sa_param != null && (0 < sa_param.Rank && sa_param.PrevRank <= 0 || sa_param.Rank < sa_param.PrevRank);
                // Grid row 3 holds the practice courses.
                info.PracticeMode   = (param.saRowIdx == 3);   
				// ----

                // ロックチェック対象でアンロックされていた場合
                if (param.IsCheckUnlock() == true &&
                    info.Lock == false &&
                    lockCheck.Exists(iCourseID => iCourseID == info.Param.courceId) == false)
                {
                    // The course is already unlocked in the data, but it still shows the padlock
                    // until EffectUnlock plays its animation.
                    info.BeginEffect = true; 
                }
				// Courses are placed by their own row and column, so a later course in the same
				// cell overwrites an earlier one.
				mCourseList[param.saRowIdx, param.saColumnIdx] = info;
			}
		}
            
        /// <summary>
        /// コースアイコンの初期化
        /// </summary>
        private void _InitializeCourseIcon()
        {
            DLGUI iconGroup = this.GetGUI("CourseListGroup");
            DLGUI bgGroup   = this.GetGUI("CourseBGListGroup");
            // Elements are numbered from 1 in row order, so row i and column k use Element(i*10 +
            // k + 1). For example, row 1, column 0 uses Element11.
            int count = 1;
            string newText = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("SCATK_CS_NewLabel");

            foreach(int i in Enumerable.Range(0, 4))
            {
                foreach(int k in Enumerable.Range(0, 10))
                {
                    // 必要になるオブジェクトを取得
                    DLGUI iconGui = iconGroup.GetGUI("Element{0}", count);
                    DLGUI bgGui   = bgGroup.GetGUI("Element{0}", count);
                    // Vertical lines are shown only on rows 1 and 2, and horizontal lines on none.
                    bgGui.GetGUI("VLine").Active = (i > 0 && i < 3);
                    bgGui.GetGUI("HLine").Active = false;

                    DLGUI newGui  = iconGui.GetGUI("New");
                    newGui.SetText(newText);
                    CourseInfo info = mCourseList[i,k];

					// Courses waiting for the unlock animation show the padlock too, so that
					// _EffectUnlock has a padlock to break.
					if(info.Lock == true || info.BeginEffect == true)
					{
                        // 南京錠を表示
                        iconGui.GetGUI("Lock").Active = true;
					}
					else if( info.New == true )
					{
                        // The practice row shows a flag where the other rows show the New label or
                        // a rank.
                        if(i == 3)
                        {
						    iconGui.GetGUI("Flag").Active = true;
                        }
                        else
                        {
							newGui.Active = true;
                            newGui.SetText(newText);
                        }
					}
                    else if (info.Param != null)
                    {
                        if (i == 3)
                        {
                            iconGui.GetGUI("Flag").Active = true;
                        }
                        else
                        { 
                            DLGUI rank = iconGui.GetGUI("Rank");
                            rank.Active = true;
				            // The sprite is picked by the rank's int value, so RankSpirteList must
				            // hold an entry for every rank value that can reach this line.
				            rank.SetImage(RankSpirteList[(int)info.Rank]);
                        }
                    }

                    // 2行目はメイン背景を表示
                    if (i == 1)
                    {
                        bgGui.GetGUI("Background").Active       = false;
                        // Row 1 swaps the normal background for the main background.
                        bgGui.GetGUI("MainBackground").Active   = true;
                    }

                    // The icons are stored under the same row and column as mCourseList, so
                    // GetIconGUI and GetCourseInfo agree.
                    mIconObjectList[i,k] = iconGui;
                    ++count;
                }
            }
        }
        
        /// <summary>
        /// 開放演出用のコルーチン
        /// </summary>
        private IEnumerator _EffectUnlock(int iRowIndex, int iColumnIndex)
        {
            // 演出を行う際、使用するGUI
            DLGUI gui               = mIconObjectList[iRowIndex, iColumnIndex];
            DLGUI lockGui           = gui.GetGUI("Lock");
            Vector2 effectBeginPos  = new Vector2(-16.4f, -0.8f);
            Vector2 effectEndPos    = new Vector2(16.35f, 7.5f);
            // The burst position is interpolated between two fixed points, with 9 steps across the
            // columns and 3 steps across the rows.
            Vector2 distance        = effectEndPos - effectBeginPos;
            distance.x /= 9;
            distance.y /= 3;
            // Column 0, row 0 gives (-16.4, -0.8), and column 9, row 3 gives (16.35, 7.5), before
            // the 0.4 lift. The z value of 25 is the same for every cell.
            Vector3 effectPos       = new Vector3(effectBeginPos.x + distance.x * iColumnIndex, effectBeginPos.y + distance.y * iRowIndex, 25);
            effectPos.y += 0.4f;

            // 南京錠演出
            yield return StartCoroutine(SingletonMonoBehaviour<UIUtility>.Instance.EffectUnlock(lockGui, effectPos, 30f, 7f));

            // The padlock was the only element shown while waiting, so the New label, flag or rank
            // that _InitializeCourseIcon skipped is revealed here.
            CourseInfo info  = mCourseList[iRowIndex, iColumnIndex]; 
            DLGUI displayGui = null;

            // 条件で回ったのはLockのみの為、フラグやランクは演出を行う
			if(info.New == true)
			{
                if (iRowIndex == 3)
                {
			        displayGui = gui.GetGUI("Flag");
                }
                else
                {
                    displayGui = gui.GetGUI("New");
                }
			}
            else if (info.Param != null)
            {
                if (iRowIndex == 3)
                {
                    displayGui = gui.GetGUI("Flag");
                }
                else
                { 
                    displayGui = gui.GetGUI("Rank");
				    displayGui.SetImage(RankSpirteList[(int)info.Rank]);
                }
            }

            // 表示するものがある場合は、フェードインで表示
            if (displayGui != null)
            {
        		// The element is activated at zero alpha and faded to full over 0.5 seconds.
        		displayGui.Active = true;
        		displayGui.SetAlpha(0f);
				displayGui.AnimFade(1f, new DLGUI.AnimationInfoArg(0.5f, 0));
				yield return StartCoroutine(displayGui.WaitAnim());
            }

            // The count goes down even when nothing was revealed, so EffectUnlock's wait always
            // ends.
            --mEffectCount;
        }
	}
    // End of class
}
// End of namespace
