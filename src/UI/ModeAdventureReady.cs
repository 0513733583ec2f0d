/*
 * Runs the ready screen shown before an adventure game and decides whether the player starts,
 * cancels, or watches a demo. _Initialize picks one of four layouts from the quest state and
 * course rule, stored in mModeStatus. It then builds the matching mission system prefab, runs that
 * layout's setup, and may auto-open the hint. Input handlers set the shared flags mCancelFlg and
 * mDemoFlg and call End. _EndScene and _Terminate read those flags, along with mSaveDifficult, to
 * pick the exit animation, save the chosen difficulty, and tell ModeManager the result.
 */
namespace UI
{
    using ADV;
    using DORLABEX;
    using GameDefine;
    using GameDefine.OutGame;
    using HumanInput;
    using SoundCommonDefine;
    using System;
    using System.Collections;
    using System.Linq;
    using UnityEngine;

    public class ModeAdventureReady : ModeDLBase
    {
        /// <summary>
        /// Loaded in _Initialize from the current course id. It is passed to the mission system's
        /// Initialize, and its courceId goes to the settings child mode.
        /// </summary>
        private GameTuningParamCource mCourseParam;
        /// <summary>
        /// Stays null until _CreateMissionSystem has yielded its frame. Every layout setup and the
        /// mission branch of _EndScene rely on it being set.
        /// </summary>
        private MissionSystemBase mMissionSystem;
        /// <summary>
        /// 0 is a mission, 1 is the TIME rule, 2 is the BOSS rule, and 3 is a course whose gameRule
        /// is 0x7d1. The value also indexes mModeDef.PrefabList, so prefab order must follow this
        /// numbering.
        /// </summary>
        private int mModeStatus = -1;
        /// <summary>
        /// True only after a cancel. It makes _EndScene just fade the game canvas, makes _Terminate
        /// switch the camera off, and sends settingAction -1.
        /// </summary>
        private bool mCancelFlg;
        /// <summary>
        /// Set when the hint child reports PlayDemo. _BeginScene then auto-ends, and _Terminate
        /// marks the replay as ADV_DEMO.
        /// </summary>
        private bool mDemoFlg;
        /// <summary>
        /// Set only by the difficulty and score setups, so on a non-cancel exit only those layouts
        /// write LastSelectDifficult.
        /// </summary>
        private bool mSaveDifficult;

        /// <summary>
        /// Fades the game canvas, if one exists, from alpha 0 to 1 over 0.4 s, turns the top camera
        /// on, and waits for the filter fade-in. If a hint closed during _Initialize with a demo
        /// choice, the screen waits 0.8 s and ends as a start.
        /// </summary>
        protected override IEnumerator _BeginScene()
        {
            // The hint input (RL) and its blinking centre label are set up only for a mission
            // whose goal has a non-empty hint.
            if (Singleton<QuestController>.Instance.IsMission() && !string.IsNullOrEmpty(Singleton<QuestController>.Instance.GetMissionGoal().GetHint()))
            {
                this.mButtonDisplay.BlickText(ButtonDisplayPosition.BOTTOM_CENTER, 0.7f);
                this.mRepeatInputProcMap.Add(SystemInputLabel.RL, delegate {
                    this._ShowHint();
                });
            }
            // The canvas is found by its instantiated clone name. If it is absent, the fade is
            // skipped.
            GameObject obj2 = GameObject.Find("CanvasGame(Clone)");
            if (obj2 != null)
            {
                DORLABEX.DLGUI dlgui = obj2.ToGUI();
                dlgui.SetAlpha(0f);
                DORLABEX.DLGUI.AnimationInfoArg info = new DORLABEX.DLGUI.AnimationInfoArg(0.4f, 0f);
                dlgui.AnimFade(1f, info);
            }
            BellaZaSet.Instance.SetCameraActive(BellaZaSet.CameraLabel.GAME_TOP, true);
            this.mBaseGUI.SetAlpha(1f);
            yield return base.StartCoroutine(base._FadeInFilter(0.4f));
            if (this.mDemoFlg)
            {
                yield return new WaitForSeconds(0.8f);
                this.End(false);
            }
            yield return 0;
        }

        /// <summary>
        /// Bound to CANCEL. Setting mCancelFlg before End decides the exit path taken later in
        /// _EndScene and _Terminate.
        /// </summary>
        private void _CancelMode()
        {
            this.mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_LEFT);
            this.mCancelFlg = true;
            this.mFadeOutFlg = true;
            this.End(true);
        }

