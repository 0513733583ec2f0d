/*
 * Drives a settings screen with a vertical category list (a start row, then maze, BG, character,
 * camera and BGM) and a horizontal carousel of options for each category. Initialize builds the
 * option tables from tuning parameters, binds GUI nodes, then wires SelectMenu components. Their
 * events update the carousel, save the choice into the game mode setting and notify ModeManager.
 * In every option menu, index 0 means auto and index n means table entry n-1. Skin changes show a
 * loading icon and start a coroutine that waits until GameFramework reports the skin change has
 * finished.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using DORLABEX;
using PCE2;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UI
{
    public class SkinSettingSystem : MonoBehaviour
    {
        // ChangeSkinかScoreAttackのどちらで使われているかのフラグ
        public bool IsScoreAttack;
        /// <summary>
        /// When true, the category and option change handlers skip their sound effects; the other
        /// sound calls still run.
        /// </summary>
        public bool MuteFlg;

        /// <summary>
        /// 設定を選択してから、実際のゲームに反映されるまでの時間を管理するためのフラグ
        /// </summary>
        private bool mLoadingFlg;

        /// <summary>
        /// ロード完了イベントを登録するProperty
        /// </summary>
        public System.Action<bool> OnChangeLoadingEvent { get; set; }

        // 区分（メイズ、BGスキン、キャラスキン、カメラ、BGM）ごとの選択肢情報
        private List<SelectInfo[]> mSelectionList = new List<SelectInfo[]>();

        /// <summary>
        /// 設定を選択してから、実際のゲームに反映されるまでのロード中かどうか
        /// </summary>
        public bool IsLoading{ get { return mLoadingFlg; } private set{ mLoadingFlg = value; }}

        /// <summary>
        /// Course tuning entry read in _InitializeData; _OnChangeBGM uses its default BGM id when
        /// the auto option is chosen.
        /// </summary>
        private GameTuningParamCource mCourseInfo;

        private SelectMenu mCategorySelectMenu;
        /// <summary>
        /// One option menu per category, in the same order as mSelectionList; element i belongs to
        /// row i+1 of mCategoryGUIList, because row 0 is the start row.
        /// </summary>
        private SelectMenu[] mCategoryIndexSelectMenuList = new SelectMenu[5];
        /// <summary>
        /// Option index held just before the cursor stepped onto a locked entry, or -1 when none is
        /// pending; _OnChangeCategory puts it back when the category changes, so a locked entry
        /// does not stay selected after leaving.
        /// </summary>
        private int mPrevSelectIndex = -1;
        private LoadingIcon mLoadingIcon;

        /// <summary>
        /// Localized SKIN_Auto text, shown for option index 0 in both the row label and the
        /// carousel.
        /// </summary>
        private string mAutoLabelText;

        // Category系
        private DLGUI mFrame;
		private DLGUI[] mCategoryGUIList = new DLGUI[6];

		// CategoryIndex系
		private DLGUI mSelectionGroupGUI;
        /// <summary>
        /// Carousel slots 0..4 show the options from selected-2 to selected+2; slot 2 is the
        /// current choice and the only slot left in colour.
        /// </summary>
        private DLGUI[] mWindowGUIList = new DLGUI[5];
        private DLGUI mArrowGroupGUI;
        private DLGUI mLockDisplayGroupGUI;

        /// <summary>
        /// The three steps must run in this order: the menus need the option tables for their sizes
        /// and initial labels, and the GUI nodes for their components and rows.
        /// </summary>
        public void Initialize(int iCourseID, Material iGrayscaleMaterial)
        {
            // 初期値を最初にセットしておく
            int[] init_select_id_list = _InitializeData(iCourseID);

            _InitializeGUI(iGrayscaleMaterial);

            _InitializeSelectMenu(init_select_id_list);
        }

        public void ChangeCategory(int iIndex)
        {
            // Goes through SelectMenu.ChangeSelect, so the index is wrapped or clamped there and
            // _OnChangeCategory runs only when the category actually changes.
            mCategorySelectMenu.ChangeSelect(iIndex);
        }

        public int GetSelectCategoryIndex()
        {
            return mCategorySelectMenu.SelectIndex;
        }

		public void MoveCategory(bool iUpMove)
		{
			// Up moves to the previous row, towards the start row at index 0.
			if(iUpMove)
				mCategorySelectMenu.Prev();
			else
				mCategorySelectMenu.Next();
		}

		public void MoveCategoryIndex(bool iLeftMove)
		{		
            // 選択中（↑or↓(x, y)によって決められたカテゴリー）を取得しています
            int select_index = mCategorySelectMenu.SelectIndex;
            //カテゴリ決定が選択中の場合は区分内の移動を行わない
            if (select_index == 0)
                return;

            //(-1をする理由は、カテゴリの決定がSelectIndex = 0として計算されているため)
            //取得された選択中が一なら、ArrowにとってはSelectIndexが0となる
            //取得された選択中が二なら、ArrowにとってはSelectIndexが1となる
            SelectMenu selext_menu = mCategoryIndexSelectMenuList[select_index - 1];
			if(iLeftMove)
				selext_menu.Prev();
			else
				selext_menu.Next();
		}

		// フレームの決定アニメ
		public void PlayFrameDecideAnimation()
		{
			// A 0.08 s quadratic ease-out; the scale to 0.85 is looped twice in reverse-flip mode
			// and then held with END_ANIM_FRONT_PAUSE.
			DLGUI.AnimationInfoArg up_anim_arg = new DLGUI.AnimationInfoArg(0.08f, 0f);
			up_anim_arg.Type = DLEasing.Type.EASING_TYPE_QUAD;
			up_anim_arg.InOutType = DLEasing.InOutType.EASING_INOUT_TYPE_OUT;
			//　サイズ変更するアニメーション
			DLScaleAnimation up_anim = mFrame.AnimScale(new Vector2(0.85f, 0.85f), up_anim_arg);
			up_anim.EndAnimationTypeProp      = DLEasingAnimationBase.EndAnimationType.END_ANIM_FRONT_PAUSE;
			up_anim.LoopTypeProp              =  DLEasingAnimationBase.LoopType.LOOP_TYPE_COUNT;
			up_anim.LoopKindProp              = DLEasingAnimationBase.LoopKind.LOOP_REVERSE_FLIP;
			up_anim.MaxLoopCount              = 2;
		}

		// カテゴリ移動時のイベント
		private void _OnChangeCategory(int iSelectIndex, SelectMenu iMenu)
		{
            // iMenu.SelectIndex is still the category being left, because SelectMenu fires before
            // storing the new index. Its option menu gets back the index recorded before the lock,
            // written directly so that no save event fires. Leaving the start row gives -1 and
            // skips the restore.
            if (mPrevSelectIndex != -1)
            {
                int index = iMenu.SelectIndex - 1;
                if (index >= 0)
                {
                    //前回移動が禁止されていれば戻す
                    mCategoryIndexSelectMenuList[index].SelectIndex = mPrevSelectIndex;
                    _RefreshSelectText(index, mPrevSelectIndex);
                }

                mPrevSelectIndex = -1;
            }


            if (MuteFlg == false)
            {
                SoundManager.Instance.Play(CommonSETagEnum.CommonSETag.menu_wa);
            }

            // Stop runs on every category change, muted or not; it is the same call _OnChangeBGM
            // uses to end its preview.
            SoundManager.Instance.Stop();

            // カテゴリが移動したらフレームも移動
            mFrame.SetPositionY(mCategoryGUIList[iSelectIndex].GetPositionY());

			// Window表示
			bool active = iSelectIndex != 0;
			// The start row (0) hides the carousel and arrows; any other row shows them and
			// redraws the carousel at that category's current option. The lock notice is hidden
			// first, and _RefreshSelectionWindow shows it again only if the centre option is
			// locked.
			mSelectionGroupGUI.Active = active;

            //Arrowも同様に動作させる
            mArrowGroupGUI.Active = active;

            // Window切り替えと同時に欲しい情報
            mLockDisplayGroupGUI.Active = false;

            // Window表示アップデート
            if (iSelectIndex != 0)
            {
                // SelectionMenuと同一のWindowを参照
                SelectMenu select_menu = mCategoryIndexSelectMenuList[iSelectIndex - 1];

                // 選択中の区分の表示を更新
                _RefreshSelectionWindow(iSelectIndex - 1, select_menu.SelectIndex);
            }
        }

        // 区分内の情報移動のイベント
        private void _OnChangeCategoryIndex(int iSelectIndex, SelectMenu iMenu)
        {
            if (MuteFlg == false)
            {
                SoundManager.Instance.Play(CommonSETagEnum.CommonSETag.Select);
            }

            // Category menu index 0 is the start button, so category tables are at index - 1.
            int category_index = mCategorySelectMenu.SelectIndex;
            if (category_index == 0)
                return;
            category_index--;

            // The row label updates at once, while the carousel contents wait for the slide
            // animation to finish.
            _RefreshSelectText(category_index, iSelectIndex);

            // 移動中であれば前回のアニメーションを消去して画面更新
            if (mSelectionGroupGUI.IsAnim())
            {
                // A slide that is still running is cut short: the carousel is redrawn at
                // iMenu.SelectIndex, which is still the previous option, so the new slide starts
                // from a settled view.
                mSelectionGroupGUI.DeleteAllAnim();
                _RefreshSelectionWindow(category_index, iMenu.SelectIndex);
            }

            // 前回の情報を記述
            int info_index = iSelectIndex - 1;
            // 移動先がロック中で無ければ記述しない
            if (info_index >= 0 && mSelectionList[category_index][info_index].LockFlg)
            {
                // すでに移動禁止の記述がされていれば記述しない（一気に戻すのを防ぐ）
                if (mPrevSelectIndex == -1)
                {
                    // Only the first step onto a locked entry records the index. Stepping through
                    // several locked entries keeps the last unlocked one: moving 2→3→4 with 3 and
                    // 4 locked stores 2. Landing on auto or on an unlocked entry clears it.
                    mPrevSelectIndex = iMenu.SelectIndex;
                }
            }
            else
            {
                mPrevSelectIndex = -1;
            }

            // 変化の方向を決定
            float up_move_x = 610;
            // Forward moves slide the group by -610 and backward moves by +610. A step other than
            // 1 means the cursor wrapped past an end, so the sign flips: with MenuVal 6, going
            // from 5 to 0 gives 610 and then -610, the same as a forward move.
            if (iSelectIndex > iMenu.SelectIndex)
            {
                up_move_x = -up_move_x;
            }

            // 補正処理。リストの端から端へ移動を行った場合のdirection補正
            if (Mathf.Abs(iMenu.SelectIndex - iSelectIndex) != 1)
            {
                up_move_x = -up_move_x;
            }

            DLMoveXAnimation anim = mSelectionGroupGUI.AnimMoveX(up_move_x, new DLGUI.AnimationInfoArg(0.2f, 0, DLEasing.Type.EASING_TYPE_QUAD,
                                                                                                DLEasing.InOutType.EASING_INOUT_TYPE_OUT));

            //アニメーションが終了した際に、情報を更新する
            anim.LoopResetartIntervalTop = true;
            // When the slide ends, IgnoreApplyTarget is set and the carousel is redrawn at the new
            // option; _RefreshSelectionWindow resets X to 0, so the slide shows only the motion
            // and the final view comes from the redraw.
            anim.FinishAnimation.AddListener((DLEasingAnimationBase a) =>
            {
                anim.IgnoreApplyTarget = true;
                _RefreshSelectionWindow(category_index, iSelectIndex);
            });
        }

        // メイズ情報の変更イベント
        private void _OnChangeMazeSkin(int iSelectIndex, SelectMenu iMenu)
        {
            // Runs after _OnChangeCategoryIndex on the same event. Option 0 saves table id -1 for
            // auto, a locked option returns without saving so the stored setting keeps the last
            // unlocked choice, and option n saves the maze id of tuning entry n-1.
            bool auto_flg = iSelectIndex == 0;
            if (auto_flg == false)
            {
                // ロック中は更新しない
                if (mSelectionList[0][iSelectIndex - 1].LockFlg)
                   return;
            }

            GameTuningParam game_tuning_param = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
            GameTuningParamMazeSkin[] maze_skin_param_array = game_tuning_param._paramMazeSkinTable;

            int maze_skin_table_id = auto_flg ? (-1) : maze_skin_param_array[iSelectIndex - 1].mazeSkinTableId;

            Singleton<Property>.Instance.GameSetting.GetGameModeSetting().SetMazeSkinTableId(maze_skin_table_id);
            // Skin changes notify with loading on, which shows the loading icon until
            // GameFramework finishes switching.
            _NotifySettingAction();
        }

        /// <summary>
        /// BGスキンの変更イベント
        /// </summary>
        /// <param name="iSelectIndex"></param>
        /// <param name="iMenu"></param>
        private void _OnChangeBGSkin(int iSelectIndex, SelectMenu iMenu)
        {
            // Same scheme as the maze handler, using the BG table and option list 1.
            bool auto_flg = iSelectIndex == 0;
            if (auto_flg == false)
            {
                // ロック中は更新しない
                if (mSelectionList[1][iSelectIndex - 1].LockFlg)
                    return;
            }

            GameTuningParam game_tuning_param = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
            GameTuningParamBGSkin[] bg_skin_param_array = game_tuning_param._paramBGSkinTable;

            int bg_skin_table_id = auto_flg ? (-1) : bg_skin_param_array[iSelectIndex - 1].bgSkinTableId;

            Singleton<Property>.Instance.GameSetting.GetGameModeSetting().SetBgSkinTableId(bg_skin_table_id);
            _NotifySettingAction();
        }

        /// <summary>
        /// キャラスキンの変更イベント
        /// </summary>
        /// <param name="iSelectIndex"></param>
        /// <param name="iMenu"></param>
        private void _OnChangeCharacterSkin(int iSelectIndex, SelectMenu iMenu)
        {
            // Same scheme as the maze handler, using the character table and option list 2.
            bool auto_flg = iSelectIndex == 0;
            if (auto_flg == false)
            {
                // ロック中は更新しない
                if (mSelectionList[2][iSelectIndex - 1].LockFlg)
                    return;
            }

            GameTuningParam game_tuning_param = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
            GameTuningParamCharaSkin[] chara_skin_param_array = game_tuning_param._paramCharaSkinTable;

            int chara_skin_table_id = auto_flg ? (-1) : chara_skin_param_array[iSelectIndex - 1].charaSkinTableId;

            Singleton<Property>.Instance.GameSetting.GetGameModeSetting().SetCharaSkinTableId(chara_skin_table_id);
            _NotifySettingAction();
        }

        /// <summary>
        /// カメラの変更イベント
        /// </summary>
        /// <param name="iSelectIndex"></param>
        /// <param name="iMenu"></param>
        private void _OnChangeCamera(int iSelectIndex, SelectMenu iMenu)
        {
            bool auto_flg = iSelectIndex == 0;
            if (auto_flg == false)
            {
                // ロック中は更新しない
                if(mSelectionList[3][iSelectIndex - 1].LockFlg)
                    return;
            }

            // Camera options have no tuning table: option n saves slant type id n-1 directly, so
            // option 3 saves 2, and auto saves -1.
            int slant_type_table_id = auto_flg ? (-1) : iSelectIndex - 1;

            Singleton<Property>.Instance.GameSetting.GetGameModeSetting().SetSlantTypeTableId(slant_type_table_id);

            // スキンの変更ではないので、ロードを走らせないので、フラグをFalseにする
            _NotifySettingAction(false);
        }

        /// <summary>
        /// BGMの変更イベント
        /// </summary>
        /// <param name="iSelectIndex"></param>
        /// <param name="iMenu"></param>
        private void _OnChangeBGM(int iSelectIndex, SelectMenu iMenu)
        {
            bool auto_flg = iSelectIndex == 0;
            if (auto_flg == false)
            {
                // ロック中は更新しない
                if (mSelectionList[4][iSelectIndex - 1].LockFlg)
                    return;
            }

            GameTuningParam game_tuning_param = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
            GameTuningParamBgm[] bgm_param_array = game_tuning_param.GetTuningParamBgmTableOfScoreAttack();

            // Auto stores BGM id -1 but looks up the course's default BGM entry; option n uses
            // entry n-1 of the score-attack BGM table, the same table that _InitializeData listed.
            GameTuningParamBgm bgm_param = auto_flg ? game_tuning_param.GetTuningParamBgm(mCourseInfo.defBGMId)
                                                    : bgm_param_array[iSelectIndex - 1];

            Singleton<Property>.Instance.GameSetting.GetGameModeSetting().SetBgmTableId(auto_flg ? (-1) : bgm_param.bgmTableId);

            // 選択したBGMを流す
            //再生したいBGM単体で1分間の参照をしているが・・・
            int bgm_id = bgm_param.GetBgmId(BgmLengthType.min1);
            // Auto, or an entry with no one-minute BGM id, stops playback; any other choice plays
            // that BGM as a preview, with the second argument true.
            if (auto_flg || bgm_id < 0)
            {
                SoundManager.Instance.Stop();
            }
            else
            {
                SoundManager.Instance.Play((BGMTagEnum.BGMTag)bgm_id, true);
            }

            // ローディング必須項目ではないので、falseで
            _NotifySettingAction(false);
        }

        private int[] _InitializeData(int iCourseID)
        {
            MultiLanguageTextManager mlt = MultiLanguageTextManager.Instance;

            // Fetched first because the row labels and carousel use it for option 0.
            mAutoLabelText = mlt.GetText("SKIN_Auto");

            // あるべき情報をコンフィグから取得する
            GameTuningParam game_tuning_param = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
            mCourseInfo = game_tuning_param.GetTuningParamCource(iCourseID);

            string thumbnail_path = "UI/OutGame/Common/Images/Thumbnail/";

            // Maze情報を取得
            GameTuningParamMazeSkin[] maze_skin_param_array = game_tuning_param._paramMazeSkinTable;
            SelectInfo[] maze_skin_info_array = new SelectInfo[maze_skin_param_array.Length];
            // Each table becomes a SelectInfo array, added in the order maze, BG, character,
            // camera, BGM; every category index in this class relies on that order. For the three
            // skin tables, lock state is checked by array position.
            foreach (int index in Enumerable.Range(0, maze_skin_param_array.Length))
            {
                GameTuningParamMazeSkin param = maze_skin_param_array[index];

                maze_skin_info_array[index] = new SelectInfo();
                maze_skin_info_array[index].Label = mlt.GetText("SKIN_MZ_" + param.mazeSkinTextId.ToString());
                maze_skin_info_array[index].Text = maze_skin_info_array[index].Label;
                maze_skin_info_array[index].Thumbnail = Resources.Load<Sprite>(thumbnail_path + "Maze/maze" + param.mazeSkinTextId);
                maze_skin_info_array[index].LockFlg = !game_tuning_param.IsUnlockMazeSkin(index);
                maze_skin_info_array[index].UnlockInfoText = mlt.GetText("SKIN_MZ_" + param.mazeSkinTextId.ToString() + "_Unlock");
            }
            mSelectionList.Add(maze_skin_info_array);

            // BG情報を取得
            GameTuningParamBGSkin[] bgsk_skin_param_array = game_tuning_param._paramBGSkinTable;
            SelectInfo[] bg_skin_info_array = new SelectInfo[bgsk_skin_param_array.Length];
            foreach (int index in Enumerable.Range(0, bgsk_skin_param_array.Length))
            {
                GameTuningParamBGSkin param = bgsk_skin_param_array[index];

                bg_skin_info_array[index] = new SelectInfo();
                bg_skin_info_array[index].Label = mlt.GetText("SKIN_BG_" + param.bgSkinTextId.ToString());
                bg_skin_info_array[index].Text = bg_skin_info_array[index].Label;
                bg_skin_info_array[index].Thumbnail = Resources.Load<Sprite>(thumbnail_path + "BG/bg" + param.bgSkinTextId);
                bg_skin_info_array[index].LockFlg = !game_tuning_param.IsUnlockBGSkin(index);
            }
            mSelectionList.Add(bg_skin_info_array);

            // キャラクター情報を取得
            GameTuningParamCharaSkin[] chara_skin_param_array = game_tuning_param._paramCharaSkinTable;
            SelectInfo[] chara_skin_info_array = new SelectInfo[chara_skin_param_array.Length];
            foreach (int index in Enumerable.Range(0, chara_skin_param_array.Length))
            {
                GameTuningParamCharaSkin param = chara_skin_param_array[index];

                chara_skin_info_array[index] = new SelectInfo();
                chara_skin_info_array[index].Label = mlt.GetText("SKIN_CC_" + param.charaSkinTextId.ToString());
                chara_skin_info_array[index].Text = chara_skin_info_array[index].Label;
                chara_skin_info_array[index].Thumbnail = Resources.Load<Sprite>(thumbnail_path + "Character/char" + param.charaSkinTextId);
                chara_skin_info_array[index].LockFlg = !game_tuning_param.IsUnlockCharaSkin(index);
                chara_skin_info_array[index].UnlockInfoText = mlt.GetText("SKIN_CC_" + param.charaSkinTextId.ToString() + "_Unlock");
            }
            mSelectionList.Add(chara_skin_info_array);

            // Camera情報を取得
            SelectInfo[] camera_info_array = new SelectInfo[5];
            // Camera has a fixed five options, and their position 0..4 keys both the text ids and
            // the thumbnails.
            foreach (int index in Enumerable.Range(0, camera_info_array.Length))
            {
                camera_info_array[index] = new SelectInfo();
                camera_info_array[index].Label = mlt.GetText("SKIN_CM_" + index.ToString());
                camera_info_array[index].Text = camera_info_array[index].Label;
                camera_info_array[index].Thumbnail = Resources.Load<Sprite>(thumbnail_path + "Camera/cam" + index);
                camera_info_array[index].LockFlg = false;
            }

            mSelectionList.Add(camera_info_array);

            // BGM情報を取得
            GameTuningParamBgm[] bgm_param_array = game_tuning_param.GetTuningParamBgmTableOfScoreAttack();
            SelectInfo[] bgm_info_array = new SelectInfo[bgm_param_array.Length];
            foreach (int index in Enumerable.Range(0, bgm_param_array.Length))
            {
                GameTuningParamBgm param = bgm_param_array[index];

                bgm_info_array[index] = new SelectInfo();
                bgm_info_array[index].Text = mlt.GetText("SKIN_BGM_" + param.bgmTextId.ToString());
                // The row label is the first line of the BGM text, trimmed, with one leading '<'
                // and one trailing '>' removed; "<Song>\nCredit" gives "Song". The carousel still
                // shows the full text. No thumbnail is set, so BGM windows use the text-only
                // layout.
                string[] tmpTextStrings = bgm_info_array[index].Text.Split('\n');
                string labelStr = tmpTextStrings[0].Trim();
                if (labelStr[0] == '<')
                {
                    labelStr = labelStr.Remove(0, 1);
                }
                if (labelStr[labelStr.Length - 1] == '>')
                {
                    labelStr = labelStr.Remove(labelStr.Length - 1, 1);
                }
                bgm_info_array[index].Label = labelStr;

                // BGM lock state is looked up by bgmTableId, unlike the skins, which use the array
                // position.
                bgm_info_array[index].LockFlg = !game_tuning_param.IsUnlockBgm(param.bgmTableId);
                bgm_info_array[index].UnlockInfoText = mlt.GetText("SKIN_BGM_" + param.bgmTextId.ToString() + "_Unlock");
            }
            mSelectionList.Add(bgm_info_array);


            // 初期項目を取得
            GameRecords game_records = Singleton<QuestController>.Instance.GetGameRecords();
            int[] init_id_list;

            // スキンの変更かスコアアタックかで記録が異なるので取得
            if (IsScoreAttack == true)
            {
                // Score attack and the other mode keep separate saved choices for each course;
                // both give their ids in category order.
                GameRecords.SAParam sa_param = game_records.GetSaParam(iCourseID);

                init_id_list = new int[]
                {
                    sa_param.MazeSkinTableId,
                    sa_param.BgSkinTableId,
                    sa_param.CharaSkinTableId,
                    sa_param.SlantTypeId,
                    sa_param.BgmId
                };
            }
            else
            {
                GameRecords.AdvParam adv_param = game_records.GetAdvParam(iCourseID);

                init_id_list = new int[]
                {
                    adv_param.MazeSkinTableId,
                    adv_param.BgSkinTableId,
                    adv_param.CharaSkinTableId,
                    adv_param.SlantTypeId,
                    adv_param.BgmId
                };
            }

            // 初期選択値のIDから位置を取得する（+1(AUTO)）
            int[] init_select_index_list = new int[]
            {
                System.Array.FindIndex(maze_skin_param_array,   0, maze_skin_param_array.Length, (iMaze)      => {return iMaze.mazeSkinTableId == init_id_list[0];}) + 1,
                System.Array.FindIndex(bgsk_skin_param_array,   0, bgsk_skin_param_array.Length, (iBG)        => {return iBG.bgSkinTableId     == init_id_list[1];}) + 1, 
                System.Array.FindIndex(chara_skin_param_array,  0, chara_skin_param_array.Length,(iChara)     => {return iChara.charaSkinTableId == init_id_list[2];}) + 1, 
                init_id_list[3] + 1,
                System.Array.FindIndex(bgm_param_array,         0, bgm_param_array.Length,       (iBGM)       => {return iBGM.bgmTableId         == init_id_list[4];}) + 1
            };

            // Saved ids become menu indices by finding the table position and adding 1. An id
            // found nowhere, such as -1 for auto, makes FindIndex return -1 and so gives index 0.
            // Camera adds 1 to the stored id directly: slant id 2 gives option 3.
            return init_select_index_list;
        }

        private void _InitializeGUI(Material iGrayscaleMaterial)
        {
            // CategoryGroup
            DLGUI client_gui = this.GetGUI("CategoryGroup/ClientGroup");

            mFrame = client_gui.GetGUI("Frame");

            mCategoryGUIList[0] = client_gui.GetGUI("GameStart");
            mCategoryGUIList[1] = client_gui.GetGUI("MazeGroup");
            mCategoryGUIList[2] = client_gui.GetGUI("BGGroup");
            mCategoryGUIList[3] = client_gui.GetGUI("CharacterGroup");
            mCategoryGUIList[4] = client_gui.GetGUI("CameraGroup");
            mCategoryGUIList[5] = client_gui.GetGUI("BGMGroup");

            // The frame starts over the start row.
            mFrame.SetPositionY(mCategoryGUIList[0].GetPositionY());

            // SelectionGroup
            mSelectionGroupGUI = this.GetGUI("SelectionGroup");
            // The carousel, arrows and lock notice start hidden; _OnChangeCategory shows the first
            // two when a row other than the start row is chosen.
            mSelectionGroupGUI.Active = false;

            mArrowGroupGUI = this.GetGUI("ArrowGroup");
            mArrowGroupGUI.Active = false;

            mLockDisplayGroupGUI = this.GetGUI("LockDisplayGroup");
            mLockDisplayGroupGUI.Active = false;

            foreach (int index in Enumerable.Range(0, mWindowGUIList.Length))
            {
                mWindowGUIList[index] = mSelectionGroupGUI.GetGUI("Window{0}", index);

                // 中央の窓以外はグレー出力
                if (index != 2)
                {
                    // The shading is applied once here; _RefreshSelectionWindow only swaps window
                    // contents, so the side slots stay gray.
                    Grayscaler gs = new Grayscaler();
                    gs.Initialize(mWindowGUIList[index].GameObject, iGrayscaleMaterial);
                    gs.Grayscale(1.0f);
                }
            }

            mLoadingIcon = this.FindObject("LoadingIcon").GetComponent<LoadingIcon>();
            mLoadingIcon.Initialize();
        }

        private void _InitializeSelectMenu(int[] iInitSelectIndexList)
        {
            // 選択を制御する
            {
                DLGUI client_gui = this.GetGUI("CategoryGroup/ClientGroup");
                // The category SelectMenu sits on ClientGroup; its size, loop mode and start index
                // come from its serialized fields, not from this class.
                mCategorySelectMenu = client_gui.GameObject.GetComponent<SelectMenu>();
                //bind categorySelectMenu with function
                mCategorySelectMenu.OnChangeSelect.AddListener(_OnChangeCategory);
            }

            // CategoryGroup
            foreach (int index in Enumerable.Range(0, mCategoryIndexSelectMenuList.Length))
            {
                GameObject game_object = mCategoryGUIList[index + 1].GameObject;

                SelectMenu menu = game_object.GetComponent<SelectMenu>();
                // SelectIndex is written directly instead of through ChangeSelect, so no event
                // fires and nothing is saved during setup. MenuVal is the table length plus 1 for
                // auto: five maze skins give options 0..5.
                menu.SelectIndex = iInitSelectIndexList[index];
                menu.MenuVal = mSelectionList[index].Length + 1;
                //bind selectMenu with function
                menu.OnChangeSelect.AddListener(_OnChangeCategoryIndex);
                mCategoryIndexSelectMenuList[index] = menu;

				_RefreshSelectText(index, iInitSelectIndexList[index]);
			}

			// セーブ処理の為のイベント追加
			mCategoryIndexSelectMenuList[0].OnChangeSelect.AddListener(_OnChangeMazeSkin);
            // These save handlers, like the maze one above, are added after
            // _OnChangeCategoryIndex, so on each option change the view update runs before the
            // save.
            mCategoryIndexSelectMenuList[1].OnChangeSelect.AddListener(_OnChangeBGSkin);
            mCategoryIndexSelectMenuList[2].OnChangeSelect.AddListener(_OnChangeCharacterSkin);
            mCategoryIndexSelectMenuList[3].OnChangeSelect.AddListener(_OnChangeCamera);
            mCategoryIndexSelectMenuList[4].OnChangeSelect.AddListener(_OnChangeBGM);
		}

        /// <summary>
        /// 設定された値を直ちにModeManagerに変更を伝え、BGSkinを除くスキン関連の変更をモデルに更新する
        /// </summary>
        private void _NotifySettingAction(bool iLoadingFlg = true)
        {
            // 何か変更した時点で実行するので、ローカルで別ステータスにしておくのは問題無い
            ModeManager.SEventParam mode_manager_event_param;
            // ModeManager is notified on every call, whether or not loading starts; settingAction
            // is always 1 here.
            mode_manager_event_param = new ModeManager.SEventParam();
            mode_manager_event_param.type = ModeManager.EventType.SettingAction;
            mode_manager_event_param.settingAction = 1;

            SingletonMonoBehaviour<ModeManager>.Instance.NotifyEvent(ref mode_manager_event_param);

            //ロード開始時
            //ストーリーメニューのBGMを変えるタイミング次第では、ローディングが始まらないので
            //新しく追加されたフラグを立ている
            if (mLoadingFlg == false && iLoadingFlg == true)
            {
                // Loading starts only when none is running and the caller asks for it, so repeated
                // skin changes during a load share one coroutine; the camera and BGM handlers pass
                // false.
                mLoadingFlg = true;

                // ローディングアイコンを表示する
                mLoadingIcon.Show();

                // 「選択を決定」のテキストをグレーにする
                mCategoryGUIList[0].SetTextColor(new Color(0.4f, 0.4f, 0.4f));

                // ローディング開始をイベントのブロードキャストする
                if (OnChangeLoadingEvent != null)
                {
                    OnChangeLoadingEvent(true);
                }

                // ローディングを待つコルーチンを起動する
                StartCoroutine(_WaitLoading());
            }
        }

        /// <summary>
        /// ローディングを待つコルーチン
        /// </summary>
        /// <returns></returns>
        private IEnumerator _WaitLoading()
        {
            // GameFrameworkからスキン切り替わり処理中かどうかを取得し、切り替わるまで待つ
            do
            {
                // The do-while yields a frame before the first check, so GameFramework is polled
                // at least one frame after the notify.
                yield return 0;

            } while (GameFramework.Instance.IsSkinChangeWorking());

            // Clearing the flag lets the next skin change start loading again; the icon and the
            // start-row colour are then restored.
            mLoadingFlg = false;

            // ローディングアイコンを非表示にする
            mLoadingIcon.Hidden();

            // 「選択を決定」のテキストの色を戻す
            mCategoryGUIList[0].SetTextColor(Color.white);

            // ローディングが終了したことをイベントのブロードキャストする
            if (OnChangeLoadingEvent != null)
            {
                OnChangeLoadingEvent(false);
            }
        }

        // カテゴリー内の情報の表示を更新
        private void _RefreshSelectionWindow(int iCategoryIndex, int iSelectIndex)
        {
            // Undoes any X offset left by the slide animation before redrawing.
            mSelectionGroupGUI.SetPositionX(0);

            SelectInfo[] select_info_array = mSelectionList[iCategoryIndex];

            int[] select_info_index_array = new int[]
            {
                iSelectIndex - 2,
                iSelectIndex - 1,
                iSelectIndex,
                iSelectIndex + 1,
                iSelectIndex + 2
            };

            foreach (int index in Enumerable.Range(0, select_info_index_array.Length))
            {
                DLGUI item = mWindowGUIList[index];

                // Each offset is wrapped by the Loop extension over 0..Length, which are the
                // option indices with auto counted.
                int select_info_index = select_info_index_array[index].Loop(0, select_info_array.Length, true);

                bool auto_flg = select_info_index == 0;
                // Option index 0 is auto and has no SelectInfo, so info stays null; each later use
                // checks auto_flg or null first.
                SelectInfo info = auto_flg ? null : select_info_array[select_info_index - 1];

                // 差異部分の表示
                DLGUI text_only_gui = item.GetGUI("TextOnlyGroup");
                DLGUI thumbnail_gui = item.GetGUI("ThumbnailGroup");
                DLGUI info_gui;
                // Auto, and options without a thumbnail such as BGM, use the text-only layout;
                // TypeName and Lock are then read from whichever group is active.
                if (auto_flg || info.Thumbnail == null)
                {
                    text_only_gui.Active = true;
                    thumbnail_gui.Active = false;
                    info_gui = text_only_gui;
                }
                else
                {
                    text_only_gui.Active = false;
                    thumbnail_gui.Active = true;
                    info_gui = thumbnail_gui;
                }


                // 表示名を設定する
                info_gui.GetGUI("TypeName").SetText(info == null ? mAutoLabelText : info.Text);

                // ロック情報をthumbnailGUI下のLockGUIに情報を挿入する形に変更
                bool lock_flg = auto_flg ? false : info.LockFlg;
                info_gui.GetGUI("Lock").Active = lock_flg;

                // サムネイルがある場合のみ画像を設定する
                if (info != null && info.Thumbnail != null)
                {
                    info_gui.GetGUI("Thumbnail").SetImage(info.Thumbnail);
                }

                // 真ん中の表示の場合、アイコンのロックのアクティブ状態によって、開放説明の表示
                if (index == 2)
                {
                    // 選択中のロック情報を表示する
                    mLockDisplayGroupGUI.Active = lock_flg;
                    // Only the centre slot drives the lock notice, which shows the unlock text of
                    // the option currently selected.
                    if (lock_flg)
                    {
                        // 開放説明を設定する
                        mLockDisplayGroupGUI.GetGUI("Text").SetText(info.UnlockInfoText);
                    }
                }

            }
        }

        // カテゴリ(MazeSkinやBackGroundなど)内のアイテムが変更された時の表示
        private void _RefreshSelectText(int iCategoryIndex, int iSelectIndex)
        {
            string display_text = "< ";
            // Option 0 gives "< " + auto text + " >"; option n uses the Label of entry n-1. The
            // row is category + 1 because row 0 is the start row.
            display_text += (iSelectIndex == 0) ? mAutoLabelText : mSelectionList[iCategoryIndex][iSelectIndex - 1].Label;
            display_text += " >";

            mCategoryGUIList[iCategoryIndex + 1].GetGUI("Select").SetText(display_text);
        }

        /// <summary>
        /// Label is the short row text and Text the carousel text; they differ only for BGM.
        /// UnlockInfoText stays empty for BG and camera entries, so their lock notice would show an
        /// empty string.
        /// </summary>
        private class SelectInfo
        {
            public string Label;

            // SelectInfoはカテゴリーごとに持っているため、表示テキストの冗長ですが、カテゴリーごと入れています。
            public string Text;
            public Sprite Thumbnail;
            public bool LockFlg;
            public string UnlockInfoText = string.Empty;
        }
    }
}
