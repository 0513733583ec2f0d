/*
 * Runs a score-attack ranking board for one course. It loads ranking entries from the profile's
 * BaseRanking over the network, shows them twelve rows at a time, and lets the player scroll,
 * switch filters, view a rank summary or download a replay. The scene hooks _Initialize,
 * _BeginScene, _Update, _EndScene and _Terminate drive the lifecycle, and _BeginScene starts the
 * first load with the own-score filter. Each fetch coroutine subscribes callbacks, polls a wait
 * flag every frame, unsubscribes and then checks for errors; mRankingUserInfoList, mScrollIndex,
 * mSelectIndex and mRankingTotalCount are the shared state that _RefreshList draws. _Update
 * fetches gaps and prunes far entries as the view moves, and calls End() on mCancelFlg once
 * mForceTermSuspendFlg is clear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PCE2;
using PCE2.Bg;
using PCE2.Define;
using PCE2.Font;
using MisaRel;
using UnityEngine;

namespace UI
{
    public class ModeScoreBoard : ModeDLBase
    {
        /// <summary>
        /// Rows visible at once. The row arrays are sized by it, _InitializeGUI looks up
        /// RecordItem1 to RecordItemN, so the prefab needs that many rows, and _MovePage uses it as
        /// the paging step.
        /// </summary>
        private const int RankingDisplayItemValue = 12;
        /// <summary>
        /// RankInfo.SetupReplayStatus offers a replay only for ranks 1 up to this value, so rank 50
        /// gets HasData_OK and rank 51 gets NoData.
        /// </summary>
        private const int ReplayRankLimit         = 50;
        /// <summary>
        /// Entries asked for per ranking request. The own-score load starts half of it before the
        /// player's rank, so rank 50 starts at 35. A gap fetch that finds a loaded entry above the
        /// gap starts this many ranks before that entry.
        /// </summary>
        private const int RankingListGetNum       = 30;
        private const int FriendDataGetNum        = 30;
        /// <summary>
        /// _ReduceData removes entries whose rank lies more than this far outside the visible
        /// window. With mScrollIndex 100 the window is ranks 101 to 112, so ranks below 41 or above
        /// 172 are dropped.
        /// </summary>
        private const int DataKeepRange           = 60;
        /// <summary>
        /// Grey level used for disabled buttons and for the fade-in filter run in _BeginScene.
        /// </summary>
        private const float GrayOutRate = 0.4f;

        private int     mCourseID   ;
        private string  mCourseName;
        private string  mModeName   ;
        /// <summary>
        /// Asks for the mode to end. _Update calls End() on it only while mForceTermSuspendFlg is
        /// false, so a raised flag waits for the pending request or dialog. Error paths in the
        /// fetch and replay coroutines set it after showing their message.
        /// </summary>
        private bool    mCancelFlg  ;
        /// <summary>
        /// When set, fetch coroutines stop right after their wait loops without touching the UI,
        /// and _Terminate only resets the button display.
        /// </summary>
        private bool    mSignedOutFlg;
        
        /// <summary>
        /// True from a coroutine's subscribe step to its unsubscribe step, and while _ShowError's
        /// dialog is open. This keeps End() from running in the middle of a request or while a
        /// message is still on screen.
        /// </summary>
        private bool mForceTermSuspendFlg;
        
        private FilterTypeKind mFilterType;
        /// <summary>
        /// mScrollIndex is the zero-based entry index in the top row, and mSelectIndex is the
        /// highlighted row, 0 to 11. Their sum is the selected entry's index, which for the All and
        /// own-score filters equals rank minus one.
        /// </summary>
        private int            mScrollIndex;
        private int            mSelectIndex;

        private DORLABEX.DLGUI   mTitleTextGUI;
        private DORLABEX.DLGUI   mSummaryGUI;
        private DORLABEX.DLGUI   mRankingListGUI;
        private DORLABEX.DLGUI   mLoadingGUI;
        /// <summary>
        /// Row roots and their Selected highlight children, filled by _InitializeGUI; index 0 is
        /// RecordItem1.
        /// </summary>
        private DORLABEX.DLGUI[] mRankingRecordItemGUIList       = new DORLABEX.DLGUI[RankingDisplayItemValue];
        private DORLABEX.DLGUI[] mRankingRecordItemSelectGUIList = new DORLABEX.DLGUI[RankingDisplayItemValue];

        /// <summary>
        /// Grey the top button and the two centre bottom hints. They are bound in _BeginScene,
        /// driven by RefleshSelectedItemButton and reset in _Terminate.
        /// </summary>
        private Grayscaler mTopButtonGrayScaler         = new Grayscaler();
        private Grayscaler mLeftCenterGrayScaler        = new Grayscaler();
        private Grayscaler mRightCenterGrayScaler       = new Grayscaler();
        /// <summary>
        /// Entry count reported by the server for the current filter. It bounds scrolling and
        /// paging, hides unused rows and stops gap fetches past the end. Zero means there is
        /// nothing to show.
        /// </summary>
        private int        mRankingTotalCount;

        /// <summary>
        /// Loaded entries. For All and own score the list is sparse, kept sorted by rank and
        /// searched by Ranking; for friends it is read by position.
        /// </summary>
        private List<RankInfo> mRankingUserInfoList = new List<RankInfo>();

        /// <summary>
        /// Summary letters in display order. Their count sets how many summary rows exist, and each
        /// letter names a SummaryItem object and its RankIcon child.
        /// </summary>
        private readonly string[] RankNameList = new string[] { "SS", "S", "A", "B", "C", "D", "E" };

        /// <summary>
        /// Replay downloaded by _PlayReplay and its entry's score. _Terminate clears both unless
        /// the next mode is ModeGame.
        /// </summary>
        public static ReplayRecord msReplayRecord = null;
        public static int          msReplayRecordScore;
        
        /// <summary>
        /// Helper component created in _InitializeData for error checks and error dialogs, and
        /// destroyed in _EndScene.
        /// </summary>
        private PCE2Ranking mRanking;
        /// <summary>
        /// Whether replays may be offered; every SetupReplayStatus call receives it.
        /// </summary>
        private bool        mbUGCAllowed = true;

        /// <summary>
        /// Result slot that _IsEndModeByError resets and then reads after _IsEndModeByErrorImpl
        /// runs.
        /// </summary>
        private bool mbEndModeByError;
        
        private Font mFontOrg;
        private int  mFontSizeOrg = 41;
        
        /// <summary>
        /// Next mode after the board. _EndScene uses it to decide on a fade-out and _Terminate
        /// creates the mode it names.
        /// </summary>
        public JumpModeLabel JumpMode { get; set; }
        
        /// <summary>
        /// Set once _InitializeSummary has filled the summary rows, so later switches to the
        /// summary view reuse them without fetching again.
        /// </summary>
        private bool mGotSummary;

        protected override string PrefabName
        {
            get { return "ModeScoreBoard"; }
        }

        protected override string PrefabPath
        {
            get { return "Score/ScoreBoard/Prefabs/ModeScoreBoard"; }
        }

        private bool EnableGamerCard
        {
            get { return false; }
        }

        /// <summary>
        /// Raised by _PlayReplay while a replay download runs and lowered at its error and success
        /// exits; _InitializeData resets it.
        /// </summary>
        public static bool IsAccessReplay { get; set; }

        protected override IEnumerator _Initialize()
        {
            TextExtension.ClearStringList();
            
            // The entrance BGM starts only if nothing is playing. Setup then yields each frame
            // while any dialog is shown, so widgets are built only after dialogs close.
            if (!SingletonMonoBehaviour<SoundManager>.Instance.IsPlayingBGM())
            {
                SingletonMonoBehaviour<SoundManager>.Instance.Play(BGMTagEnum.BGMTag.Entrance, true);
            }
            
            while (SingletonMonoBehaviour<DialogManager>.Instance.IsShowDialog())
            {
                yield return 0;
            }

            _InitializeGUI();
            _InitializeText();
            _InitializeData();

            yield return 0;
        }

        protected override IEnumerator _BeginScene()
        {
            if (EnableGamerCard)
            {
                DORLABEX.DLGUI gamercardGUI = mButtonDisplay.GetGUI("TopGroup/Down");
                if (SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.IsLanguageJP())
                {
                    mFontOrg = gamercardGUI.Components.Text.font;
                    Font fontJP = Singleton<FontManager>.Instance.GetFont(Framework.Instance.JPFont);
                    if (fontJP != null)
                    {
                        gamercardGUI.Components.Text.font = fontJP;
                    }
                    mFontSizeOrg = gamercardGUI.Components.Text.fontSize;
                    gamercardGUI.Components.Text.fontSize = 30;
                }
                gamercardGUI.Components.Text.SetText(SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("Button_GamerCard_XB1"));
            }

            // The grayscalers must be bound before _RefleshSelected, which greys or resets them
            // through RefleshSelectedItemButton.
            mTopButtonGrayScaler.Initialize(mButtonDisplay.GetGUI("TopGroup/Down").GameObject);
            mLeftCenterGrayScaler.Initialize(mButtonDisplay.GetGUI("BottomGroup/LeftCenter").GameObject);
            mRightCenterGrayScaler.Initialize(mButtonDisplay.GetGUI("BottomGroup/RightCenter").GameObject);
            _RefleshSelected();
            
            yield return StartCoroutine(_FadeInFilter(GrayOutRate));
            mBaseGUI.SetAlpha(1.0f);
            
            // mFilterType still holds its default, All (0), so this differs and the load runs.
            // Because bSelectFromMenu is false, a player with no rank falls back to the All list
            // instead of getting an error.
            _ChangeRankingFilter(FilterTypeKind.FilterTypeMyScore);
            
            yield return null;
        }

        protected override void _Update()
        {
            base._Update();

            // Cancel is honoured only when no request or error dialog holds mForceTermSuspendFlg.
            // Otherwise the flag stays raised and is checked again next frame.
            if (mCancelFlg && !mForceTermSuspendFlg)
            {
                mCancelFlg = false;
                End();
                return;
            }

            // Pruning runs every frame before the gap scan, so an entry dropped earlier is fetched
            // again when it scrolls back into view.
            _ReduceData();
            
            // Gap fetches start only while nothing is loading. Each fetch coroutine activates
            // mLoadingGUI before its first yield (StartCoroutine runs synchronously up to there),
            // so the same gap is not requested again on the next frame.
            if (IsActive && !mLoadingGUI.Active)
            {
                if (!mCancelFlg && !mSignedOutFlg)
                {
                    if (mFilterType != FilterTypeKind.FilterTypeSummary)
                    {
                        
                        // Scans the twelve visible indexes and starts one request for the first
                        // placeholder (Score -1) that lies before mRankingTotalCount. The break
                        // stops after that request.
                        foreach (int index in Enumerable.Range(mScrollIndex, RankingDisplayItemValue))
                        {
                            RankInfo info = _FindUserInfo(index);
                            if (info.Score < 0 && index < mRankingTotalCount)
                            {
                                // Friend entries are addressed by list position, so the gap's
                                // index itself is the start position of the request.
                                if (mFilterType == FilterTypeKind.FilterTypeFriend)
                                {
                                    StartCoroutine(_GetFriendDataAdditive(index));
                                }
                                else
                                {
                                    // Chooses a start rank by looking up to 13 indexes on each
                                    // side of the gap. A loaded entry below means fetching from
                                    // the rank right after it. A loaded entry above means starting
                                    // 30 ranks before it. With neither, the start is 15 ranks
                                    // before the gap. Example: a gap at index 40 (rank 41) with
                                    // index 39 loaded as rank 40 gives reqRank 41. Mathf.Max keeps
                                    // every start at rank 1 or above.
                                    int reqRank = Mathf.Max(info.Ranking - 15, 1);
                                    foreach (int i in Enumerable.Range(1, 13))
                                    {
                                        int lowerIndex = index - i;
                                        // Neighbours outside 0 to the total become null, so they
                                        // never count as loaded.
                                        RankInfo lowerInfo = lowerIndex >= 0 ? _FindUserInfo(lowerIndex) : null;
                                        int upperIndex = index + i;
                                        RankInfo upperInfo = upperIndex < mRankingTotalCount ? _FindUserInfo(upperIndex) : null;
                                        if (lowerInfo != null && lowerInfo.Score >= 0)
                                        {
                                            reqRank = lowerInfo.Ranking + 1;
                                            break;
                                        }
                                        else if (upperInfo != null && upperInfo.Score >= 0)
                                        {
                                            reqRank = Mathf.Max(upperInfo.Ranking - RankingListGetNum, 1);
                                            break;
                                        }
                                    }
                                    StartCoroutine(_GetRankingData(reqRank));
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        protected override IEnumerator _EndScene()
        {
            yield return 0;

            // Fade-out is requested only when jumping to a result graph or to the game.
            mFadeOutFlg = JumpMode != JumpModeLabel.ScoreAttackCourseSelect && JumpMode != JumpModeLabel.None;

            // Removes the PCE2Ranking object created in _InitializeData.
            Destroy(mRanking.gameObject);
            mRanking = null;
        }

        protected override IEnumerator _Terminate()
        {
            yield return 0;
            
            // Removes the grey from the three button groups bound in _BeginScene.
            mTopButtonGrayScaler.Reset();
            mLeftCenterGrayScaler.Reset();
            mRightCenterGrayScaler.Reset();
            if (EnableGamerCard && SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.IsLanguageJP())
            {
                DORLABEX.DLGUI gamercardGUI = mButtonDisplay.GetGUI("TopGroup/Down");
                gamercardGUI.Components.Text.SetText(string.Empty);
                gamercardGUI.Components.Text.font = mFontOrg;
                gamercardGUI.Components.Text.fontSize = mFontSizeOrg;
            }            

            // After sign-out no next mode is created and the coroutine ends here.
            if (mSignedOutFlg)
            {
                mButtonDisplay.Reset();
                yield break;
            }

            bool bKeepReplayData = false;
            // Creates the mode named by JumpMode. The ModeGame case also resets the buttons, shows
            // the wait indicator and keeps the downloaded replay.
            switch (JumpMode)
            {
                case JumpModeLabel.ScoreAttackCourseSelect:
                    SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeScoreAttackCourseSelect>(null, new Action(SingletonMonoBehaviour<ModeManager>.Instance.EnableUICanvasPixelPerfect));
                    break;

                case JumpModeLabel.LineGraphResult:
                    SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeLineGraphResult>();
                    break;

                case JumpModeLabel.BarGraphResult:
                    SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeBarGraphResult>();
                    break;

                case JumpModeLabel.ModeGame:
                    mButtonDisplay.Reset();

                    bKeepReplayData = true;
                    SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeGame>();
                    SingletonMonoBehaviour<UIUtility>.Instance.SetShowWait(true);
                    break;

                case JumpModeLabel.None:
                {
                    mButtonDisplay.Reset();
                    break;
                }
            }

            // Replay data survives only into ModeGame; every other jump drops it.
            if (!bKeepReplayData)
            {
                msReplayRecord      = null;
                msReplayRecordScore = 0;
            }
        }

        private void _InitializeGUI()
        {
            DORLABEX.DLGUI summary_gui = mBaseGUI.GetGUI("RankListGroup/SummaryGroup");
            // Rebuilds the summary rows from the first prefab in the mode definition, one per
            // RankNameList letter. Each row is named SummaryItem plus its letter so
            // _InitializeSummary can find it, and its texts start empty.
            summary_gui.RemoveChildren();
            GameObject prefab = mModeDef.PrefabList[0];
            foreach (int i in Enumerable.Range(0, RankNameList.Length))
            {
                GameObject     summaryObj = GameObject.Instantiate(prefab);
                summaryObj.name = "SummaryItem" + RankNameList[i];
                summary_gui.AddChild(summaryObj);
                DORLABEX.DLGUI child_gui = new DORLABEX.DLGUI(summaryObj);
                child_gui.GetGUI("RankIcon/" + RankNameList[i]).Active = true;
                child_gui.GetGUI("Rank").ClearText();
                child_gui.GetGUI("User").ClearText();
                child_gui.GetGUI("Score").ClearText();
            }
            
            mTitleTextGUI           = mBaseGUI.GetGUI("TitleGroup/InfoText");
            mSummaryGUI             = mBaseGUI.GetGUI("RankListGroup/SummaryGroup");
            mRankingListGUI         = mBaseGUI.GetGUI("RankListGroup/ListGroup");

            foreach (int index in Enumerable.Range(0, RankingDisplayItemValue))
            {
                // Rows are RecordItem1 to RecordItem12 in the list group. Each user-name text gets
                // a fixed font and size 40.
                mRankingRecordItemGUIList[index]       = mRankingListGUI.GetGUI("RecordItem{0}", index + 1);
                mRankingRecordItemSelectGUIList[index] = mRankingRecordItemGUIList[index].GetGUI("Selected");

                var text = mRankingRecordItemGUIList[index].GetGUI("UserName");
                text.Components.Text.font = Singleton<FontManager>.Instance.GetFont(FontList.DF_Heisei_W5);
                text.Components.Text.fontSize = 40;
            }

            mLoadingGUI = mBaseGUI.GetGUI("RankListGroup/LoadingIcon");

            // The list stays hidden until a filter load succeeds.
            mRankingListGUI.Active = false;

            // The loading icon is started while its object is active and then hidden. From here
            // on, _ChangeProcessingStatus toggles it, and its Active state serves as the "load in
            // progress" flag read by the input handlers, _Update and _ReduceData.
            LoadingIcon icon = mLoadingGUI.GameObject.GetComponent<LoadingIcon>();
            if (icon != null)
            {
                icon.Initialize();
                icon.Show();
            }

            mLoadingGUI.Active = false;

            // No entry is loaded yet, so every highlight is off and the selection buttons are
            // greyed.
            _ClearSelected();
        }

        private void _InitializeText()
        {
        }

        private void _InitializeData()
        {
            mCourseID = Property.Instance.GameSetting.GetGameModeSetting().GetCourceId();
            GameTuningParamCource tuningParam = Framework.Instance.GetGameTuningParam().GetTuningParamCource(mCourseID);

            const MultiLanguageTextManager.TextID CourceTextOffset = MultiLanguageTextManager.TextID.SCATK_Course0;
            // Text IDs are found by offset from the first course entry; for example, courceTextId
            // 2 gives SCATK_Course0 + 2. The mode name uses the same scheme from SCATK_Mode0.
            MultiLanguageTextManager.TextID courseTextID = CourceTextOffset + tuningParam.courceTextId;
            mCourseName = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(courseTextID);

            const MultiLanguageTextManager.TextID ScoreAttackTextOffset = MultiLanguageTextManager.TextID.SCATK_Mode0;
            MultiLanguageTextManager.TextID modeTextID = ScoreAttackTextOffset + tuningParam.saModeTextId;
            mModeName = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(modeTextID);

            // The title starts with the All label; the filter changes rewrite it later.
            _ChangeTitleText(SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(MultiLanguageTextManager.TextID.SCATK_SB_FilterAll));

            int iUgcOn = 100;
            mCancelFlg = iUgcOn < 100;

            // Creates a helper object carrying PCE2Ranking. Its error messages are routed to
            // _ShowError, and it reports whether replays may be offered.
            var go = new GameObject("PCE2Ranking");
            mRanking = go.AddComponent<PCE2Ranking>();
            mRanking.SetShowErrorFunc(_ShowError);
            mbUGCAllowed = mRanking.IsUGCAllowed();

            // Clears the static replay flag at the start of this visit.
            IsAccessReplay = false;
        }

        private void _EnableAllInput()
        {
            // Rebinds the full input set: OK plays the selected replay, CANCEL leaves, RU opens
            // the filter dialog, RL jumps to the top, UP and DOWN move the cursor, and LEFT and
            // RIGHT page. Clearing first replaces the reduced bindings left by loads and error
            // paths.
            mRepeatInputProcMap.Clear();

            if (!mRepeatInputProcMap.ContainsKey(HumanInput.SystemInputLabel.OK))
            {
                mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.OK, () => { StartCoroutine(_PlayReplay()); });
            }

            if (!mRepeatInputProcMap.ContainsKey(HumanInput.SystemInputLabel.CANCEL))
            {
                mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.CANCEL, () => { _OnSelectBack(); });
            }

            if (!mRepeatInputProcMap.ContainsKey(HumanInput.SystemInputLabel.RU))
            {
                mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.RU, () => { _ShowFilterDialog(); });
            }

            if (!mRepeatInputProcMap.ContainsKey(HumanInput.SystemInputLabel.RL) && !EnableGamerCard)
            {
                // The top button is pressed only when _MoveToTop actually moved the view.
                mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.RL, () =>
                {
                    if (_MoveToTop())
                    {
                        mButtonDisplay.Decide(ButtonDisplayPosition.TOP_DOWN);
                    }
                });
            }

            if (!mRepeatInputProcMap.ContainsKey(HumanInput.SystemInputLabel.UP))
            {
                mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.UP, () => { _MoveCursor(true); });
            }

            if (!mRepeatInputProcMap.ContainsKey(HumanInput.SystemInputLabel.DOWN))
            {
                mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.DOWN, () => { _MoveCursor(false); });
            }

            if (!mRepeatInputProcMap.ContainsKey(HumanInput.SystemInputLabel.LEFT))
            {
                mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.LEFT, () => { _MovePage(true); });
            }

            if (!mRepeatInputProcMap.ContainsKey(HumanInput.SystemInputLabel.RIGHT))
            {
                mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.RIGHT, () => { _MovePage(false); });
            }
            
            // The greys depend on which inputs are mapped, so they are refreshed after the
            // bindings are in place.
            RefleshSelectedItemButton();
        }

        private IEnumerator _InitializeSummary()
        {
            BaseRanking ranking = Framework.Instance.currentUserProfile.Ranking;

            bool wait_flg = true;

            GameTuningParamCource scoreAttackInfo = Framework.Instance.GetGameTuningParam().GetTuningParamCource(mCourseID);

            RankInfo[] user_info_list = new RankInfo[RankNameList.Length];

            int totalRankCount = 0;
            RankInfo receivedSummaryInfo;
            // For each of the seven letters, fetches one ranking page at a fixed position: rank 1
            // for the first letter, then the letter's index times 5000 (5000, 10000 up to 30000).
            // Each row starts with a placeholder name and the score the course tuning data gives
            // for that letter.
            foreach (int iRank in Enumerable.Range(0, RankNameList.Length))
            {
                RankInfo summary_info = new RankInfo();
                summary_info.Ranking = iRank == 0 ? 1 : iRank * 5000;
                summary_info.UserInfo.UserName = "User Rank " + RankNameList[iRank];
                summary_info.Score = iRank == 0 ? 9999999 : scoreAttackInfo.GetRankValue((PlayRank)(iRank - 1));
                receivedSummaryInfo = new RankInfo();
                
                // Only the first entry of the page is kept. Both callbacks clear the wait flag, so
                // the loop ends on success or on error.
                BaseRanking.gotRankingList got_rank = (MisaRel.RankInfo[] infoList) =>
                {
                    if (infoList.Length > 0)
                    {
                        receivedSummaryInfo.UserInfo      = infoList[0].userInfo;
                        receivedSummaryInfo.Score         = (long)infoList[0].ScorePoint;
                    }

                    wait_flg = false;
                };
                BaseRanking.getRankingListError getRankinListError = (NetworkMessage iMessage) =>
                {
                    wait_flg = false;
                };
                Debug.Log(string.Format("Begin get summary rank : {0}", summary_info.Ranking));
                ranking.GotRankingList += got_rank;
                ranking.GetRankingListError += getRankinListError;
                // The request's return value seeds the wait flag, so a request that does not start
                // skips the loop.
                wait_flg = ranking.RequestRankingList(mCourseID, summary_info.Ranking, RankingListGetNum);
                while (wait_flg)
                {
                    yield return 0;
                }
                ranking.GotRankingList -= got_rank;
                ranking.GetRankingListError -= getRankinListError;
                Debug.Log(string.Format("End get summary rank. UserName:{0} Score:{1}", summary_info.UserName, summary_info.Score));

                // The total count is read once, after the first request.
                if (iRank == 0)
                {
                    totalRankCount = ranking.GetTotalRankCount();
                    Debug.Log(string.Format("TotalRankCount:{0}", totalRankCount));
                }

                // Server data replaces the defaults only where that position exists. With 8000
                // entries the 5000 row shows a real player, while the 10000 row keeps its
                // defaults.
                if (summary_info.Ranking <= totalRankCount)
                {
                    summary_info.UserInfo = receivedSummaryInfo.UserInfo;
                    summary_info.Score = receivedSummaryInfo.Score;
                }
                
                user_info_list[iRank] = summary_info;
            }

            ulong  myscore        = 0;
            int    ranking_index  = 0;
            string myname         = string.Empty;
            // Then fetches the player's own rank, name and score with the same wait pattern.
            BaseRanking.gotOwnRank got_own_rank = (MisaRel.RankInfo iInfo) =>
            {
                myscore = iInfo.ScorePoint;
                ranking_index = iInfo.Rank;
                myname = iInfo.UserName;
                wait_flg = false;
            };
            BaseRanking.getOwnRankError error = (NetworkMessage iMessage) =>
            {
                wait_flg = false;
            };
            ranking.GotOwnRank += got_own_rank;
            ranking.GetOwnRankError += error;
            wait_flg = ranking.RequestGetOwnRank(mCourseID);
            while (wait_flg)
            {
                yield return 0;
            }
            ranking.GotOwnRank -= got_own_rank;
            ranking.GetOwnRankError -= error;

            // The player's letter comes from their score through the tuning data. A rank index of
            // 0 means no own entry, which gives -1, so no row matches.
            int my_rank = ranking_index == 0 ? -1 : (int)scoreAttackInfo.GetScoreAttackRank((int)myscore);

            DORLABEX.DLGUI summary_group = mBaseGUI.GetGUI("RankListGroup/SummaryGroup");

            foreach ( int iRank in Enumerable.Range(0, RankNameList.Length) )
            {
                DORLABEX.DLGUI child_gui = summary_group.GetGUI("SummaryItem" + RankNameList[iRank]);
                child_gui.GetGUI("RankIcon/" + RankNameList[iRank]).Active = true;
                // The row for the player's own letter shows their rank, name and score and turns
                // on its highlight instead of the fetched entry.
                if (my_rank == iRank)
                {
                    child_gui.GetGUI("Rank").SetText(ranking_index);
                    child_gui.GetGUI("User").SetText(myname);
                    child_gui.GetGUI("Score").SetText(string.Format("{0:#,0}", myscore));
                    child_gui.GetGUI("HighLight").Active = true;
                    continue;
                }
                
                var user_info = user_info_list[iRank];
                child_gui.GetGUI("Rank").SetText(user_info.Ranking.ToString());
                child_gui.GetGUI("User").SetText(user_info.UserName);
                // The {0:#,0} format adds group separators; in a culture that groups with commas,
                // 1234567 becomes 1,234,567.
                child_gui.GetGUI("Score").SetText(string.Format("{0:#,0}", user_info.Score));
            }

            // Marks the summary as cached and clears the loading state raised by
            // _ChangeSummaryFilter.
            mGotSummary = true;
            
            _ChangeProcessingStatus(false);
        }

        private void _ShowFilterDialog()
        {
            // The dialog is not opened while a load runs.
            if (mLoadingGUI.Active)
            {
                return;
            }
            mButtonDisplay.Decide(ButtonDisplayPosition.TOP_UP);
            
            // ダイアログを表示する
            MultiLanguageTextManager textManager = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;

            var param = new PCE2DialogParam();
            param.Title = textManager.GetText("Dialog_FilterTitle");
            param.TitleFontPacStarFlg = true;
            // The dialog's choice index and FilterTypeKind share their numbering (0 All, 1 own
            // score, 2 friends). This lets the current filter be preselected and lets the returned
            // index be cast straight back.
            param.InitSelectIndex = (int) mFilterType;
            param.CancelAbleFlg = true;
            param.SelectList.Add(new PCE2DialogParam.SelectInfo()
            {
                Enable = true,
                Text = textManager.GetText("SCATK_SB_FilterAll"),
                IsForceNorthRiver = true,
            });
            param.SelectList.Add(new PCE2DialogParam.SelectInfo()
            {
                Enable = true,
                Text = textManager.GetText("SCATK_SB_FilterMyscore"),
                IsForceNorthRiver = true,
            });
            param.SelectList.Add(new PCE2DialogParam.SelectInfo()
            {
                Enable = true,
                Text = textManager.GetText("SCATK_SB_FilterFriend"),
                IsForceNorthRiver = true,
            });
            param.ButtonInfo.Right = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("Button_OK");
            param.ButtonInfo.Left = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("Button_Back");

            // An index of -1 means the dialog was cancelled. No change happens then, or if a load
            // is running when the dialog closes.
            param.OnDestroyEvent = (iSelectIndex) =>
            {
                if (iSelectIndex != -1 && !mLoadingGUI.Active )
                {
                    FilterTypeKind eSelectFilter = (FilterTypeKind) iSelectIndex;

                    switch (eSelectFilter)
                    {
                        case FilterTypeKind.FilterTypeALL:
                            // Choosing from the menu passes true, so a missing own rank shows an
                            // error instead of falling back to All.
                            _ChangeRankingFilter(FilterTypeKind.FilterTypeALL, true);
                            break;
                        case FilterTypeKind.FilterTypeMyScore:
                            _ChangeRankingFilter(FilterTypeKind.FilterTypeMyScore, true);
                            break;
                        case FilterTypeKind.FilterTypeFriend:
                            _ChangeFriendFilter();
                            break;
                        case FilterTypeKind.FilterTypeSummary:
                            _ChangeSummaryFilter();
                            break;
                    }
                }

                return;
            };
            SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(param);
            SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);
        }

        private void _ChangeTitleText(string iFilterName)
        {
            // The title reads course > mode > filter.
            mTitleTextGUI.SetText("{0} > {1} > {2}", mCourseName, mModeName, iFilterName);
        }

        private RankInfo _FindUserInfo(int dispIndex)
        {
            // Returns the entry for a zero-based index. All and own-score lists are keyed by rank,
            // so index 9 looks up rank 10. The friend and summary views read the list by position,
            // and anything missing comes back as a placeholder.
            if (mFilterType == FilterTypeKind.FilterTypeALL || mFilterType == FilterTypeKind.FilterTypeMyScore)
            {
                return _FindUserInfoByRank(dispIndex + 1);
            }

            if (dispIndex >= 0 && mRankingUserInfoList.Count > dispIndex)
            {
                return mRankingUserInfoList[dispIndex];
            }
            
            // The placeholder has rank index plus one, Score -1 and no replay. _Update treats it
            // as a gap and _RefreshList shows it without a score.
            var default_info = new RankInfo();
            default_info.Ranking         = dispIndex + 1;
            default_info.UserInfo.UserName = string.Empty;
            default_info.Score           = -1;
            default_info.ReplayStatus = RankInfo.eReplayStatus.NoData;
            return default_info;
        }

        private RankInfo _FindUserInfoByRank(int rank)
        {
            // Returns the first entry with that rank, or a new placeholder with Score -1 that is
            // not added to the list. _GetRankingData uses that Score to choose between adding and
            // updating.
            var infos = mRankingUserInfoList.Where(info => info.Ranking == rank).ToArray();
            if (infos.Length > 0)
            {
                return infos[0];
            }

            return new RankInfo()
            {
                Ranking         = rank,
                UserInfo = { UserName    = string.Empty },
                Score           = -1,
            };
        }

        private RankInfo _FindUserInfoByUserName(string userName)
        {
            // The same lookup by user name, used when merging friend pages; its placeholder
            // carries rank -1.
            var infos = mRankingUserInfoList.Where(info => info.UserName == userName).ToArray();
            if (infos.Length > 0)
            {
                return infos[0];
            }
            
            return new RankInfo()
            {
                Ranking = -1,
                UserInfo = { UserName = userName },
                Score = -1,
            };
        }

        private void _RefreshList()
        {
            foreach (int iDisplayIndex in Enumerable.Range(0, RankingDisplayItemValue))
            {
                // Rows past the total are hidden; with 5 entries only RecordItem1 to RecordItem5
                // show.
                mRankingRecordItemGUIList[iDisplayIndex].Active = ( iDisplayIndex < mRankingTotalCount );
            }

            // With nothing to show, every highlight is cleared and the buttons are greyed.
            if (mRankingTotalCount <= 0)
            {
                _ClearSelected();
            }

            foreach (int iDisplayIndex in Enumerable.Range(0, Mathf.Clamp(mRankingTotalCount, 0, RankingDisplayItemValue)))
            {
                // Each row shows the entry at mScrollIndex plus its row number, and the rank is
                // formatted with the text manager's separated-number format.
                var    user_info = _FindUserInfo(iDisplayIndex + mScrollIndex);
                DORLABEX.DLGUI gui       = mRankingRecordItemGUIList[iDisplayIndex];
                gui.GetGUI("Rank").SetText(SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetSeparatedNumber(user_info.Ranking));
                string user = user_info.UserName;
                // Names over 16 characters are cut to 16 and followed by three dots, so a
                // 20-character name shows its first 16.
                if (user.Length > 16)
                {
                    user = user.Substring(0, 16) + "...";
                }
                gui.GetGUI("UserName").SetText(user);
                // Placeholders (Score -1) show an empty score until their page arrives.
                if (user_info.Score >= 0)
                {
                    gui.GetGUI("Score").SetText(SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetSeparatedNumber((int)user_info.Score));
                }
                else
                {
                    gui.GetGUI("Score").SetText(string.Empty);
                }
                // HasData_OK (1) shows the replay icon, HasData_NG (-1) shows the NG icon, and
                // NoData (0) shows neither.
                gui.GetGUI("ReplayIcon/Image").Active    = user_info.ReplayStatus > 0;
                gui.GetGUI("ReplayIcon/Image_NG").Active = user_info.ReplayStatus < 0;
            }
        }

        private void _ReduceData()
        {
            // Friend and summary lists are read by position, so only the rank-keyed lists are
            // pruned, and never while a load is running.
            if (mFilterType == FilterTypeKind.FilterTypeFriend || mFilterType == FilterTypeKind.FilterTypeSummary)
            {
                return;
            }

            if (mLoadingGUI.Active)
            {
                return;
            }

            var current_min_rank = mScrollIndex + 1;
            var current_max_rank = current_min_rank + RankingDisplayItemValue - 1;

            List<RankInfo> delete_list = null;
            foreach (var info in mRankingUserInfoList)
            {
                // An entry is dropped when its rank is more than DataKeepRange below the first
                // visible rank or above the last visible rank.
                if (current_min_rank - info.Ranking > DataKeepRange || info.Ranking - current_max_rank > DataKeepRange)
                {
                    if (delete_list == null)
                    {
                        delete_list = new List<RankInfo>();
                    }
                    delete_list.Add(info);
                }
            }

            if (delete_list != null)
            {
                foreach (var info in delete_list)
                {
                    mRankingUserInfoList.Remove(info);
                }
            }
            // Re-sorts by rank after the removals.
            mRankingUserInfoList = mRankingUserInfoList.OrderBy(info => info.Ranking).ToList();
        }

        private void _ClearSelected()
        {
            // Turns every highlight off and forces all selection buttons grey; _RefleshSelected
            // calls this before lighting one row.
            foreach (int iDisplayIndex in Enumerable.Range(0, RankingDisplayItemValue))
            {
                mRankingRecordItemSelectGUIList[iDisplayIndex].Active = false;
            }
            RefleshSelectedItemButton(true);
        }

        private void _RefleshSelected()
        {
            // Lights only the row at mSelectIndex, then recomputes the button greys without
            // forcing them.
            _ClearSelected();
            mRankingRecordItemSelectGUIList[mSelectIndex].Active = true;
            RefleshSelectedItemButton();
        }
        
        private void RefleshSelectedItemButton(bool bForceGray = false)
        {
            var user_info = _FindUserInfo(mSelectIndex + mScrollIndex);
            
            // The replay button is usable only for a HasData_OK entry, with no load running and OK
            // mapped; bForceGray greys everything.
            if (bForceGray || user_info.ReplayStatus != RankInfo.eReplayStatus.HasData_OK || mLoadingGUI.Active || !mRepeatInputProcMap.ContainsKey(HumanInput.SystemInputLabel.OK))
            {
                mButtonDisplay.GrayscaleText(ButtonDisplayPosition.BOTTOM_RIGHT, GrayOutRate);
            }
            else
            {
                mButtonDisplay.ResetGrayscaleText(ButtonDisplayPosition.BOTTOM_RIGHT);
            }
            
            if (bForceGray)
            {
                mTopButtonGrayScaler.Grayscale(GrayOutRate);
            }
            else if (!EnableGamerCard)
            {
                // The top button is grey when the list is empty, when the first entry is already
                // selected, or when RL is unmapped.
                if (mRankingTotalCount == 0 || mSelectIndex + mScrollIndex == 0 || !mRepeatInputProcMap.ContainsKey(HumanInput.SystemInputLabel.RL))
                {
                    mTopButtonGrayScaler.Grayscale(GrayOutRate);
                }
                else
                {
                    mTopButtonGrayScaler.Reset();
                }
            }
            else
            {
                if (mRankingTotalCount == 0 || !mRepeatInputProcMap.ContainsKey(HumanInput.SystemInputLabel.RL))
                {
                    mTopButtonGrayScaler.Grayscale(GrayOutRate);
                }
                else
                {
                    mTopButtonGrayScaler.Reset();
                }
            }
            
            // Because && binds tighter than ||, the cursor hint greys when forced, when the list
            // is empty, or when neither UP nor DOWN is mapped. The page hint below follows the
            // same rule with LEFT and RIGHT.
            if (bForceGray || mRankingTotalCount == 0 || !mRepeatInputProcMap.ContainsKey(HumanInput.SystemInputLabel.UP) && !mRepeatInputProcMap.ContainsKey(HumanInput.SystemInputLabel.DOWN))
            {
                mLeftCenterGrayScaler.Grayscale(GrayOutRate);
            }
            else
            {
                mLeftCenterGrayScaler.Reset();
            }
            if (bForceGray || mRankingTotalCount == 0 || !mRepeatInputProcMap.ContainsKey(HumanInput.SystemInputLabel.LEFT) && !mRepeatInputProcMap.ContainsKey(HumanInput.SystemInputLabel.RIGHT))
            {
                mRightCenterGrayScaler.Grayscale(GrayOutRate);
            }
            else
            {
                mRightCenterGrayScaler.Reset();
            }
        }

        private void _OnSelectBack()
        {
            // Leaving is blocked while a load runs.
            if (mLoadingGUI.Active)
            {
                return;
            }
            mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_LEFT);
            End(true);
        }

        private void _MoveCursor(bool iMoveUp)
        {
            // Moves the highlight one row and scrolls by one when it passes an edge. Nothing
            // happens on an empty list.
            if (mRankingTotalCount == 0)
            {
                return;
            }

            bool success = true;
            int next_index = mSelectIndex + (iMoveUp ? -1 : 1);
            // Above the top row, the view scrolls up one if it can. Otherwise the highlight stays
            // on row 0 and no sound plays.
            if (next_index < 0)
            {
                if (mSelectIndex == 0)
                {
                    if (mScrollIndex > 0)
                    {
                        --mScrollIndex;
                        _RefreshList();
                    }
                    else
                    {
                        success = false;
                    }
                }
                next_index = 0;
            }
            else if (next_index + mScrollIndex + 1 > mRankingTotalCount)
            {
                // The end check comes before the scroll check. With 13 entries, scroll 1 and row
                // 11, moving down fails and the highlight stays.
                success = false;
                next_index = mSelectIndex;
            }
            else if (next_index >= RankingDisplayItemValue)
            {
                // Past the bottom row, the view scrolls by one and the highlight stays on the last
                // row; row 11 at scroll 0 becomes row 11 at scroll 1.
                ++mScrollIndex;
                _RefreshList();
                next_index = RankingDisplayItemValue - 1;
            }

            if (mSelectIndex != next_index)
            {
                mSelectIndex = next_index;
            }

            // The highlight is redrawn even after a failed move; only the sound depends on
            // success.
            _RefleshSelected();

            if (success)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.menu_wa);
            }
        }

        private void _MovePage(bool iMoveUp)
        {
            if (mRankingTotalCount == 0)
            {
                return;
            }

            bool success = true;
            int next_scroll_index = mScrollIndex + (iMoveUp ? -RankingDisplayItemValue : RankingDisplayItemValue);
            // Paging past the top jumps to the first entry on row 0. It fails, with no sound, only
            // when that entry is already selected.
            if (next_scroll_index < 0)
            {
                if (mSelectIndex == 0 && mScrollIndex == 0)
                {
                    success = false;
                }
                next_scroll_index = 0;
                mSelectIndex      = 0;
                // mScrollIndex is set to -1 so the comparison below always differs, forcing the
                // list and highlight to be redrawn.
                mScrollIndex      = -1;
            }
            else if ( mSelectIndex + next_scroll_index + RankingDisplayItemValue > mRankingTotalCount )
            {
                // A page that would run past the end lands on the final page with the last entry
                // selected. For 30 entries at scroll 12, row 3, paging down gives row 11 and
                // scroll 18, showing ranks 19 to 30. It fails only if the last entry was already
                // selected.
                if (mSelectIndex + mScrollIndex + 1 == mRankingTotalCount)
                {
                    success = false;
                }
                mSelectIndex      = Mathf.Min(mRankingTotalCount - 1, RankingDisplayItemValue - 1);
                next_scroll_index = Mathf.Max(mRankingTotalCount - mSelectIndex - 1, 0);
                mScrollIndex = -1;
            }

            // An ordinary page keeps the highlighted row and moves the view by twelve.
            if (mScrollIndex != next_scroll_index)
            {
                mScrollIndex = next_scroll_index;
                _RefreshList();
                _RefleshSelected();
            }

            if (success)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Select);
            }
            
        }

        private bool _MoveToTop()
        {
            // Returns true only when the view actually moved to the first entry, so the RL handler
            // presses the button only then.
            if (mRankingTotalCount == 0)
            {
                return false;
            }
            if (mSelectIndex == 0 && mScrollIndex == 0)
            {
                return false;
            }
            {
                mSelectIndex      = 0;
                mScrollIndex = 0;
                _RefreshList();
                _RefleshSelected();
                
                SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Select);
                return true;
            }
        }

        private void _ChangeProcessingStatus(bool bProcessing)
        {
            // State changes only on a real transition: loading shows the icon and greys Back and
            // the filter button, and finishing reverses both. The selection buttons are refreshed
            // either way.
            if (mLoadingGUI.Active && !bProcessing)
            {
                mLoadingGUI.Active = bProcessing;
                mButtonDisplay.ResetGrayscaleText(ButtonDisplayPosition.BOTTOM_LEFT);
                mButtonDisplay.ResetGrayscaleText(ButtonDisplayPosition.TOP_UP);
            }
            else if (!mLoadingGUI.Active && bProcessing)
            {
                mLoadingGUI.Active = bProcessing;
                mButtonDisplay.GrayscaleText(ButtonDisplayPosition.BOTTOM_LEFT, GrayOutRate);
                mButtonDisplay.GrayscaleText(ButtonDisplayPosition.TOP_UP, GrayOutRate);
            }

            RefleshSelectedItemButton();
        }

        private IEnumerator _PlayReplay()
        {
            // The replay runs only for a selected HasData_OK entry, with entries loaded and no
            // load running.
            if (mLoadingGUI.Active)
            {
                yield break;
            }
            if (mRankingTotalCount == 0)
            {
                yield break;
            }

            var info = _FindUserInfo(mSelectIndex + mScrollIndex);
            if (info.ReplayStatus != RankInfo.eReplayStatus.HasData_OK)
            {
                yield break;
            }
            SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);
            
            // Inputs are cleared for the download; every path that stays on the board rebinds them
            // through _EnableAllInput.
            mRepeatInputProcMap.Clear();
            _ChangeProcessingStatus(true);
            IsAccessReplay = true;

            if (info.ReplayStatus != RankInfo.eReplayStatus.HasData_OK)
            {
                yield return StartCoroutine(_ShowError(SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("SCATK_SB_Error12_NoData_RP1")));
                _EnableAllInput();
                _ChangeProcessingStatus(false);
                IsAccessReplay = false;
                yield break;
            }
            mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_RIGHT);
            
            
            
            // If the pre-check fails, the mode ends after its error dialog.
            SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.Ranking_RequestRankData_PreCheck);
            yield return StartCoroutine(mRanking.CheckPreErrorCoroutine(true));
            if (mRanking.GetErrorReason() != GaltaRio.ErrorService.ErrorReason.None)
            {
                mLoadingGUI.Active = false;
                mCancelFlg = true;
                yield return StartCoroutine(mRanking.ShowError());
                IsAccessReplay = false;
                SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.Ranking_RequestRankData_PreCheck);
                yield break;
            }
            
            SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.Ranking_RequestRankData_PreCheck);

            BaseRanking ranking = Framework.Instance.currentUserProfile.Ranking;

            bool wait_flg = true;
            
            bool bNetworkError = false;

            mRanking.SetErrorMessage(null);
            // The payload is deserialized into a new ReplayRecord. On success it becomes the
            // shared replay along with the entry's score. On failure the entry is marked
            // HasData_NG, so the NG icon shows and the replay error below is reported.
            BaseRanking.gotUserGameData got_user_game_data = (NetworkUserInfo useInfo, byte[] gameData) =>
            {
                _Log("RequestUserGameData -> gotUserGameData Length:" + gameData.Length);
                ReplayRecord record = new ReplayRecord();
                if (record.Deserialize(gameData, true, true))
                {
                    msReplayRecord      = record;
                    msReplayRecordScore = (int) info.Score;
                }
                else
                {
                    info.ReplayStatus = RankInfo.eReplayStatus.HasData_NG;
                }
                wait_flg = false;
            };
            // A request error is stored on mRanking for CheckPostError and also noted locally for
            // the network-error message.
            BaseRanking.getUserGameDataError got_user_game_data_error = (NetworkMessage message) =>
            {
                _Log("RequestUserGameData -> getUserGameDataError");
                bNetworkError = true;
                mRanking.SetErrorMessage(message);
                wait_flg = false;
            };
            
            // Held from subscription to unsubscription, so a cancel cannot end the mode
            // mid-request.
            mForceTermSuspendFlg = true;
            ranking.GotUserGameData += got_user_game_data;
            ranking.GetUserGameDataError += got_user_game_data_error;
            SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.Ranking_RequestReplayData);
            _Log("RequestUserGameData");
            wait_flg = ranking.RequestUserGameData(mCourseID, info.UserInfo);
            while (wait_flg)
            {
                yield return 0;
            }
            SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.Ranking_RequestReplayData);
            ranking.GotUserGameData -= got_user_game_data;
            ranking.GetUserGameDataError -= got_user_game_data_error;
            mForceTermSuspendFlg = false;
            if (mSignedOutFlg)
            {
                yield break;
            }

            // Redraws so an entry changed to HasData_NG shows its new icon.
            _ChangeProcessingStatus(false);
            _RefreshList();
            _RefleshSelected();

            // Outcomes are checked in order. A post-check error ends the mode when
            // _IsEndModeByError says so. Next, a network error ends the mode. An undeserializable
            // replay shows a message and stays on the board. Success sets JumpMode to ModeGame and
            // ends, so _Terminate starts the game.
            if (mRanking.CheckPostError(true))
            {
                SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.Ranking_RequestReplayData_PostCheck);
                yield return StartCoroutine(mRanking.ShowError());
                SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.Ranking_RequestReplayData_PostCheck);
                
                if (_IsEndModeByError())
                {
                    mCancelFlg = true;
                    IsAccessReplay = false;
                    yield break;
                }
            }
            else
            {
                if (bNetworkError)
                {
                    SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.Ranking_RequestReplayData_NetworkError);
                    yield return StartCoroutine(_ShowError(SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("SCATK_SB_Error09_API_RP2")));
                    SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.Ranking_RequestReplayData_NetworkError);
                    mCancelFlg = true;
                    IsAccessReplay = false;
                    yield break;
                }
                
                if (info.ReplayStatus == RankInfo.eReplayStatus.HasData_NG)
                {
                    SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.Ranking_RequestReplayData_VersionError);
                    yield return StartCoroutine(_ShowError(SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("SCATK_SB_Error12_NoData_RP1")));
                    SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.Ranking_RequestReplayData_VersionError);
                }
                else if (info.ReplayStatus == RankInfo.eReplayStatus.HasData_OK)
                {
                    // Selects score attack on this course with ranking-board replay before the
                    // jump.
                    Property.Instance.GameSetting.Mode = Property.GameSettingParam.GameMode.SCORE_ATTACK;
                    Property.Instance.GameSetting.Rule = Property.GameSettingParam.GameRule.SCORE;
                    Property.Instance.GameSetting.ScoreAttackSetting.SetCourceId(mCourseID);
                    Property.Instance.ReplayParam.ReplayModeType = Property.ReplayParamData.ReplayType.RANKINGBOARD;
                    JumpMode = JumpModeLabel.ModeGame;
                    IsAccessReplay = false;
                    End();
                    yield break;
                }
            }

            IsAccessReplay = false;
            _EnableAllInput();
        }

        private IEnumerator _ShowError(string msg)
        {
            // Shows a message dialog and waits until it is hidden, holding mForceTermSuspendFlg
            // meanwhile so a pending cancel acts only after the player dismisses it.
            mForceTermSuspendFlg = true;
            var param = new PCE2DialogParam();
            param.LayoutMessage(null, msg);
            PCE2DialogWindow window = SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(param);
            yield return StartCoroutine(window.WaitHidden());
            mForceTermSuspendFlg = false;
        }

        private bool _IsEndModeByError()
        {
            // Resets the result slot, then lets _IsEndModeByErrorImpl decide from mRanking's error
            // reason.
            mbEndModeByError = false;
            _IsEndModeByErrorImpl(mRanking.GetErrorReason());
            return mbEndModeByError;
        }

        private void _Log(string log)
        {
        }

        private void _ChangeFriendFilter()
        {
            // Choosing the current filter again does nothing. Otherwise the title switches at
            // once, all inputs are dropped, and the coroutine loads the first friend page.
            if (mFilterType == FilterTypeKind.FilterTypeFriend)
            {
                return;
            }

            mFilterType = FilterTypeKind.FilterTypeFriend;
            _ChangeTitleText(SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(MultiLanguageTextManager.TextID.SCATK_SB_FilterFriend));
            
            mRepeatInputProcMap.Clear();
            StartCoroutine(_ChangeFriendFilterCoroutine());
        }

        private IEnumerator _ChangeFriendFilterCoroutine()
        {
            BaseRanking ranking = Framework.Instance.currentUserProfile.Ranking;

            // Starts from an empty, hidden list at the top, so no rank-keyed entries are later
            // read by position.
            mRankingListGUI.Active = false;
            mRankingUserInfoList.Clear();
            mRankingTotalCount = 0;
            mScrollIndex       = 0;
            mSelectIndex       = 0;
            _RefreshList();

            bool bNobody = true;
            // The total comes from the friend count, and entries with rank 0 are skipped.
            BaseRanking.gotFriendList gotFriendList = (MisaRel.RankInfo[] infoList) =>
            {
                _Log("RequestFriendRankingList -> gotFriendList");
                mRankingTotalCount = ranking.GetFriendTotalRankCount();
                bNobody = mRankingTotalCount <= 0;
                if (!bNobody && infoList != null)
                {
                    foreach (MisaRel.RankInfo info in infoList)
                    {
                        if (info.Rank == 0)
                        {
                            continue;
                        }
                        
                        var user_info = new RankInfo();
                        user_info.UserInfo  = info.userInfo;
                        user_info.Ranking   = info.Rank;
                        user_info.Score     = (long)info.ScorePoint;
                        user_info.SetupReplayStatus(mbUGCAllowed);
                        mRankingUserInfoList.Add(user_info);
                    }
                }
            };
            BaseRanking.getFriendRankingError getFriendRankingError = (NetworkMessage iMessage) =>
            {
                _Log("RequestFriendRankingList -> getFriendRankingError");
            };
            // Loads friends from position 0; a cancel or sign-out raised during the request ends
            // the coroutine.
            yield return StartCoroutine(_GetFriendData(0, gotFriendList, getFriendRankingError));
            if (mCancelFlg)
            {
                yield break;
            }
            if (mSignedOutFlg)
            {
                yield break;
            }

            // With no ranked friends, it waits out any open dialog, shows the out-of-rank message,
            // and then binds only RU (filter dialog) and CANCEL (leave).
            if (bNobody)
            {
                while (SingletonMonoBehaviour<DialogManager>.Instance.IsShowDialog())
                {
                    yield return null;
                }
                _ChangeProcessingStatus(false);
                _RefleshSelected();
                mRepeatInputProcMap.Clear();
                yield return StartCoroutine(_ShowError(SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("SCATK_SB_Error02_OutOfRank")));
                mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.RU, () => { mButtonDisplay.Decide(ButtonDisplayPosition.TOP_UP); _ShowFilterDialog(); });
                mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.CANCEL, () => { mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_LEFT); End(true); });
                yield break;
            }

            // On success the list replaces the summary and the full input set returns.
            mSummaryGUI.Active = false;
            mRankingListGUI.Active = true;
            _RefreshList();
            _RefleshSelected();
            _EnableAllInput();
        }

        private IEnumerator _GetFriendDataAdditive(int startIndex)
        {
            // Fetches a friend page from the position where _Update found a gap and merges it. A
            // null page is reported as an API error that clears inputs and ends the mode.
            _ChangeProcessingStatus(true);

            bool bError = false;
            BaseRanking.gotFriendList gotFriendList = (MisaRel.RankInfo[] infoList) =>
            {
                _Log("RequestFriendRankingList -> gotFriendList");
                if (infoList != null)
                {
                    foreach (MisaRel.RankInfo info in infoList)
                    {
                        if (info.Rank == 0)
                        {
                            continue;
                        }
                        
                        var user_info = new RankInfo();
                        user_info.UserInfo  = info.userInfo;
                        user_info.Ranking   = info.Rank;
                        user_info.Score     = (long)info.ScorePoint;
                        user_info.SetupReplayStatus(mbUGCAllowed);
                        
                        // Entries are matched by user name, and a name with no loaded entry is
                        // appended to the list.
                        var current_info = _FindUserInfoByUserName(user_info.UserName);
                        if (current_info.Score >= 0)
                        {
                            current_info = user_info;
                        }
                        else
                        {
                            mRankingUserInfoList.Add(user_info);
                        }
                    }
                }
                else
                {
                    bError = true;
                }
            };
            BaseRanking.getFriendRankingError getFriendRankingError = (NetworkMessage iMessage) =>
            {
                _Log("RequestFriendRankingList -> getFriendRankingError");
            };
            yield return StartCoroutine(_GetFriendData(startIndex, gotFriendList, getFriendRankingError));
            if (mCancelFlg)
            {
                yield break;
            }

            if (mSignedOutFlg)
            {
                yield break;
            }
            _ChangeProcessingStatus(false);

            if (bError)
            {
                mRepeatInputProcMap.Clear();
                mCancelFlg             = true;
                yield return StartCoroutine(_ShowError(SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("SCATK_SB_Error09_API")));
                yield break;
            }
            
            _RefreshList();
            _RefleshSelected();
        }

        private IEnumerator _GetFriendData(int startIndex, BaseRanking.gotFriendList gotFriendList, BaseRanking.getFriendRankingError getFriendRankingError)
        {
            // Shared friend request: runs the pre-check, then asks for RankingListGetNum friend
            // entries from startIndex and waits for either callback.
            _ChangeProcessingStatus(true);
            _Log("RequestFriendRankingList PreErrorCheck");
            yield return StartCoroutine(mRanking.CheckPreErrorCoroutine(false));
            if (mRanking.GetErrorReason() != GaltaRio.ErrorService.ErrorReason.None)
            {
                _Log("RequestFriendRankingList PreErrorCheck -> Error");
                mCancelFlg = true;
                yield return StartCoroutine(mRanking.ShowError());
                yield break;
            }
            _Log("RequestFriendRankingList PreErrorCheck -> OK");

            BaseRanking ranking = Framework.Instance.currentUserProfile.Ranking;

            bool wait_flg = true;

            BaseRanking.gotFriendList gotFriendList_end = (MisaRel.RankInfo[] infoList) =>
            {
                _Log("RequestFriendRankingList -> gotFriendList_end");
                wait_flg = false;
            };
            BaseRanking.getFriendRankingError getFriendRankingError_end = (NetworkMessage iMessage) =>
            {
                _Log("RequestFriendRankingList -> getFriendRankingError_end");
                mRanking.SetErrorMessage(iMessage);
                wait_flg = false;
            };

            mForceTermSuspendFlg = true;
            // Caller handlers are added before the _end handlers, and multicast delegates run in
            // subscription order, so the caller stores its data before the wait flag clears.
            ranking.GotFriendList += gotFriendList;
            ranking.GetFriendListError += getFriendRankingError;
            ranking.GotFriendList += gotFriendList_end;
            ranking.GetFriendListError += getFriendRankingError_end;
            _Log("RequestFriendRankingList");
            wait_flg = ranking.RequestFriendRankingList(mCourseID, startIndex, RankingListGetNum);
            while (wait_flg)
            {
                yield return 0;
            }
            ranking.GotFriendList -= gotFriendList;
            ranking.GetFriendListError -= getFriendRankingError;
            ranking.GotFriendList -= gotFriendList_end;
            ranking.GetFriendListError -= getFriendRankingError_end;
            mForceTermSuspendFlg = false;
            if (mSignedOutFlg)
            {
                yield break;
            }
            _ChangeProcessingStatus(false);

            // A post-check error clears the inputs and ends the mode after its dialog.
            if (mRanking.CheckPostError(false))
            {
                mRepeatInputProcMap.Clear();
                mCancelFlg = true;
                yield return StartCoroutine(mRanking.ShowError());
                yield break;
            }
        }

        private void _ChangeRankingFilter(FilterTypeKind iFilterType, bool bSelectFromMenu = false)
        {
            if (mFilterType == iFilterType)
            {
                return;
            }
            
            // From the menu, the filter and title switch at once, so rank lookups apply during the
            // load. The first load leaves mFilterType for the coroutine, which knows by then
            // whether an own rank exists.
            if (bSelectFromMenu)
            {
                mFilterType = iFilterType;
                _ChangeTitleText(SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(iFilterType == FilterTypeKind.FilterTypeMyScore 
                    ? MultiLanguageTextManager.TextID.SCATK_SB_FilterMyscore 
                    : MultiLanguageTextManager.TextID.SCATK_SB_FilterAll));
            }
            
            // Inputs stay off until the load finishes and _EnableAllInput runs.
            mRepeatInputProcMap.Clear();
            StartCoroutine(_ChangeRankingFilterCoroutine(iFilterType, bSelectFromMenu));
        }

        private IEnumerator _ChangeRankingFilterCoroutine(FilterTypeKind iFilterType, bool bSelectFromMenu = false)
        {
            BaseRanking ranking = Framework.Instance.currentUserProfile.Ranking;

            bool wait_flg = true;

            // Clears the list and total and shows the loading icon before any request.
            mRankingListGUI.Active = false;
            _ChangeProcessingStatus(true);
            mRankingUserInfoList.Clear();
            mRankingTotalCount = 0;
            _RefreshList();

            int startRank = 1;
            int myRank = 0;

            mRanking.SetErrorMessage(null);
            // The own-score path first asks for the player's rank; its handlers are passed into
            // _GetMyRankData.
            if (iFilterType == FilterTypeKind.FilterTypeMyScore)
            {
                BaseRanking.gotOwnRank got_own_rank = (MisaRel.RankInfo iInfo) =>
                {
                    _Log("RequestGetOwnRank -> gotOwnRank");
                    if (iInfo != null)
                    {
                        myRank = iInfo.Rank;
                    }
                    wait_flg = false;
                };
                BaseRanking.getOwnRankError error = (NetworkMessage iMessage) =>
                {
                    _Log("RequestGetOwnRank -> getOwnRankError");
                    wait_flg = false;
                };
                
                yield return StartCoroutine(_GetMyRankData(got_own_rank, error));
                if (mCancelFlg)
                {
                    yield break;
                }
                if (mSignedOutFlg)
                {
                    yield break;
                }
                
                // Centres the page on the player: rank 50 starts at 35 and fetches ranks 35 to 64,
                // and Max keeps the start at 1 or above.
                if (myRank > 0)
                {
                    startRank = Mathf.Max(myRank - RankingListGetNum / 2, 1);
                }
                else
                {
                    // With no own rank, a menu choice shows the out-of-rank message with only RU
                    // and CANCEL bound, while the first load falls back to the All list.
                    if (bSelectFromMenu)
                    {
                        while (SingletonMonoBehaviour<DialogManager>.Instance.IsShowDialog())
                        {
                            yield return null;
                        }
                        _ChangeProcessingStatus(false);
                        _RefleshSelected();
                        mRepeatInputProcMap.Clear();
                        yield return StartCoroutine(_ShowError(SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("SCATK_SB_Error02_OutOfRank")));
                        mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.RU, () => { mButtonDisplay.Decide(ButtonDisplayPosition.TOP_UP); _ShowFilterDialog(); });
                        mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.CANCEL, () => { mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_LEFT); End(true); });
                        yield break;
                    }
                    iFilterType = FilterTypeKind.FilterTypeALL;
                }
                // When the server rank differs from the stored one, the old value moves to
                // PrevRank and the new one is stored (0 when unranked). A ModeSaveData child mode
                // then runs, and the coroutine waits for its callback.
                var saParam = Framework.Instance.currentUserProfile.saveProperty.GetGameRecords().GetSaParam(mCourseID);
                if (saParam != null && myRank != saParam.Rank)
                {
                    saParam.PrevRank = saParam.Rank;
                    saParam.Rank = myRank;
                    wait_flg = true;
                    CreateChildMode<ModeSaveData>((iMode) =>
                    {
                        wait_flg = false;
                    });
                    while (wait_flg)
                    {
                        yield return null;
                    }
                }
                yield return null;
            }

            _ChangeProcessingStatus(true);
            
            SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.Ranking_RequestRankData_PreCheck);
            _Log("RequestRankingList PreErrorCheck");
            yield return StartCoroutine(mRanking.CheckPreErrorCoroutine(false));
            if (mRanking.GetErrorReason() != GaltaRio.ErrorService.ErrorReason.None)
            {
                _Log("RequestRankingList PreErrorCheck -> Error");
                mLoadingGUI.Active = false;
                mCancelFlg = true;
                yield return StartCoroutine(mRanking.ShowError());
                SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.Ranking_RequestRankData_PreCheck);
                yield break;
            }
            _Log("RequestRankingList PreErrorCheck -> OK");
            SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.Ranking_RequestRankData_PreCheck);

            bool bNotEnoughMember = false;
            bool bNobody = false;
            BaseRanking.gotRankingList got_rank = (MisaRel.RankInfo[] infoList) =>
            {
                _Log("RequestRankingList -> gotRankingList");
                // The total comes from GetTotalRankCount. A zero total or an empty page marks
                // bNobody; otherwise every entry with a nonzero rank is added.
                mRankingTotalCount = ranking.GetTotalRankCount();
                
                if (bNotEnoughMember)
                {
                    mRepeatInputProcMap.Clear();
                }
                else if (mRankingTotalCount == 0 || infoList == null || infoList.Length <= 0)
                {
                    bNobody = true;
                    mRankingTotalCount = 0;
                }
                else
                {
                    foreach (MisaRel.RankInfo info in infoList)
                    {
                        if (info.Rank == 0)
                        {
                            continue;
                        }
                        var user_info = new RankInfo();
                        user_info.UserInfo      = info.userInfo;
                        user_info.Ranking       = info.Rank;
                        user_info.Score         = (long) info.ScorePoint;
                        user_info.SetupReplayStatus(mbUGCAllowed);
                        mRankingUserInfoList.Add(user_info);
                    }
                }

                wait_flg = false;
            };
            BaseRanking.getRankingListError getRankinListError = (NetworkMessage iMessage) =>
            {
                _Log("RequestRankingList -> getRankingListError");
                mRanking.SetErrorMessage(iMessage);
                wait_flg = false;
            };
            mForceTermSuspendFlg = true;
            ranking.GotRankingList += got_rank;
            ranking.GetRankingListError += getRankinListError;
            SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.Ranking_RequestRankData);
            _Log("RequestRankingList");
            wait_flg = ranking.RequestRankingList(mCourseID, startRank, RankingListGetNum);
            while (wait_flg)
            {
                yield return 0;
            }
            SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.Ranking_RequestRankData);
            ranking.GotRankingList -= got_rank;
            ranking.GetRankingListError -= getRankinListError;
            mForceTermSuspendFlg = false;
            if (mSignedOutFlg)
            {
                yield break;
            }
            _ChangeProcessingStatus(false);
            
            if (bNotEnoughMember)
            {
                mCancelFlg = true;
                yield return StartCoroutine(_ShowError(SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("SCATK_SB_Error08_Init")));
                yield break;
            }
            else if (mRanking.CheckPostError(false))
            {
                SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.Ranking_RequestRankData_PostCheck);
                mCancelFlg = true;
                yield return StartCoroutine(mRanking.ShowError());
                SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.Ranking_RequestRankData_PostCheck);
                yield break;
            }

            // With nobody ranked, the out-of-rank message shows and only RU and CANCEL stay bound.
            if (bNobody)
            {
                SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.Ranking_RequestRankData_Nobody);
                _RefleshSelected();
                mRepeatInputProcMap.Clear();
                yield return StartCoroutine(_ShowError(SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("SCATK_SB_Error02_OutOfRank")));
                mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.RU, () => { mButtonDisplay.Decide(ButtonDisplayPosition.TOP_UP); _ShowFilterDialog(); });
                mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.CANCEL, () => { mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_LEFT); End(true); });
                SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.Ranking_RequestRankData_Nobody);
                yield break;
            }

            // Places the player's row. Near the top (rank 6 or less, or 12 entries or fewer) it
            // sits on its own row at scroll 0. Within 6 of the end the last page shows, so 100
            // entries and rank 97 give scroll 88, row 8. Otherwise it sits on row 5, so rank 50
            // gives scroll 44. Other filters start at the top.
            if (iFilterType == FilterTypeKind.FilterTypeMyScore && myRank > 0)
            {
                if (mRankingTotalCount <= RankingDisplayItemValue || myRank <= 6)
                {
                    mSelectIndex = myRank - 1;
                    mScrollIndex = 0;
                }
                else if (mRankingTotalCount - myRank <= 6)
                {
                    mSelectIndex = RankingDisplayItemValue - 1 - (mRankingTotalCount - myRank);
                    mScrollIndex = mRankingTotalCount - RankingDisplayItemValue;
                }
                else
                {
                    mSelectIndex = 5;
                    mScrollIndex = myRank - 1 - mSelectIndex;
                }
            }
            else
            {
                mScrollIndex = 0;
                mSelectIndex = 0;
            }
            mRankingRecordItemSelectGUIList[mSelectIndex].Active = true;

            // The filter is committed only after a successful load, and it may be All after a
            // fallback.
            mFilterType = iFilterType;
            _ChangeTitleText(SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(iFilterType == FilterTypeKind.FilterTypeMyScore
                ? MultiLanguageTextManager.TextID.SCATK_SB_FilterMyscore
                : MultiLanguageTextManager.TextID.SCATK_SB_FilterAll));

            mSummaryGUI.Active = false;
            mRankingListGUI.Active = true;
            _RefreshList();
            _RefleshSelected();
            _EnableAllInput();
        }

        private IEnumerator _GetRankingData(int startRank)
        {
            // Gap fetch for rank-keyed lists: requests RankingListGetNum entries from startRank
            // and merges them into mRankingUserInfoList.
            _ChangeProcessingStatus(true);
            _Log("RequestRankingList PreErrorCheck");
            yield return StartCoroutine(mRanking.CheckPreErrorCoroutine(false));
            if (mRanking.GetErrorReason() != GaltaRio.ErrorService.ErrorReason.None)
            {
                _Log("RequestRankingList PreErrorCheck -> Error");
                // A pre-check error clears the inputs, hides the list and selection, and ends the
                // mode after its dialog.
                mRepeatInputProcMap.Clear();
                mRankingListGUI.Active = false;
                _ClearSelected();
                mLoadingGUI.Active = false;
                mCancelFlg = true;
                yield return StartCoroutine(mRanking.ShowError());
                yield break;
            }
            _Log("RequestRankingList PreErrorCheck -> OK");
            
            BaseRanking ranking = Framework.Instance.currentUserProfile.Ranking;

            bool wait_flg = true;
            
            bool bError = false;
            BaseRanking.gotRankingList got_rank = (MisaRel.RankInfo[] infoList) =>
            {
                _Log("RequestRankingList -> gotRankingList");
                mRankingTotalCount = ranking.GetTotalRankCount();
                if (infoList != null)
                {
                    foreach (MisaRel.RankInfo info in infoList)
                    {
                        if (info.Rank == 0)
                        {
                            continue;
                        }
                        // Merges by rank. A placeholder means a new entry is filled in and added.
                        // An existing entry is updated in place, and its replay status is
                        // recomputed when the name or rank changed.
                        var user_info = _FindUserInfoByRank(info.Rank);
                        if (user_info.Score < 0)
                        {
                            user_info.UserInfo = info.userInfo;
                            user_info.Ranking  = info.Rank;
                            user_info.Score    = (long) info.ScorePoint;
                            user_info.SetupReplayStatus(mbUGCAllowed);
                            mRankingUserInfoList.Add(user_info);
                        }
                        else
                        {
                            if (user_info.UserName != info.UserName)
                            {
                                user_info.UserInfo = info.userInfo;
                                user_info.SetupReplayStatus(mbUGCAllowed);
                            }
                            else if (user_info.Ranking != info.Rank)
                            {
                                user_info.SetupReplayStatus(mbUGCAllowed);
                            }

                            user_info.Ranking      = info.Rank;
                            user_info.Score        = (long) info.ScorePoint;
                        }
                    }

                    // Keeps the list sorted by rank after additions.
                    mRankingUserInfoList = mRankingUserInfoList.OrderBy(info => info.Ranking).ToList();
                }
                else
                {
                    bError = true;
                }

                wait_flg = false;
            };
            BaseRanking.getRankingListError getRankinListError = (NetworkMessage iMessage) =>
            {
                _Log("RequestRankingList -> getRankinListError");
                mRanking.SetErrorMessage(iMessage);
                wait_flg = false;
            };
            mForceTermSuspendFlg = true;
            ranking.GotRankingList += got_rank;
            ranking.GetRankingListError += getRankinListError;
            _Log("RequestRankingList");
            wait_flg = ranking.RequestRankingList(mCourseID, startRank, RankingListGetNum);
            while (wait_flg)
            {
                yield return 0;
            }
            ranking.GotRankingList -= got_rank;
            ranking.GetRankingListError -= getRankinListError;
            mForceTermSuspendFlg = false;
            if (mSignedOutFlg)
            {
                yield break;
            }
            _ChangeProcessingStatus(false);

            // A post-check error is handled before a null page; both clear the inputs and end the
            // mode.
            if (mRanking.CheckPostError(false))
            {
                mRepeatInputProcMap.Clear();
                mCancelFlg = true;
                yield return StartCoroutine(mRanking.ShowError());
                yield break;
            }
            
            if (bError)
            {
                mRepeatInputProcMap.Clear();
                mCancelFlg = true;
                yield return StartCoroutine(_ShowError(SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("SCATK_SB_Error09_API")));
                yield break;
            }
            
            _RefreshList();
            _RefleshSelected();
        }

        private IEnumerator _GetMyRankData(BaseRanking.gotOwnRank gotOwnRank, BaseRanking.getOwnRankError getOwnRankError)
        {
            // Clears any earlier error message, runs the pre-check, then requests the own rank.
            // The caller's handlers are added before the internal _end pair, so the caller sees
            // the result before the wait ends.
            mRanking.SetErrorMessage(null);

            SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.Ranking_GetMyRankData_PreCheck);
            _Log("RequestGetOwnRank PreErrorCheck");
            yield return StartCoroutine(mRanking.CheckPreErrorCoroutine(false));
            if (mRanking.GetErrorReason() != GaltaRio.ErrorService.ErrorReason.None)
            {
                _Log("RequestGetOwnRank PreErrorCheck -> Error");
                mLoadingGUI.Active = false;
                mCancelFlg = true;
                yield return StartCoroutine(mRanking.ShowError());
                SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.Ranking_GetMyRankData_PreCheck);
                yield break;
            }
            _Log("RequestGetOwnRank PreErrorCheck -> OK");
            SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.Ranking_GetMyRankData_PreCheck);

            BaseRanking ranking = Framework.Instance.currentUserProfile.Ranking;

            bool wait_flg = true;
            BaseRanking.gotOwnRank gotOwnRank_end = (MisaRel.RankInfo infoList) =>
            {
                _Log("RequestGetOwnRank -> gotOwnRank_end");
                wait_flg = false;
            };
            BaseRanking.getOwnRankError getOwnRankError_end = (NetworkMessage iMessage) =>
            {
                _Log("RequestGetOwnRank -> getOwnRankError_end");
                mRanking.SetErrorMessage(iMessage);
                wait_flg = false;
            };
            mForceTermSuspendFlg = true;
            ranking.GotOwnRank += gotOwnRank;
            ranking.GetOwnRankError += getOwnRankError;
            ranking.GotOwnRank += gotOwnRank_end;
            ranking.GetOwnRankError += getOwnRankError_end;
            _Log("RequestGetOwnRank");
            SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.Ranking_GetMyRankData);
            wait_flg = ranking.RequestGetOwnRank(mCourseID);
            while (wait_flg)
            {
                yield return 0;
            }
            SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.Ranking_GetMyRankData);
            ranking.GotOwnRank -= gotOwnRank;
            ranking.GetOwnRankError -= getOwnRankError;
            ranking.GotOwnRank -= gotOwnRank_end;
            ranking.GetOwnRankError -= getOwnRankError_end;
            mForceTermSuspendFlg = false;
            if (mSignedOutFlg)
            {
                yield break;
            }

            // A post-check error hides the list and raises mCancelFlg after the dialog, and the
            // caller checks that flag once this returns.
            if (mRanking.CheckPostError(false))
            {
                SingletonMonoBehaviour<GameVersionDisplay>.Instance.BeginState(GameVersionDisplay.State.Ranking_GetMyRankData_PostCheck);
                mRepeatInputProcMap.Clear();
                mRankingListGUI.Active = false;
                yield return StartCoroutine(mRanking.ShowError());
                mCancelFlg = true;
                SingletonMonoBehaviour<GameVersionDisplay>.Instance.EndState(GameVersionDisplay.State.Ranking_GetMyRankData_PostCheck);
                yield break;
            }
        }

        /// <summary>
        /// One ranking row: user, rank, score and replay status. A Score of -1 marks a placeholder
        /// for data not yet loaded.
        /// </summary>
        class RankInfo
        {
            public enum eReplayStatus
            {
                /// <summary>
                /// The sign matters: _RefreshList shows the replay icon for values above 0 and the
                /// NG icon for values below 0.
                /// </summary>
                NoData      = 0,
                HasData_OK  = 1,
                HasData_NG  = -1,
            }
            public NetworkUserInfo UserInfo = new NetworkUserInfo();
            public int       Ranking;
            public long      Score;
            public eReplayStatus ReplayStatus;

            public string UserName
            {
                get { return UserInfo.UserName; }
            }

            public bool HasReplay
            {
                get { return ReplayStatus != eReplayStatus.NoData; }
            }

            /// <summary>
            /// A replay is offered only when allowed and the rank is 1 to ReplayRankLimit; rank 0
            /// or rank 51 gives NoData.
            /// </summary>
            public void SetupReplayStatus(bool bUGCAllowed)
            {
                if (!bUGCAllowed)
                {
                    ReplayStatus = eReplayStatus.NoData;
                    return;
                }
                ReplayStatus = Ranking > 0 && Ranking <= ReplayRankLimit ? eReplayStatus.HasData_OK : eReplayStatus.NoData;
            }
        }
        
        /// <summary>
        /// Values 0 to 2 match the filter dialog's choice order, and the default 0 is All.
        /// </summary>
        enum FilterTypeKind
        {
            FilterTypeALL = 0,
            FilterTypeMyScore,
            FilterTypeFriend,
            FilterTypeSummary,
        }
        /// <summary>
        /// Next mode after the board. _Terminate switches on it, and None creates no mode.
        /// </summary>
        public enum JumpModeLabel
        {
            None,
            ScoreAttackCourseSelect,
            LineGraphResult,
            BarGraphResult,
            ModeGame,
        }
        
        private void _ChangeSummaryFilter()
        {
            if (mFilterType == FilterTypeKind.FilterTypeSummary)
            {
                return;
            }
            
            // Only RU and CANCEL are bound, since the summary has no list to move through.
            mRepeatInputProcMap.Clear();
            mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.RU, _ShowFilterDialog);
            mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.CANCEL, () => { End(true); });
            _ChangeTitleText(SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(MultiLanguageTextManager.TextID.SCATK_SB_FilterSummary));
            
            mSummaryGUI.Active = true;
            mRankingListGUI.Active = false;
            mFilterType = FilterTypeKind.FilterTypeSummary;

            // The summary is fetched once per visit; later switches show the cached rows.
            if (!mGotSummary)
            {
                _ChangeProcessingStatus(true);
                StartCoroutine(_InitializeSummary());
            }
        }

        private void _IsEndModeByErrorImpl(GaltaRio.ErrorService.ErrorReason errorReason)
        {
            mbEndModeByError = true;
        }
    }
}