        /// <summary>
        /// Instantiates the prefab at index mModeStatus and parents it under the base GUI. It waits
        /// one frame before fetching MissionSystemBase and calling Initialize with the course
        /// parameters.
        /// </summary>
        private IEnumerator _CreateMissionSystem()
        {
            GameObject system_obj = Instantiate<GameObject>(this.mModeDef.PrefabList[this.mModeStatus]);
            system_obj.name = "MissionSystem";
            this.mBaseGUI.AddChild(system_obj);
            yield return 0;
            this.mMissionSystem = system_obj.GetComponent<MissionSystemBase>();
            this.mMissionSystem.Initialize(this.mCourseParam);
        }

        /// <summary>
        /// Does nothing on a forced end. A cancel starts a 0.2 s canvas fade-out without waiting
        /// for it. A mission hands its goal display to ModeShowMission. Any other layout fades the
        /// whole base GUI over 1 s and waits for it.
        /// </summary>
        protected override IEnumerator _EndScene()
        {
            if (!this.mForceEndFlg)
            {
                yield return 0;
                if (this.mCancelFlg)
                {
                    GameObject obj2 = GameObject.Find("CanvasGame(Clone)");
                    if (obj2 != null)
                    {
                        DORLABEX.DLGUI dlgui = obj2.ToGUI();
                        DORLABEX.DLGUI.AnimationInfoArg info = new DORLABEX.DLGUI.AnimationInfoArg(0.2f, 0f);
                        dlgui.AnimFade(0f, info);
                    }
                }
                else if (Singleton<QuestController>.Instance.IsMission())
                {
                    // MissionGroup is moved under the base GUI so it is not faded with the mission
                    // system GUI; ModeShowMission takes it over instead.
                    GameObject mission_group_obj = this.mMissionSystem.gameObject.FindObject("Window/MissionGroup");
                    mission_group_obj.SetParent(this.mBaseGUI.GameObject, true);
                    DORLABEX.DLGUI common_gui = this.mBaseGUI.GetGUI("CommonGroup");
                    DORLABEX.DLGUI.AnimationInfoArg arg2 = new DORLABEX.DLGUI.AnimationInfoArg(1f, 0f);
                    common_gui.AnimFade(0f, arg2);
                    DORLABEX.DLGUI.AnimationInfoArg arg3 = new DORLABEX.DLGUI.AnimationInfoArg(1f, 0f);
                    this.mMissionSystem.GetGUI().AnimFade(0f, arg3);
                    var show_mission_mode = SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeShowMission>(null, null);
                    show_mission_mode.MissionGroupObject = mission_group_obj;
                    // Polls each frame until the new ModeShowMission is active, then waits for the
                    // 1 s common-group fade.
                    do
                    {
                        yield return 0;
                    }
                    while (!show_mission_mode.IsModeActive());
                    yield return base.StartCoroutine(common_gui.WaitAnim());
                }
                else
                {
                    DORLABEX.DLGUI.AnimationInfoArg arg4 = new DORLABEX.DLGUI.AnimationInfoArg(1f, 0f);
                    this.mBaseGUI.AnimFade(0f, arg4);
                    yield return base.StartCoroutine(this.mBaseGUI.WaitAnim());
                }
            }
        }

        /// <summary>
        /// Bound to OK. It blinks the Next text (arguments 3 and 0.033), plays the credit sound,
        /// and ends with mCancelFlg false so _Terminate reports settingAction 0.
        /// </summary>
        private void _GameStart()
        {
            GameObject gameObject = this.mBaseGUI.FindObject("CommonGroup/NextGroup/Text");
            SingletonMonoBehaviour<UIUtility>.Instance.BlinkGameObject(3, 0.033f, gameObject);
            this.mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_LEFT_CENTER);
            this.mCancelFlg = false;
            SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);
            this.End(false);
        }

        protected override IEnumerator _Initialize()
        {
            // Waits while a ModeShowMission still exists, so this screen never sets up alongside
            // one.
            while (SingletonMonoBehaviour<ModeManager>.Instance.IsExistMode<ModeShowMission>())
            {
                yield return 0;
            }
            int courceId = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCourceId();
            this.mCourseParam = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam().GetTuningParamCource(courceId);
            QuestController controller = Singleton<QuestController>.Instance;
            // Checks run in order: a mission wins over the course rule, and the course rule wins
            // over the received rule. If nothing matches, mModeStatus stays -1 and the switch
            // below runs no setup.
            if (controller.IsMission())
            {
                this.mModeStatus = 0;
            }
            else if (this.mCourseParam.gameRule == 0x7d1)
            {
                this.mModeStatus = 3;
            }
            else if (controller.GetRuleId() == QuestController.ReceivedRule.TIME)
            {
                this.mModeStatus = 1;
            }
            else if (controller.GetRuleId() == QuestController.ReceivedRule.BOSS)
            {
                this.mModeStatus = 2;
            }
            // CANCEL and OK are registered for every layout. The setups may add UP, DOWN and RU on
            // top of these.
            this.mRepeatInputProcMap.Add(SystemInputLabel.CANCEL, delegate {
                this._CancelMode();
            });
            this.mRepeatInputProcMap.Add(SystemInputLabel.OK, delegate {
                this._GameStart();
            });
            yield return base.StartCoroutine(this._CreateMissionSystem());
            switch (this.mModeStatus)
            {
                case 0:
                    this._InitializeTutorialMission();
                    break;

                case 1:
                    this._InitializeDifficultMission();
                    break;

                case 2:
                    this._InitializeBossMission();
                    break;

                case 3:
                    this._InitializeScoreMission();
                    break;
            }
            SingletonMonoBehaviour<UIUtility>.Instance.SetShowWait(false);
            // The hint auto-opens only in a mission with a hint and with no stars earned yet
            // (GetBeforeStarNum is 0).
            if (this.mModeStatus == 0)
            {
                int beforeStarNum = Singleton<QuestController>.Instance.GetBeforeStarNum();
                global::XMLScript.MissionGoal missionGoal = Singleton<QuestController>.Instance.GetMissionGoal();
                if (((missionGoal != null) && !string.IsNullOrEmpty(missionGoal.GetHint())) && (beforeStarNum == 0))
                {
                    bool wait_flg = true;
                    // The close callback clears wait_flg and copies PlayDemo into mDemoFlg.
                    // _BeginScene reads mDemoFlg once this coroutine finishes.
                    ModeShowHint mode = base.CreateChildMode<ModeShowHint>(delegate (ModeShowHint iMode) {
                        wait_flg = false;
                        this.mDemoFlg = iMode.PlayDemo;
                    });
                    mode.DemoShowFlg = Singleton<Property>.Instance.CheckDemoRecord();
                    // The HUD is hidden while the hint is open and shown again after the wait
                    // loop. A null HUD controller is skipped both times.
                    if (GameFramework.Instance.GetHudControll() != null)
                    {
                        GameFramework.Instance.GetHudControll().IsShow = false;
                    }
                    while (wait_flg)
                    {
                        yield return 0;
                    }
                    if (GameFramework.Instance.GetHudControll() != null)
                    {
                        GameFramework.Instance.GetHudControll().IsShow = true;
                    }
                }
            }
        }

        /// <summary>
        /// Checks the first GetBeforeStarNum()/2 items using integer division. For example, 5 stars
        /// checks items 0 and 1, and 0 or 1 star checks none.
        /// </summary>
        private void _InitializeBossMission()
        {
            int num = Singleton<QuestController>.Instance.GetBeforeStarNum() / 2;
            foreach (int i in Enumerable.Range(0, num))
            {
                this.mMissionSystem.GetMissionItem(i).ShowCheckMark(0f);
            }
        }

        /// <summary>
        /// If the mission system is not a DifficultMissionSystem, only the settings button, the RU
        /// handler and mSaveDifficult are set.
        /// </summary>
        private void _InitializeDifficultMission()
        {
            DifficultMissionSystem mission_system = this.mMissionSystem as DifficultMissionSystem;
            if (mission_system != null)
            {
                // star_val is the earlier star count plus one. With 2 stars, star_val is 3:
                // selecting index 1 or 2 shows the check, while index 0 or anything from 3 up
                // clears it.
                int star_val = Singleton<QuestController>.Instance.GetBeforeStarNum() + 1;
                var handler = new UnityEngine.Events.UnityAction<int, SelectMenu>(delegate(int iSelectIndex, SelectMenu iMenu)
                {
                    MissionItem missionItem = mission_system.GetMissionItem(0);
                    if (iSelectIndex == 0 || star_val <= iSelectIndex)
                    {
                        missionItem.ClearMark(0f);
                    }
                    else
                    {
                        missionItem.ShowCheckMark(0f);
                    }
                });
                mission_system.AddChangeDifficultEvent(handler);
                // Practice mode starts the selection at index 0. Otherwise the stored difficulty
                // is shifted by one, so difficulty 0 starts at index 1.
                int difficult = (!Singleton<Property>.Instance.GameSetting.AdventureSetting.IsPractice()) ? (Singleton<Property>.Instance.GameSetting.AdventureSetting.GetDifficulty() + 1) : 0;
                mission_system.SetDifficult(difficult, true);
                // UP steps back and DOWN steps forward through the difficulty list.
                base.mRepeatInputProcMap.Add(SystemInputLabel.UP, delegate {
                    mission_system.PrevDifficult();
                });
                base.mRepeatInputProcMap.Add(SystemInputLabel.DOWN, delegate {
                    mission_system.NextDifficult();
                });
            }
            this.mModeDef.RightButton = "Button_Settings";
            this.mRepeatInputProcMap.Add(SystemInputLabel.RU, delegate {
                this._SkinSetting();
            });
            this.mSaveDifficult = true;
        }

        private void _InitializeScoreMission()
        {
            // This is the score-course counterpart of the difficulty setup, driven by time
            // selection instead of difficulty.
            ScoreMissionSystem mission_system = this.mMissionSystem as ScoreMissionSystem;
            if (mission_system != null)
            {
                // Indices below the earlier star count show the check. With 2 stars, indices 0 and
                // 1 are checked and index 2 onward is cleared.
                int star_val = Singleton<QuestController>.Instance.GetBeforeStarNum();
                var handler = new UnityEngine.Events.UnityAction<int, SelectMenu>(delegate(int iSelectIndex, SelectMenu iMenu)
                {
                    MissionItem missionItem = mission_system.GetMissionItem(0);
                    if (iSelectIndex < star_val)
                    {
                        missionItem.ShowCheckMark(0f);
                    }
                    else
                    {
                        missionItem.ClearMark(0f);
                    }
                });
                mission_system.AddChangeTimeEvent(handler);
                // Unlike the difficulty layout, the stored difficulty is used as the time index
                // with no +1 shift.
                mission_system.SetTime(Singleton<Property>.Instance.GameSetting.AdventureSetting.GetDifficulty(), true);
                base.mRepeatInputProcMap.Add(SystemInputLabel.UP, delegate {
                    mission_system.PrevTime();
                });
                base.mRepeatInputProcMap.Add(SystemInputLabel.DOWN, delegate {
                    mission_system.NextTime();
                });
            }
            this.mModeDef.RightButton = "Button_Settings";
            this.mRepeatInputProcMap.Add(SystemInputLabel.RU, delegate {
                this._SkinSetting();
            });
            this.mSaveDifficult = true;
        }

        /// <summary>
        /// If any stars were earned before, every item is checked, one per goal expression. A goal
        /// with a hint relabels the centre button as the hint button.
        /// </summary>
        private void _InitializeTutorialMission()
        {
            global::XMLScript.MissionGoal missionGoal = Singleton<QuestController>.Instance.GetMissionGoal();
            if (Singleton<QuestController>.Instance.GetBeforeStarNum() != 0)
            {
                foreach (int num in Enumerable.Range(0, missionGoal.Expressions.Length))
                {
                    this.mMissionSystem.GetMissionItem(num).ShowCheckMark(0f);
                }
            }
            if (!string.IsNullOrEmpty(missionGoal.GetHint()))
            {
                this.mModeDef.CenterButton = "Button_Hint";
            }
        }

        /// <summary>
        /// Restores the cancel and settings labels after a child mode has changed the button bar.
        /// </summary>
        private void _ReplaceButtonDisplayText()
        {
            ButtonDisplay.ButtonName btn_name = new ButtonDisplay.ButtonName(ButtonDisplayPosition.BOTTOM_LEFT, "Button_Cancel");
            this.mButtonDisplay.ReplaceText(btn_name.pos, btn_name.name);
            ButtonDisplay.ButtonName name2 = new ButtonDisplay.ButtonName(ButtonDisplayPosition.BOTTOM_RIGHT, "Button_Setting");
            this.mButtonDisplay.ReplaceText(name2.pos, name2.name);
        }

        /// <summary>
        /// Bound to RL. It clears the blinking centre label and opens the hint child, hiding the
        /// HUD until the callback shows it again. If the player picks the demo there, the screen
        /// ends as a start with mDemoFlg set.
        /// </summary>
        private void _ShowHint()
        {
            this.mButtonDisplay.ResetText(ButtonDisplayPosition.BOTTOM_CENTER);
            SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);
            ModeShowHint hintMode = base.CreateChildMode<ModeShowHint>(delegate (ModeShowHint iMode) {
                this._ReplaceButtonDisplayText();
                this.mButtonDisplay.BlickText(ButtonDisplayPosition.BOTTOM_CENTER, 0.7f);
                if (GameFramework.Instance.GetHudControll() != null)
                {
                    GameFramework.Instance.GetHudControll().IsShow = true;
                }
                if (iMode.PlayDemo)
                {
                    this.mDemoFlg = true;
                    this.End(false);
                }
            });
            hintMode.DemoShowFlg = Singleton<Property>.Instance.CheckDemoRecord();
            if (GameFramework.Instance.GetHudControll() != null)
            {
                GameFramework.Instance.GetHudControll().IsShow = false;
            }
        }

        /// <summary>
        /// Bound to RU in the difficulty and score layouts. All base GUI children are hidden and
        /// input is disabled while the settings child runs. Cancelling there restores them, and
        /// confirming ends this screen as a normal start.
        /// </summary>
        private void _SkinSetting()
        {
            SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);
            ModeAdventureSetting mode = base.CreateChildMode<ModeAdventureSetting>(delegate (ModeAdventureSetting iMode) {
                if (iMode.IsCancel)
                {
                    this._ReplaceButtonDisplayText();
                    this.mBaseGUI.GetChildren().ForEach(delegate (GameObject iObject) {
                        iObject.ToGUI().Active = true;
                    });
                    base.EnableInputFlg = true;
                }
                else
                {
                    this.End(false);
                }
            });
            mode.CourseID = this.mCourseParam.courceId;
            this.mBaseGUI.GetChildren().ForEach(delegate (GameObject iObject) {
                iObject.ToGUI().Active = false;
            });
            base.EnableInputFlg = false;
        }

        /// <summary>
        /// A forced end only switches the camera off and sends no event. Otherwise the screen may
        /// save the difficulty, notifies ModeManager with a SettingAction event, and resets the
        /// button bar one frame later.
        /// </summary>
        protected override IEnumerator _Terminate()
        {
            if (this.mForceEndFlg)
            {
                BellaZaSet.Instance.SetCameraActive(BellaZaSet.CameraLabel.GAME_TOP, false);
            }
            else
            {
                if (this.mCancelFlg)
                {
                    BellaZaSet.Instance.SetCameraActive(BellaZaSet.CameraLabel.GAME_TOP, false);
                }
                else if (this.mSaveDifficult)
                {
                    // The saved value is 0 in practice mode. Otherwise the difficulty is clamped
                    // to 0–2 and shifted up by one, so 0 becomes 1 and 5 becomes 3.
                    int num = 0;
                    if (!Singleton<Property>.Instance.GameSetting.GetGameModeSetting().IsPractice())
                    {
                        num = Singleton<Property>.Instance.GameSetting.AdventureSetting.GetDifficulty();
                        num = Mathf.Clamp(num, 0, 2) + 1;
                    }
                    OptionRecords optionRecords = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveProperty.GetOptionRecords();
                    optionRecords.MemoryOption.LastSelectDifficult = num;
                }
                ModeManager.SEventParam param = new ModeManager.SEventParam();
                // A demo always reports settingAction 0 and sets the replay type to ADV_DEMO.
                // Otherwise the result is 0 for a start and -1 for a cancel.
                if (this.mDemoFlg)
                {
                    Singleton<Property>.Instance.ReplayParam.ReplayModeType = Property.ReplayParamData.ReplayType.ADV_DEMO;
                    param.type = ModeManager.EventType.SettingAction;
                    param.settingAction = 0;
                }
                else
                {
                    param.type = ModeManager.EventType.SettingAction;
                    param.settingAction = !this.mCancelFlg ? 0 : -1;
                }
                SingletonMonoBehaviour<ModeManager>.Instance.NotifyEvent(ref param);
                yield return 0;
                this.mButtonDisplay.Reset();
            }
        }

        /// <summary>
        /// The name and path below point the base class at this screen's prefab.
        /// </summary>
        protected override string PrefabName
        {
            get
            {
                return "ModeAdventureReady";
            }
        }

        protected override string PrefabPath
        {
            get
            {
                return "Adventure/Ready/Prefabs/ModeAdventureReady";
            }
        }
    }
}
