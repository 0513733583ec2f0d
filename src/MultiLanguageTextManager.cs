/*
 * Holds the localized text tables, turns text IDs into display strings, and lays out inline icon
 * codes inside Unity UI Text components. Loading works in two steps: BeginLoadTextData starts the
 * requests, then WaitLoadTextData is polled until it returns 0. After that, GetText resolves an ID
 * through the common table or the target table, fills &#xF000;-style placeholders and converts any
 * placeholder codes left over. EmbedExtFont takes such a string and swaps each &#xE…; icon code
 * for blank space of matching width. It can then rewrap lines and pad lines that hold tall icons,
 * and it places one Image per icon at the measured position. The number separator follows the
 * current language and is refreshed from Update whenever the language changes; the StringBuilders
 * _retStr and _tmpStrBuf are scratch buffers shared across methods, so their contents do not
 * survive a call to another method that clears them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;
using System.Reflection;

//--------------------------------------------
// 多国言語テキスト管理
//--------------------------------------------
public class MultiLanguageTextManager : SingletonMonoBehaviour<MultiLanguageTextManager>
{
  /// <summary>
  /// Language in effect; it can be set in the Inspector and is overwritten by SetupLanguage from
  /// the system setting.
  /// </summary>
  [SerializeField]
  private LanguageEnums.LanguageID _language;
  /// <summary>
  /// Language the separator and culture were last built for; Update compares it with _language to
  /// detect a change.
  /// </summary>
  private LanguageEnums.LanguageID _languageLast;

  /// <summary>
  /// IDs for the target text asset; each member's position is passed as an int index into
  /// _textDataTarget, and the name of the last member doubles as that asset's name through
  /// GetTargetTextDataName.
  /// </summary>
  enum TargetTextID
  {
    Debug_PopupMsg_Target,

    /// <summary>
    /// Same name as a TextID member; GetText with a string checks this enum first, so the string
    /// "TT_GameStart" reads the target table.
    /// </summary>
    TT_GameStart,
    Button_GameExit_ST,
    Dialog_GameExit1_ST,
    Dialog_GameExit2_ST,
    Common_Error15_CloudOff_ST,
    SCATK_SB_Error01_SignOut,
    SCATK_SB_Error01_SignOutS,
    SCATK_SB_Error01_SignOutRP1,
    SCATK_SB_Error01_SignOutRP2,
    HTP_10Operating_Label,
    HTP_10Operating_Index01Label,
    HTP_10Operating_Index01Text1,
    HTP_10Operating_Index02Label,
    HTP_10Operating_Index02Text1,

    /// <summary>
    /// Must stay last, since GetTargetTextDataName returns this member's name as the target asset
    /// name.
    /// </summary>
    TextX64,//テキスト２ファイル水増しの４バイトオーバー対策：機能しなくする時はここまでにしてください。
  };

  /// <summary>
  /// Each member's position is cast to int and used as the row index in the common table, so
  /// inserting or reordering members changes which row every later ID reads; table rows are matched
  /// by this order.
  /// </summary>
  public enum TextID
  {
    Debug_ConfirmDemoRecord,
    DBG_LB_AddScore,
    DBG_LB_PacmanInvincible,
    DBG_LB_CheckExternalText,
    DBG_IND_CheckExternalText,
    DBG_LB_UnlockAllCource,
    DBG_LB_UnlockAllSkin,
    DBG_LB_TimeUp,
    DBG_LB_ShowDebugResult,
    DBG_LB_ResetAchievement,
    DBG_LB_ToggleBlur,
    DBG_LB_ToggleBloom,
    DBG_LB_ToggleFastBloom,
    DBG_LB_ScreenResolution,
    DBG_LB_CoookieScoreType,
    DBG_LB_ToggleExceptionLog,
    DBG_LB_TogglePVMode,
    DBG_LB_VisibleMedama,
    DBG_LB_ToggleAgingMode,
    DBG_LB_MinionModelLimit,
    DBG_LB_ToggleComputeBloom,
    DBG_LB_Antialiasing,
    DBG_LB_AnimDuration,
    DBG_LB_ToggleCharaCamera,
    DBG_LB_QuitApplication,
    SKIN_Auto,
    SKIN_MZ_0,
    SKIN_MZ_1,
    SKIN_MZ_2,
    SKIN_MZ_3,
    SKIN_MZ_4,
    SKIN_MZ_5,
    SKIN_MZ_6,
    SKIN_MZ_7,
    SKIN_MZ_8,
    SKIN_MZ_9,
    SKIN_MZ_10,
    SKIN_MZ_11,
    SKIN_MZ_12,
    SKIN_MZ_13,
    SKIN_MZ_14,
    SKIN_MZ_15,
    SKIN_MZ_16,
    SKIN_MZ_17,
    SKIN_MZ_18,
    SKIN_MZ_19,
    SKIN_MZ_20,
    SKIN_MZ_21,
    SKIN_MZ_22,
    SKIN_MZ_23,
    SKIN_CC_0,
    SKIN_CC_1,
    SKIN_CC_2,
    SKIN_CC_3,
    SKIN_CC_4,
    SKIN_CC_5,
    SKIN_CC_6,
    SKIN_CC_7,
    SKIN_CC_8,
    SKIN_BG_0,
    SKIN_BG_1,
    SKIN_BG_2,
    SKIN_BG_3,
    SKIN_BG_4,
    SKIN_BG_5,
    SKIN_BG_6,
    SKIN_BG_7,
    SKIN_BG_8,
    SKIN_BG_9,
    SKIN_BG_10,
    SKIN_BG_11,
    SKIN_CM_0,
    SKIN_CM_1,
    SKIN_CM_2,
    SKIN_CM_3,
    SKIN_CM_4,
    SKIN_CM_5,
    SKIN_CM_6,
    SKIN_BGM_0,
    SKIN_BGM_1,
    SKIN_BGM_2,
    SKIN_BGM_3,
    SKIN_BGM_4,
    SKIN_BGM_5,
    SKIN_BGM_6,
    SKIN_BGM_7,
    SKIN_BGM_8,
    SKIN_BGM_9,
    SKIN_BGM_10,
    SKIN_BGM_11,
    SKIN_BGM_12,
    SKIN_BGM_13,
    SKIN_BGM_14,
    SKIN_BGM_15,
    SKIN_BGM_16,
    SKIN_BGM_17,
    SKIN_BGM_18,
    SKIN_MZ_8_Unlock,
    SKIN_MZ_9_Unlock,
    SKIN_MZ_10_Unlock,
    SKIN_MZ_11_Unlock,
    SKIN_MZ_12_Unlock,
    SKIN_MZ_13_Unlock,
    SKIN_MZ_14_Unlock,
    SKIN_MZ_15_Unlock,
    SKIN_MZ_16_Unlock,
    SKIN_MZ_17_Unlock,
    SKIN_MZ_18_Unlock,
    SKIN_MZ_19_Unlock,
    SKIN_MZ_20_Unlock,
    SKIN_MZ_21_Unlock,
    SKIN_MZ_22_Unlock,
    SKIN_MZ_23_Unlock,
    SKIN_CC_3_Unlock,
    SKIN_CC_4_Unlock,
    SKIN_CC_5_Unlock,
    SKIN_CC_6_Unlock,
    SKIN_CC_7_Unlock,
    SKIN_CC_8_Unlock,
    SKIN_BGM_4_Unlock,
    SKIN_BGM_5_Unlock,
    SKIN_BGM_6_Unlock,
    SKIN_BGM_7_Unlock,
    SKIN_BGM_8_Unlock,
    SKIN_BGM_9_Unlock,
    SKIN_BGM_10_Unlock,
    SKIN_BGM_11_Unlock,
    SKIN_BGM_12_Unlock,
    SKIN_BGM_13_Unlock,
    SKIN_BGM_14_Unlock,
    SKIN_BGM_15_Unlock,
    SKIN_BGM_16_Unlock,
    SKIN_BGM_17_Unlock,
    Button_OK,
    Button_Back,
    Button_Retry,
    Button_Hint,
    Button_Movie,
    Button_Demo,
    Button_Replay,
    Button_Replay2,
    Button_Filter,
    Button_Top,
    Button_RankingMoveSelect,
    Button_PageUpDown,
    Button_PageUp,
    Button_PageDown,
    Button_ScoreMoveCourse,
    Button_ScoreMoveMode,
    Button_MoveScoreBoards,
    Button_TutoMoveCourse,
    Button_AdvMoveCourse,
    Button_AdvMoveArea,
    Button_OptionRight,
    Button_OptionLeft,
    Button_Details,
    Button_Settings,
    Button_DifficultySelect,
    Button_SelectMenu,
    Button_Scroll,
    Button_ScrollUnder,
    Button_Next,
    Button_Challenge,
    Button_Practice,
    Button_ScoreUpDate,
    Button_ScoreResult,
    Dialog_YES,
    Dialog_NO,
    Dialog_PauseReset,
    Dialog_FilterTitle,
    Dialog_OptionSave,
    Dialog_OptionCancel,
    PD_TitleLabel,
    PD_ResumeGame,
    PD_ResumeReplay,
    PD_Hint,
    PD_HowToPlay,
    PD_LeaderBoard,
    PD_ExitGame,
    Common_Save,
    Common_SaveNameTitle,
    Common_SaveNameGame,
    Common_SaveNameReplay,
    Common_Error00_FreeSpace,
    Common_Error01_FreeSpace,
    Common_Error01_FreeSpaceRP,
    Common_Error02_Damage,
    Common_Error03_DamageRP,
    Common_Error04_DamageDelete,
    Common_Error04_DamageDeleteRP,
    Common_Error05_FailSave,
    Common_Error05_FailSaveRP,
    Common_Error06_FaiReplay,
    Common_Error07_Controller,
    Common_Error08_NoSignIn,
    Common_Error10_Update,
    Common_Error11_FailLoad,
    Common_Error11_FailLoadRP,
    Common_Error12_FailLMake,
    Common_Error12_FailLMakeRP,
    Common_Error13_FailLStarting,
    LG_CautionTitle,
    LG_CautionText,
    LG_SaveIcon,
    LG_WaitIcon,
    TT_GameStart,
    TT_Right,
    MM_TutorialLabel,
    MM_TutorialInfo,
    MM_ScoreLabel,
    MM_ScoreLockInfo,
    MM_ScoreInfo,
    MM_AdventureLabel,
    MM_AdventureLockInfo,
    MM_AdventureProgress,
    MM_AdventureInfo,
    MM_OptionLabel,
    MM_OptionInfo,
    TT_CS_Title,
    TTR_Title,
    TTR_HT_Title,
    TTR_01Rule_Label,
    TTR_01Rule_Text1,
    TTR_01Rule_Text2,
    TTR_01Rule_Hint1,
    TTR_02Mistake_Label,
    TTR_02Mistake_Text1,
    TTR_02Mistake_Text2,
    TTR_02Mistake_Hint1,
    TTR_03AngryGhost_Label,
    TTR_03AngryGhost_Text1,
    TTR_03AngryGhost_Hint1,
    TTR_04BombEscape_Label,
    TTR_04BombEscape_Text1,
    TTR_04BombEscape_Text2,
    TTR_04BombEscape_Hint1,
    TTR_05BombShortcut_Label,
    TTR_05BombShortcut_Text1,
    TTR_05BombShortcut_Text2,
    TTR_05BombShortcut_Text3,
    TTR_05BombShortcut_Hint1,
    TTR_06SleepGhost_Label,
    TTR_06SleepGhost_Text1,
    TTR_06SleepGhost_Hint1,
    TTR_07PowerUp_Label,
    TTR_07PowerUp_Text1,
    TTR_07PowerUp_Text2,
    TTR_07PowerUp_Text3,
    TTR_07PowerUp_Hint1,
    TTR_08GhostTrain_Label,
    TTR_08GhostTrain_Text1,
    TTR_08GhostTrain_Text2,
    TTR_08GhostTrain_Text3,
    TTR_08GhostTrain_Hint1,
    TTR_09GhostTrains_Label,
    TTR_09GhostTrains_Text1,
    TTR_09GhostTrains_Hint1,
    TTR_10EscapeFruit_Label,
    TTR_10EscapeFruit_Text1,
    TTR_10EscapeFruit_Hint1,
    TTR_11Boss_Label,
    TTR_11Boss_Text1,
    TTR_11Boss_Text2,
    TTR_11Boss_Hint1,
    TRN_Title,
    TRN_01Ghost_Label,
    TRN_01Ghost_Text1,
    TRN_01Ghost_Text2,
    TRN_01Ghost_Hint1,
    TRN_02Brake_Label,
    TRN_02Brake_Text1,
    TRN_02Brake_Hint1,
    TRN_03Cornering_Label,
    TRN_03Cornering_Text1,
    TRN_03Cornering_Text2,
    TRN_03Cornering_Hint,
    TRN_04Bomb_Label,
    TRN_04Bomb_Text1,
    TRN_04Bomb_Hint1,
    TRN_05EatGhost_Label,
    TRN_05EatGhost_Text1,
    TRN_05EatGhost_Text2,
    TRN_05EatGhost_Text3,
    TRN_05EatGhost_Hint1,
    TRN_06Cookie_Label,
    TRN_06Cookie_Text1,
    TRN_06Cookie_Hint1,
    TRN_07Boss_Label,
    TRN_07Boss_Text1,
    TRN_07Boss_Text2,
    TRN_07Boss_Hint1,
    SCATK_CS_Title,
    SCATK_CS_HiscoreLabel,
    SCATK_CS_NewLabel,
    SCATK_CS_RankingLabel,
    SCATK_SB_ModeName,
    SCATK_SB_HeaderLabelRank,
    SCATK_SB_HeaderLabelUser,
    SCATK_SB_HeaderLabelScore,
    SCATK_SB_FilterAll,
    SCATK_SB_FilterMyscore,
    SCATK_SB_FilterFriend,
    SCATK_SB_FilterSummary,
    SCATK_RS_Title,
    SCATK_RS_TotalScoreLabel,
    SCATK_Mode0,
    SCATK_Mode1,
    SCATK_Mode2,
    SCATK_Mode3,
    SCATK_Course0,
    SCATK_Course1,
    SCATK_Course2,
    SCATK_Course3,
    SCATK_Course4,
    SCATK_Course5,
    SCATK_Course6,
    SCATK_Course7,
    SCATK_Course8,
    SCATK_Course9,
    SCATK_Course0_Info1,
    SCATK_Course1_Info1,
    SCATK_Course2_Info1,
    SCATK_Course3_Info1,
    SCATK_Course4_Info1,
    SCATK_Course5_Info1,
    SCATK_Course6_Info1,
    SCATK_Course7_Info1,
    SCATK_Course8_Info1,
    SCATK_Course9_Info1,
    SCATK_Mode0_Info1,
    SCATK_Mode1_Info1,
    SCATK_Mode2_Info1,
    SCATK_Mode3_Info1,
    SCATK_Course0_Mode0_Unlock,
    SCATK_Course0_Mode2_Unlock,
    SCATK_Course0_Mode3_Unlock,
    SCATK_Course1_Mode0_Unlock,
    SCATK_Course1_Mode1_Unlock,
    SCATK_Course1_Mode2_Unlock,
    SCATK_Course1_Mode3_Unlock,
    SCATK_Course2_Mode0_Unlock,
    SCATK_Course2_Mode1_Unlock,
    SCATK_Course2_Mode2_Unlock,
    SCATK_Course2_Mode3_Unlock,
    SCATK_Course3_Mode0_Unlock,
    SCATK_Course3_Mode1_Unlock,
    SCATK_Course3_Mode2_Unlock,
    SCATK_Course3_Mode3_Unlock,
    SCATK_Course4_Mode0_Unlock,
    SCATK_Course4_Mode1_Unlock,
    SCATK_Course4_Mode2_Unlock,
    SCATK_Course4_Mode3_Unlock,
    SCATK_Course5_Mode0_Unlock,
    SCATK_Course5_Mode1_Unlock,
    SCATK_Course5_Mode2_Unlock,
    SCATK_Course5_Mode3_Unlock,
    SCATK_Course6_Mode0_Unlock,
    SCATK_Course6_Mode1_Unlock,
    SCATK_Course6_Mode2_Unlock,
    SCATK_Course6_Mode3_Unlock,
    SCATK_Course7_Mode0_Unlock,
    SCATK_Course7_Mode1_Unlock,
    SCATK_Course7_Mode2_Unlock,
    SCATK_Course7_Mode3_Unlock,
    SCATK_Course8_Mode0_Unlock,
    SCATK_Course8_Mode1_Unlock,
    SCATK_Course8_Mode2_Unlock,
    SCATK_Course8_Mode3_Unlock,
    SCATK_Course9_Mode0_Unlock,
    SCATK_Course9_Mode1_Unlock,
    SCATK_Course9_Mode2_Unlock,
    SCATK_Course9_Mode3_Unlock,
    SCATK_SB_Error00_LanCable,
    SCATK_SB_Error00_LanCableS,
    SCATK_SB_Error00_LanCableRP1,
    SCATK_SB_Error00_LanCableRP2,
    SCATK_SB_Error02_OutOfRank,
    SCATK_SB_Error03_TimeOut,
    SCATK_SB_Error03_TimeOutS,
    SCATK_SB_Error04_BeforeStart,
    SCATK_SB_Error05_Maintenance,
    SCATK_SB_Error06_EndService,
    SCATK_SB_Error07_AgeLimit,
    SCATK_SB_Error08_Init,
    SCATK_SB_Error09_API,
    SCATK_SB_Error09_API_S,
    SCATK_SB_Error09_API_RP1,
    SCATK_SB_Error09_API_RP2,
    SCATK_SB_Error10_UpStop,
    SCATK_SB_Error10_UpStop_RP1,
    SCATK_SB_Error11_DownStop,
    SCATK_SB_Error11_DownStop_RP1,
    SCATK_SB_Error12_NoData_RP1,
    SCATK_SB_Error13_ScoreUpDelay,
    ADV_CS_Title,
    TTADV_CS_AreaLabel,
    ADV_RD_GameStart,
    ADV_RD_TimeTitle,
    ADV_RD_TimeTitle2,
    ADV_RD_TimePractice,
    ADV_RD_TimeEasy,
    ADV_RD_TimeNormal,
    ADV_RD_TimeHard,
    ADV_RD_ScoreTitle,
    ADV_RD_BossTitle,
    ADV_RD_BossMission1,
    ADV_RD_BossMission2,
    ADV_RD_ScoreMission,
    ADV_HT_Title,
    ADV_RS_Next,
    ADV_RS_Clear,
    ADV_RS_Failure,
    ADV_Area0,
    ADV_Area1,
    ADV_Area2,
    ADV_Area3,
    ADV_Area4,
    ADV_Area5,
    ADV_Area6,
    ADV_Area7,
    ADV_Area8,
    ADV_Area9,
    Game_RD_Ready,
    Game_RD_Go,
    Game_RS_Clear_ADV,
    Game_RS_Clear_SCATK,
    Game_RS_Failure,
    Game_RS_New,
    Game_Demo,
    Game_Replay,
    Game_UPUI_01Score,
    Game_UPUI_02HiScore,
    Game_UPUI_03Time,
    Game_UPUI_04BestTime,
    Game_UPUI_05TargetScore,
    Game_UPUI_06BestRecord,
    Game_SkinSetGameStart,
    Game_SkinSetLabel1Maze,
    Game_SkinSetLabel2BG,
    Game_SkinSetLabel3Char,
    Game_SkinSetLabel4Camera,
    Game_SkinSetLabel5Bgm,
    Game_ResultClearLabel,
    Game_ResultFailureLabel,
    Game_TestID_00,
    Game_TestID_01,
    Game_TestID_02,
    OPT_MN_Title,
    OPT_MN_HowToLabel,
    OPT_MN_ControlsLabel,
    OPT_MN_SettingsLabel,
    OPT_MN_AudioLabel,
    OPT_MN_CreditsLabel,
    OPT_MN_UserSupportLabel,
    OPT_HT_Title,
    OPT_CTR_Title,
    OPT_CTR_TypeALabel,
    OPT_CTR_TypeBLabel,
    OPT_CTR_BrakeLabel,
    OPT_CTR_PauseLabel,
    OPT_CTR_MoveLabel,
    OPT_CTR_BombJumpLabel,
    OPT_STG_Title,
    OPT_STG_VibrationLabel,
    OPT_STG_VibrationON,
    OPT_STG_VibrationOFF,
    OPT_STG_GammaLabel,
    OPT_AD_Title,
    OPT_AD_SELabel,
    OPT_AD_MusicLabel,
    OPT_AD_DetailsTitle,
    OPT_AD_EatGhostVolume,
    OPT_AD_EatCookieVolume,
    OPT_AD_EscapeGhostVolume,
    OPT_CRD_Title,
    OPT_USP_Title,
    OPT_USP_1America_IndexLabel1,
    OPT_USP_1America_IndexText1,
    OPT_USP_2EU_IndexLabel1,
    OPT_USP_2EU_IndexText1,
    OPT_USP_3Asial_IndexLabel1,
    OPT_USP_3Asia_IndexText1,
    HTP_01BaseRule_Label,
    HTP_01BaseRule_Index1Label,
    HTP_01BaseRule_Index1Text1,
    HTP_01BaseRule_Index1Text2,
    HTP_01BaseRule_Index1Text3,
    HTP_01BaseRule_Index2Label,
    HTP_01BaseRule_Index2Text1,
    HTP_02NewRule_Label,
    HTP_02NewRule_Index1Label,
    HTP_02NewRule_Index1Text1,
    HTP_02NewRule_Index2Label,
    HTP_02NewRule_Index2Text1,
    HTP_02NewRule_Index3Label,
    HTP_02NewRule_Index3Text1,
    HTP_02NewRule_Index4Label,
    HTP_02NewRule_Index4Text1,
    HTP_02NewRule_Index5Label,
    HTP_02NewRule_Index5Text1,
    HTP_03NewAction_Label,
    HTP_03NewAction_Index1Label,
    HTP_03NewAction_Index1Text1,
    HTP_03NewAction_Index2Label,
    HTP_03NewAction_Index2Text1,
    HTP_04Boss_Label,
    HTP_04Boss_Index1Label,
    HTP_04Boss_Index1Text1,
    HTP_04Boss_Index2Label,
    HTP_04Boss_Index2Text1,
    HTP_05Tips_Index1LabelForS,
    HTP_05Tips_Index1Text2ForS,
    HTP_05Tips_Label,
    HTP_05Tips_Index1Label,
    HTP_05Tips_Index1Text1,
    HTP_05Tips_Index2Label,
    HTP_05Tips_Index2Text1,
    HTP_05Tips_Index3Label,
    HTP_05Tips_Index3Text1,
    HTP_05Tips_Index4Label,
    HTP_05Tips_Index4Text1,
    HTP_05Tips_Index5Label,
    HTP_05Tips_Index5Text1,
    HTP_05Tips_Index6Label,
    HTP_05Tips_Index6Text1,
    HTP_05Tips_Index7Label,
    HTP_05Tips_Index7Text1,
    HTP_05Tips_Index8Label,
    HTP_05Tips_Index8Text1,
    HTP_05Tips_Index9Label,
    HTP_05Tips_Index9Text1,
    HTP_05Tips_Index9Text2,
    HTP_05Tips_Index9Text3,
    HTP_05Tips_Index9Text4,
    HTP_05Tips_Index9Text5,
    HTP_05Tips_Index9Text0,
    HTP_05Tips_Index10Label,
    HTP_05Tips_Index10Text1,
    HTP_05Tips_Index11Label,
    HTP_05Tips_Index11Text1,
    HTP_05Tips_Index12Label,
    HTP_05Tips_Index12Text1,
    HTP_05Tips_Index13Label,
    HTP_05Tips_Index13Text1,
    HTP_05Tips_Index14Label,
    HTP_05Tips_Index14Text1,
    HTP_05Tips_Index15Label,
    HTP_05Tips_Index15Text1,
    HTP_05Tips_Index16Label,
    HTP_05Tips_Index16Text1,
    HTP_05Tips_Index16Text2,
    HTP_05Tips_Index16Text3,
    HTP_05Tips_Index16Text4,
    HTP_05Tips_Index17Label,
    HTP_05Tips_Index17Text1,
    HTP_05Tips_Index18Label,
    HTP_05Tips_Index18Text1,
    Common_Error03_DamageD,
    Common_Error03_DamageDRP,
    System_Error31_ConnectFailedS,
    System_Error32_ConnectFailedRP,
    System_Error34_RereadS,
    System_Error35_RereadRP,
    System_Error36_UploadCancelS,
    System_Error39_UploadCancelRP,
  };

  private CultureInfo _cultureInfo;                                         // カルチャ情報(数字のセパレータ用)
  private LocalizeDataSettingParam _localizeDataSettingParam;               // ローカライズデータ本体
  private LocalizeDataSettingParam _textDataTarget;                         // ローカライズ_ターゲット（リリース用テキスト）

  //[表示するテキスト生成系]
  //※毎回全て生成し直すと管理が大変なのでこのように用意
  private StringBuilder _retStr;                                            // 戻り用
  private StringBuilder _tmpVariable;                                       // 生成テキスト一時格納（置き換えワード検索用）
  private Regex _regEraseVariable;                                          // 正規表現_テキストのゴミ取り用（「&#xF016;」←置き換えワードが反映されていない時にここへ来る）
  private string _settingParamPath = "Static/Text/";                        // （パス）テキストデータ

  /// <summary>
  /// Set by BeginLoadTextData and polled by WaitLoadTextData; static, so shared by every instance.
  /// </summary>
  private static LoadAssetDefine _defLoadTextCommon;                        // 事前に読み込んでおきたい情報
  private static LoadAssetDefine _defLoadTextTarget;                        // ターゲット（機能しなくする時の対象毎テキスト情報）
  /// <summary>
  /// Filled in Awake from GetTargetTextDataName; when null, BeginLoadTextData requests no target
  /// asset.
  /// </summary>
  private static string _targetTextAssetName;                               // ターゲット（機能しなくする時の対象毎テキスト情報名）

  /// <summary>
  /// Becomes true only in WaitLoadTextData once every requested text asset is done; Awake resets it
  /// to false.
  /// </summary>
  public bool Initialized{ get; private set; }                              // 初期化チェックフラグ

  /// <summary>
  /// Assigned per language in NotifyChangeLanguage: a space for French, a period for Italian,
  /// German and Spanish, and a comma otherwise.
  /// </summary>
  private string _separator = string.Empty;                                 // 数値の3桁ごとに挟み込む文字。	
  private int _separateDigit = 3;                                           // セパレータの桁数。
  /// <summary>
  /// Second scratch buffer, shared by GetSeparatedNumber, GetCustomText, ShapeText and
  /// InsertNewLineForExtFontHeight.
  /// </summary>
  private StringBuilder _tmpStrBuf;                                         // 			処理中の、文字列バッファ
  /// <summary>
  /// Returns the name of the last TargetTextID member, which BeginLoadTextData and WaitLoadTextData
  /// use as the asset name for the target text table.
  /// </summary>
  public static string GetTargetTextDataName()
  {
    return Enum.GetName(typeof(TargetTextID), TargetTextID.TextX64);//ターゲットがなくなったらTextX64を返すようにしてください。
  }

  //---------------------------------
  //初期化処理（起動時に一回呼ばれる）
  //---------------------------------


  #region 　テキスト表示領域に新しい行文字の挿入


  // 英数字（連続する場合は途中で改行しない文字）
  static readonly string Alphanumeric = "!#$%&'()*+,-./0123456789:;<=>?/ABCDEFGHIJKLMNOPQRSTUVWXYZ[]^_`abcdefghijklmnopqrstuvwxyz{|}~¡±¿ÀÁÂÃÄÅÆÇÈÉÊËÌÍÎÏÐÑÒÓÔÕÖØÙÚÛÜÝÞßàáâãäåæçèéêëìíîïðñòóôõö÷øùúûüýþÿĆćČčđĞğİıŁłŒœŞşŠšŸŽžƒˆˇ˘˙˚˛˜˝Ωπ—…‹›∂∑−∕∙√∞∫≈≠◊@\u00A0ЁЂЃЄЅІЇЈЉЊЋЌЎЏ";
  // 行頭禁則文字
  static readonly string HyphenationJP_Head = ")」』】ァィゥェォッャュョぁぃぅぇぉっゃゅょ々ー～ ?!・、。,.";
  // 行末禁則文字
  static readonly string HyphenationJP_Tail = "(「『【—…";

  // インスペクター表示非対応用 Dictionary
  private Dictionary<int, string> _systemExtFont;

  /// <summary>
  /// Builds the reusable buffers and both code regexes, and registers code 999 as a system line
  /// break for EmbedExtFont. It then computes the initial separator from the Inspector language and
  /// records the target asset name that BeginLoadTextData reads.
  /// </summary>
  private void Awake()
  {
    _retStr = new StringBuilder(512);           // 512文字／結果に出力する文字数の予想（とりあえず512文字くらい）
    _tmpVariable = new StringBuilder(16);       // 16文字／Variable抽出用
    // Matches placeholder codes such as &#xF000;: the prefix &#xF, one or more decimal digits and
    // a semicolon.
    _regEraseVariable = new Regex("&#xF(\\d)+;");

    // Matches icon codes made of &#xE, decimal digits and a semicolon; EmbedExtFont replaces these
    // with images.
    _regExtFont = new Regex("&#xE(\\d)+;");
    _tmpStrBuf = new StringBuilder(512);        // 512文字／

    _systemExtFont = new Dictionary<int, string>();
    // EmbedExtFont rewrites &#xE999; into a real newline before searching for icon codes, so that
    // code never becomes an image.
    _systemExtFont.Add(999, "\n");

    Initialized = false;
    NotifyChangeLanguage();//起動時処理

    //ターゲットがあるか
    MethodInfo worker = typeof(MultiLanguageTextManager).GetMethod("GetTargetTextDataName");
    // The lookup finds the public static method declared in this class, so the branch runs and the
    // name becomes that of TargetTextID.TextX64.
    if (worker != null)
    {
      _targetTextAssetName = GetTargetTextDataName();//ターゲット名称を保持。
    }
  }
  #endregion

  //---------------------------------
  //常時処理
  //---------------------------------
  private void Update()
  {
    //チェック処理：初期化
    if (_language != _languageLast)
    {
      // Rebuilds culture and separator whenever _language differs from the value they were last
      // built for, which covers both Inspector edits and SetupLanguage.
      NotifyChangeLanguage();
    }
  }

  //---------------------------------
  //選択された言語変更時に呼ばれる処理
  //---------------------------------
  void NotifyChangeLanguage()
  {
    //言語毎のセパレータ
    switch (_language)
    {
      // Each branch sets the culture and the digit-group separator that GetSeparatedNumber
      // inserts; Japanese, English and any other language fall to the en-US culture with a comma.
      case LanguageEnums.LanguageID.French:
        _cultureInfo = new CultureInfo("fr-FR");
        _separator = " ";
        break;
      case LanguageEnums.LanguageID.Italian:
        _cultureInfo = new CultureInfo("it-IT");
        _separator = ".";
        break;
      case LanguageEnums.LanguageID.German:
        _cultureInfo = new CultureInfo("de-DE");
        _separator = ".";
        break;
      case LanguageEnums.LanguageID.Spanish:
        _cultureInfo = new CultureInfo("es-ES");
        _separator = ".";
        break;
      default:
        _cultureInfo = new CultureInfo("en-US");
        _separator = ",";
        break;
    }
    // Recording the language here stops Update from rebuilding on every frame.
    _languageLast = _language;
  }

  //-------------------
  // 日本語かどうか
  //-------------------
  public bool IsLanguageJP()
  {
    if (_language == LanguageEnums.LanguageID.Japanese)
    {
      return true;
    }
    return false;
  }

  //--------------
  // 言語取得
  //--------------
  public LanguageEnums.LanguageID GetLanguageID()
  {
    return _language;
  }

  //-------------------
  //テキストのロード開始（他の種類のアセットバンドルよりも先に全部ロードを開始しておく）
  //-------------------
  public void BeginLoadTextData()
  {
    // Starts the common "Text" request and, when a target name exists, the target request;
    // WaitLoadTextData depends on this call having run first, because it reads _defLoadTextCommon
    // directly.
    _defLoadTextCommon = Singleton<StaticManager>.Instance.LoadAsset(null, false, new string[] { "Text" });//共通のテキスト
    if (_targetTextAssetName != null)
    {
      _defLoadTextTarget = Singleton<StaticManager>.Instance.LoadAsset(null, true, new string[] { _targetTextAssetName });//指定したターゲットのテキスト
    }
  }

  //-------------------
  //テキストのロード完了チェック処理(毎回呼び出される)
  //-------------------
  public int WaitLoadTextData()
  {
    //共通情報の読み取り終了判定。
    if (_defLoadTextCommon.IsDone == false)
    {
      // Returns 1 while the common asset or a requested target asset is still loading, and 0 once
      // both are done. On completion it stores the tables, applies the system language and sets
      // Initialized.
      return 1;
    }

    //ターゲット機能しなくする時の対象機能毎テキスト情報。
    if (_defLoadTextTarget != null && _defLoadTextTarget.IsDone == false)
    {
      return 1;
    }

    //以下、完了後

    //基本情報を取得。
    _localizeDataSettingParam = _defLoadTextCommon.AssetData.GetAsset<LocalizeDataSettingParam>("Text");

    //ターゲットがあるか。
    if (_defLoadTextTarget != null)
    {
      LocalizeDataSettingParam tex = _defLoadTextTarget.AssetData.GetAsset<LocalizeDataSettingParam>(_targetTextAssetName);
      // When the asset is missing from the bundle, _textDataTarget keeps its previous value; if
      // that is null, GetTargetText warns and returns an empty string.
      if (tex != null)
      {
        _textDataTarget = tex;//ターゲットがあるときのみ使用。
      }
    }

    // The language is applied after the tables are stored; because _language changes here, Update
    // refreshes the separator on a later frame.
    SetupLanguage();

    Initialized = true;
    return 0;
  }

  /// <summary>
  /// Maps the system language setting to a LanguageID; unlisted languages fall back to Japanese
  /// when the region is JP and to English otherwise. Until TargetInitializer reports it is
  /// initialized, this returns without changes and the Inspector value stays in force, even though
  /// WaitLoadTextData still sets Initialized.
  /// </summary>
  private void SetupLanguage()
  {
    //TargetInitializer._Initializeがまだ終わっていない場合は何もしない.
    if (!TargetInitializer.Initialized)
    {
      return;
    }

    //システム設定の言語を反映する
    Property.SystemSettingParamBase.Language nowLanguage = Singleton<Property>.Instance.SystemSetting.GetLanguage();
    switch (nowLanguage)
    {
      case Property.SystemSettingParamBase.Language.Japanese:
        _language = LanguageEnums.LanguageID.Japanese;
        break;
      case Property.SystemSettingParamBase.Language.English:
        _language = LanguageEnums.LanguageID.English;
        break;
      case Property.SystemSettingParamBase.Language.French:
        _language = LanguageEnums.LanguageID.French;
        break;
      case Property.SystemSettingParamBase.Language.Italy:
        _language = LanguageEnums.LanguageID.Italian;
        break;
      case Property.SystemSettingParamBase.Language.Germany:
        _language = LanguageEnums.LanguageID.German;
        break;
      case Property.SystemSettingParamBase.Language.Spanish:
        _language = LanguageEnums.LanguageID.Spanish;
        break;
      default:
        Property.SystemSettingParamBase.Region nowRegion = Singleton<Property>.Instance.SystemSetting.GetRegion();
        if (nowRegion == Property.SystemSettingParamBase.Region.JP)
        {
          _language = LanguageEnums.LanguageID.Japanese;
        }
        else
        {
          _language = LanguageEnums.LanguageID.English;
        }
        break;
    }
  }

  //-------------------
  //数値の３桁ごとに文字を挟み込む。
  //-------------------
  public string GetSeparatedNumber(int num)
  {
    // Writes the digits, then copies them into _retStr and inserts _separator before each group of
    // _separateDigit digits. The first group holds length mod 3 digits, or a full 3 when that is
    // zero. Example: 1234567 has 7 digits, so count starts at 1 and the result is "1,234,567" with
    // the comma separator; 123456 starts at 3 and gives "123,456".
    _tmpStrBuf.Length = 0;
    _tmpStrBuf.Append(num);
    int count = _tmpStrBuf.Length % _separateDigit;//先頭グループの桁数

    //割り切れる時は先頭グループも3桁
    if (count == 0)
    {
      count = _separateDigit;
    }

    _retStr.Length = 0;
    //バッファ全体を走査
    for (int i = 0; i < _tmpStrBuf.Length; i++)
    {
      //カウントが0ならセパレータを挟む
      if (count == 0)
      {
        _retStr.Append(_separator);
        count = _separateDigit;
      }

      //1文字追加
      _retStr.Append(_tmpStrBuf[i]);
      // When count reaches zero it marks a group boundary before the next digit, so no separator
      // follows the last digit.
      count--;
    }

    return _retStr.ToString();
  }

  //-------------------
  //テキスト取得
  //-------------------
  public string GetText(TextID textID, params string[] words)
  {
    // Loads the raw string for the current language into _retStr, where GetCustomText fills
    // placeholders in place; a null from the lookup appends nothing and gives an empty result.
    _retStr.Length = 0;
    _retStr.Append(GetText(textID, _language));

    return GetCustomText(words).ToString();
  }

  /// <summary>
  /// Reads the row at the enum's numeric value for the given language; returns null with a warning
  /// until WaitLoadTextData has stored the common table.
  /// </summary>
  public string GetText(TextID textID, LanguageEnums.LanguageID languageID)
  {
    if(_localizeDataSettingParam != null)
    {
      return _localizeDataSettingParam.GetText((int)textID, languageID);
    }

    Debug.LogWarning("LocalizeDataSettingParamがnullです。");
    return null;
  }

  /// <summary>
  /// Resolves a member-name string by trying TargetTextID before TextID, so a name present in both,
  /// such as TT_GameStart, reads the target table; an unknown name yields an empty string.
  /// </summary>
  public string GetText(String textIdStr, params string[] words)
  {
    TargetTextID targetId;
    if( FindTextId(textIdStr, out targetId) ){
      return GetTargetText( targetId, words );
    }

    TextID textId;
    if( FindTextId(textIdStr, out textId) ){
      return GetText( textId, words );
    }

    return string.Empty;
  }

  /// <summary>
  /// Compares the name against each name of T and converts the position i into the enum value. This
  /// matches because both enums here use default numbering from 0. A non-enum T is rejected because
  /// its boxed default is not an Enum.
  /// </summary>
  bool FindTextId<T>(string textIdStr, out T textId)
  {
    textId = default(T);
    if (!(textId is Enum)) {
      return false;
    }

    string[] textIdStrs = Enum.GetNames(typeof(T));
    for (int i = 0; i < textIdStrs.Length; ++i)
    {
      if (textIdStrs[i] == textIdStr) {
        textId = (T)Enum.ToObject(typeof(T), i);//ここで代入
        return true;
      }
    }
    return false;
  }
  //-------------------
  //テキスト取得（上：ターゲット情報）
  //-------------------
  private string GetTargetText(TargetTextID textID, params string[] words)
  {
    // Same flow as the TextID overload, but reads the target table.
    _retStr.Length = 0;
    _retStr.Append(GetTargetText(textID, _language));

    return GetCustomText(words).ToString();
  }
  /// <summary>
  /// Unlike the TextID overload, this returns an empty string rather than null when the target
  /// table is absent.
  /// </summary>
  private string GetTargetText(TargetTextID textID, LanguageEnums.LanguageID languageID)
  {
    if (_textDataTarget != null)
    {
      return _textDataTarget.GetText((int)textID, languageID);
    }
    Debug.LogWarning("_textDataTargetがnullです。");
    return string.Empty;
  }
  /// <summary>
  /// Looks up TargetTextID names only; any other name yields an empty string.
  /// </summary>
  string GetTargetText(string textIdStr, params string[] words)
  {
    TargetTextID textId;
    if (FindTextId(textIdStr, out textId))
    {
      return GetTargetText(textId, words);
    }

    return string.Empty;
  }

  //----------------------
  //拡張置き換えワードを取得後の後処理
  //----------------------
  private string GetCustomText(params string[] words)
  {
    //ワード情報があるなら置き換える
    if (words.Length > 0)
    {
      //ワード置き換え
      for (int i = 0; i < words.Length; i++)
      {
        // Placeholder i is spelled with three digits, so words[0] replaces every "&#xF000;" and
        // words[2] every "&#xF002;"; placeholders without a matching word are left for the next
        // step.
        _tmpVariable.Length = 0;
        //XMLの定義の右記が前提として存在　<EscapeChar CharCode="00F016">&#xF016;</EscapeChar>
        _tmpVariable.Append("&#xF").Append(i.ToString("000")).Append(";");
        _retStr.Replace(_tmpVariable.ToString(), words[i]);
      }
    }

    // Each remaining placeholder is swapped, one match per pass, for the code UIResource returns
    // for it, until the regex finds none; the loop ends only once no returned code still matches
    // the placeholder pattern.
    while (true)
    {
      Match matchEscapeChar = _regEraseVariable.Match(_retStr.ToString());
      if (matchEscapeChar.Success)
      {
        var matchStr = matchEscapeChar.ToString();
        //残った置き換えワードを外字コードに変換する
        var str = Singleton<UIResource>.Instance.GetStaticExtFontCode(matchStr);
        _retStr.Replace(matchStr, str);
      }
      else
      {
        break;
      }
    }

    // A final regex pass removes any placeholder still present. The result is copied back through
    // _tmpStrBuf because Regex.Replace works on a string, not on the builder.
    _tmpStrBuf.Length = 0;
    _tmpStrBuf.Append(_regEraseVariable.Replace(_retStr.ToString(), string.Empty));
    _retStr.Length = 0;
    _retStr.Append(_tmpStrBuf.ToString());

    return _retStr.ToString();
  }
  //--------------------------------------------
  // 拡張フォント部分をスプライトに置き換える処理
  //--------------------------------------------


  #region 拡張フォント部分の日本語フォールバック用判定処理

  private bool ShapeText(Text textUI, ref string text, List<int> indexList)
  {
    // スペースなどの処理をスルーしている
    // ライブラリによる、改行処理の不細工な後払い修正

    bool bIsShaping = false;
    // Breaks each line that is wider than the Text rect once, at the point FindNewLineIndex finds,
    // and shifts icon positions in indexList past the inserted newline. It returns whether any
    // break was added, so EmbedExtFont repeats it until none is. Measuring works by assigning each
    // line to textUI.text, so the original text is saved here and restored before returning.
    string preStr = textUI.text.Clone() as string;

    var rectData = textUI.rectTransform.rect;
    var fieldWidth = rectData.width;
    var splitTexts = text.Split('\n');
    _retStr.Length = 0;
    foreach (var splitText in splitTexts)
    {
      // バッファ初期化
      if (_retStr.Length > 0)
      {
        _retStr.Append("\n");
      }
      _tmpStrBuf.Length = 0;
      _tmpStrBuf.Append(splitText);

      // 横幅をチェック
      textUI.text = splitText;
      var firstWidth = textUI.preferredWidth;
      // The 0.01 margin keeps float rounding in preferredWidth from treating a line that exactly
      // fits as too wide.
      if (firstWidth > fieldWidth + 0.01f)
      {
        // 新規改行処理が追加されたら処理
        var newLineIndex = FindNewLineIndex(textUI, splitText, fieldWidth);
        // A result of 0 means no allowed break point fits, and the line is kept whole.
        if (newLineIndex > 0)
        {
          bIsShaping = true;
          _tmpStrBuf.Length = 0;
          _tmpStrBuf.Append(splitText.Substring(0, newLineIndex))
                    .Append("\n")
                    .Append(splitText.Substring(newLineIndex));                        
          // _retStr holds the output so far, so adding newLineIndex gives the position of the
          // inserted break; icon indices at or after it move up by one.
          var searchIndex = (_retStr.Length + newLineIndex);
          for (var j = 0; j < indexList.Count; ++j)
          {
            if (indexList[j] >= searchIndex)
            {
              indexList[j]++;
            }
          }
        }
      }
      _retStr.Append(_tmpStrBuf.ToString());
    }
    text = _retStr.ToString();
    textUI.text = preStr;

    return bIsShaping;
  }

  // 改行が発生するインデックスを探す
  private int FindNewLineIndex(Text textUI, string text, float fieldWidth)
  {
    // Shrinks the candidate line from the end one character at a time and returns the first length
    // whose prefix fits fieldWidth at an allowed break point, or 0 when none does. Strings of one
    // character or less return 0 at once.
    if (text.Length <= 1)
    {
      return 0;
    }

    var len = text.Length;
    var bIsRichTagging = false;
    var richTagCnt = 0;
    var preChar = (char)0;
    while (len > 0)
    {
      textUI.text = text.Substring(0, len);
      // curChar is the last character of the prefix, and preChar is the character just after it,
      // which would start the next line; preChar is 0 on the first pass.
      var curChar = textUI.text[textUI.text.Length - 1];
      
      // HTMLの解析
      if (!bIsRichTagging && curChar == '>')
      {
        // Walking backwards, '>' opens a tag span expected to hold two '<', as in the <size=N>
        // </size> spacers EmbedExtFont inserts. In "<size=40> </size>", the '<' of </size> leaves
        // 1 and the '<' of <size=40> closes the span, so no break is tried inside it.
        bIsRichTagging = true;
        richTagCnt = 2;
      }
      if (bIsRichTagging)
      {
        if (curChar == '<')
        {
          --richTagCnt;
          if (richTagCnt == 0)
          {
            bIsRichTagging = false;
          }
        }
      }
      else
      {

        // 文法解釈してイイ感じに改行
        var bIsNoBreak = HyphenationJP_Head.Contains(preChar)
                      || HyphenationJP_Tail.Contains(curChar)
                      || (Alphanumeric.Contains(curChar) && Alphanumeric.Contains(preChar))
                      || (curChar == ' ' && preChar == ' ');
        // A break is refused when the next line would begin with a HyphenationJP_Head character,
        // or the current line would end with a HyphenationJP_Tail character. It is also refused
        // when both sides are Alphanumeric, which would split a word, or when both are spaces.
        if (!bIsNoBreak && textUI.preferredWidth <= fieldWidth) { break; }
      }

      --len;
      preChar = curChar;
    }

    return len;
  }

  #endregion 拡張フォント部分の日本語フォールバック用判定処理

  #region 拡張フォントの縦間隔挿入処理

  /// <summary>
  /// For multi-line text, surrounds every line that holds an icon taller than one line of a space
  /// with one blank line before and one after. It shifts the icon positions in indexList to match.
  /// Single-line text is left unchanged, and like ShapeText it measures through textUI.text and
  /// restores the original afterward.
  /// </summary>
  private void InsertNewLineForExtFontHeight(Text textUI, ref string text, List<int> indexList, List<float> heightList)
  {
    string preStr = textUI.text.Clone() as string;

    var splitTexts = text.Split('\n');
    if (splitTexts.Length <= 1)
    {
      // 改行無しならやんね
      return;
    }

    _retStr.Length = 0;
    textUI.text = " ";
    // Height of one line in the current font, used as the unit when comparing icon heights.
    var minimalHeight = textUI.preferredHeight;
    foreach (var splitText in splitTexts)
    {
      // バッファ初期化
      if (_retStr.Length > 0)
      {
        _retStr.Append("\n");
      }
      _tmpStrBuf.Length = 0;
      _tmpStrBuf.Append(splitText);

      // 縦幅をチェック
      float maxHeight = 0f;
      var textIdxStart = _retStr.Length;
      var textIdxEnd = (_retStr.Length + splitText.Length);
      // An icon belongs to this line when its index falls in the range [line start, line start +
      // line length).
      for (var i = 0; i < indexList.Count; ++i)
      {
        var index = indexList[i];
        if (textIdxStart <= index && index < textIdxEnd)
        {
          maxHeight = Mathf.Max(maxHeight, heightList[i]);
        }
      }
      if (maxHeight > 0 && maxHeight > minimalHeight)
      {
        // 挿入する行数
        var lineSpanDouble = (maxHeight - minimalHeight) / minimalHeight;
        // round ignores its input and yields 1, so one line goes before and one after whatever the
        // ratio; e.g. a 64-high icon against a 20-high line gives 2.2 and still 1.
        Func<float, int> round = (t) => 1;
        var lineSpanPre = round(lineSpanDouble);
        var lineSpanPost = lineSpanPre;
        if (lineSpanPre > 0 || lineSpanPost > 0)
        {
          _tmpStrBuf.Length = 0;
          // 前に挿入
          for (var j = 0; j < lineSpanPost; ++j)
          {
            _tmpStrBuf.Append("\n");
            // Each leading newline sits at the current output offset plus j, so indices at or
            // after it move by one.
            var searchIndex2 = (_retStr.Length + j);
            for (var i = 0; i < indexList.Count; ++i)
            {
              if (indexList[i] >= searchIndex2)
              {
                indexList[i]++;
              }
            }
          }

          // 元文字
          _tmpStrBuf.Append(splitText);

          // 後ろに挿入
          for (var k = 0; k < lineSpanPre; ++k)
          {
            // The trailing newline's position is taken before it is appended, so it is the index
            // that newline will occupy.
            var searchIndex2 = (_retStr.Length + _tmpStrBuf.Length);
            _tmpStrBuf.Append("\n");
            for (var i = 0; i < indexList.Count; ++i)
            {
              if (indexList[i] >= searchIndex2)
              {
                indexList[i]++;
              }
            }
          }
        }
      }
      _retStr.Append(_tmpStrBuf.ToString());
    }
    text = _retStr.ToString();
    textUI.text = preStr;
  }
  
  #endregion 拡張フォントの縦間隔挿入処理
  /// <summary>
  /// Returns the offset of character index within the Text, relative to the rect center with y
  /// positive upward, found by measuring the prefix width on its line and the height of one line.
  /// Lines split at both '\r' and '\n', and pos counts one extra character per separator so index
  /// stays in step with the unsplit string. An index past the end gives (0, 0), and with
  /// bIgnoreRectTrans the rect size is not used.
  /// </summary>
  private Vector2 GetTextPosition(Text textUI, string text, int index, bool bIgnoreRectTrans)
  {
    string preStr = textUI.text.Clone() as string;//今入っている奴をいったん保持

    //Textの場所の計算用。実際にテキストを入れてスペースの計算用
    textUI.text = text;
    // preferredWidth of the whole text; left and right alignment use it only when the rect is
    // ignored.
    float width = textUI.preferredWidth;

    textUI.text = " ";
    float defHeight = textUI.preferredHeight;

    float offsetX = 0.0f;
    float offsetY = 0.0f;
    var splitText = new char[] { '\r', '\n' };
    string[] textArray = text.Split(splitText);
    RectTransform rectTransform = null;
    if (!bIgnoreRectTrans)
    {
      rectTransform = textUI.GetComponent<RectTransform>();
    }
    int pos = 0;
    int lineStart = 0;
    for (int textIdx = 0, textNum = textArray.Length; textIdx < textNum; textIdx++)
    {
      string treatStr = textArray[textIdx];
      pos += treatStr.Length;

      if (index < pos)
      {
        //X座標を計算
        string searchStr = treatStr.Substring(0, (index - lineStart));
        textUI.text = searchStr;
        float searchWidth = textUI.preferredWidth;

        //文字列横計算
        if (textUI.alignment == TextAnchor.UpperCenter || textUI.alignment == TextAnchor.MiddleCenter || textUI.alignment == TextAnchor.LowerCenter)
        {
          // A centered line starts half its own width left of center, so the character sits there
          // plus the prefix width; the rect width plays no part in this case.
          textUI.text = treatStr;
          float oneTreatStrWidth = textUI.preferredWidth;

          //全体テキストの横幅 - 今着目文字数テキストの横幅 を 半分にしたものが開始文字位置
          offsetX = (-(oneTreatStrWidth * 0.5f) + searchWidth);
        }
        else if (textUI.alignment == TextAnchor.UpperLeft || textUI.alignment == TextAnchor.MiddleLeft || textUI.alignment == TextAnchor.LowerLeft)
        {
          //左揃え：テキスト幅の半分から
          offsetX = -(width * 0.5f) + searchWidth;
          //左揃え：枠幅の半分から
          if (rectTransform != null)
          {
            // Left alignment anchors at the rect's left edge, half its width left of center.
            offsetX = -rectTransform.rect.width * 0.5f + searchWidth;
          }
        }
        else if (textUI.alignment == TextAnchor.UpperRight || textUI.alignment == TextAnchor.MiddleRight || textUI.alignment == TextAnchor.LowerRight)
        {
          //右揃え：テキスト幅の半分から
          textUI.text = treatStr;
          // Right alignment ends the line at the right edge, so the character starts at that edge
          // minus the line width plus the prefix width.
          float oneTreatStrWidth = textUI.preferredWidth;
          offsetX = width * 0.5f - oneTreatStrWidth + searchWidth;
          //右揃え：枠幅の半分から
          if (rectTransform != null)
          {
            offsetX = rectTransform.rect.width * 0.5f - oneTreatStrWidth + searchWidth;
          }
        }

        //y座標を計算
        //文字列縦計算
        float tVal = 0.5f - (textNum * 0.5f) + textIdx;
        offsetY = defHeight * tVal;

        if (rectTransform != null)
        {
          if (textUI.alignment == TextAnchor.UpperLeft || textUI.alignment == TextAnchor.UpperCenter || textUI.alignment == TextAnchor.UpperRight)
          {
            //上揃え：枠の上端から
            offsetY = -rectTransform.rect.height * 0.5f + defHeight * 0.5f + defHeight * textIdx;
          }
          else if (textUI.alignment == TextAnchor.MiddleLeft || textUI.alignment == TextAnchor.MiddleCenter || textUI.alignment == TextAnchor.MiddleRight)
          {
            //中央揃えはそのまま
          }
          else if (textUI.alignment == TextAnchor.LowerLeft || textUI.alignment == TextAnchor.LowerCenter || textUI.alignment == TextAnchor.LowerRight)
          {
            //下揃え：枠の下端から
            offsetY = rectTransform.rect.height * 0.5f - defHeight * 0.5f - defHeight * (textNum - (textIdx + 1));
          }
        }

        //ひっくり返すため、y軸-をかけなおす
        offsetY *= -1;

        break;
      }

      //改行の+1すすめる
      pos += 1;
      // Steps over the single separator character between lines.
      lineStart = pos;
    }

    //リセット
    textUI.text = preStr;
    return new Vector2(offsetX, offsetY);
  }
  Regex _regExtFont;
  /// <summary>
  /// Sets text on textUI and turns each icon code into blank space sized to its sprite, with an
  /// Image child placed over that space. It records where each code starts, replaces codes in order
  /// while shifting later positions by the length change, then optionally rewraps via ShapeText and
  /// pads tall-icon lines. Images are positioned with GetTextPosition, and are created only for
  /// codes whose sprite and texture exist and only when bNoImage is false. It returns early, with
  /// text set as given, when there are no codes, UIResource has no prefab, or a space measures zero
  /// width.
  /// </summary>
  public void EmbedExtFont(Text textUI, string text, bool bIgnoreRectTrans = false, bool bShaping = false, bool bNoImage = false)
  {

    // {000} is format item 0, so key 999 produces "&#xE999;"; this runs before the icon search so
    // that code becomes a newline rather than an image.
    foreach (var plate in _systemExtFont)
    {
      // システム側のテキストIDを置換(テキストを上書きする為、独自で頑張って&#xE999;などのシステムIDを挿入すると迷惑)
      text = text.Replace(string.Format("&#xE{000};", plate.Key), plate.Value);
    }

    textUI.text = text;
    MatchCollection mc = _regExtFont.Matches(text);
    int extFontCount = mc.Count;
    if (extFontCount == 0)
    {
      return;
    }

    Image extFontPrefab = Singleton<UIResource>.Instance.GetExtFontPrefab();
    if (extFontPrefab == null)
    {
      return;
    }

    List<int> indexList = new List<int>();
    int offset = 0;
    int index = 0;
    foreach (var m in mc)
    {
      // Searching from one past the previous hit gives each occurrence its own index, even when
      // the same code appears more than once.
      index = text.IndexOf(m.ToString(), offset);
      indexList.Add(index);
      offset = index + 1;
    }

    // テキスト置き換え・アイコン位置のずらし
    List<Sprite> spriteList = new List<Sprite>();
    List<float> heightList = new List<float>();
    foreach (var m in mc)
    {
      var sprite = Singleton<UIResource>.Instance.GetExtFontImage(m.ToString());
      spriteList.Add(sprite);
      // A missing sprite gets height 0, so it never triggers line padding.
      heightList.Add((sprite != null) ? sprite.texture.height : 0);
    }

    List<float> widthList = new List<float>();
    textUI.text = " ";
    // Width of one space at the current font size: the unit for the space-count fallback.
    var minimalWidth = textUI.preferredWidth;
    if (minimalWidth <= 0)
    {
      // レイアウト計算中に事態が発生するので離脱
      textUI.text = text;
      return;
    }

    StringBuilder strBuf = new StringBuilder();
    strBuf.Append(text);
    if (textUI.supportRichText)
    {
      StringBuilder spaceBuf = new StringBuilder();
      for (var i = 0; i < indexList.Count; ++i)
      {
        Sprite sprite = spriteList[i];
        // Width the gap must reach; a sprite that is missing, has no texture or is one pixel wide
        // counts as 0.
        var extFontSize = (sprite != null && sprite.texture != null && sprite.texture.width > 1) ? sprite.texture.width : 0;

        // extFontSize > X近似バイナリ探索
        var width = 0f;
        var fontSize = textUI.fontSize;
        // Searches font sizes for a single space at least extFontSize wide. The size climbs in
        // steps of diff, and each time the space is wide enough the step is halved (100, 50, 25,
        // 12, 6, 3, 1) with a net move back. Once a step of 1 still gives enough width, that width
        // is accepted; passing size 600 ends the search without a match.
        var diff = 100;
        var bIsExact = false;
        while (fontSize <= 600)
        {
          spaceBuf.Length = 0;
          spaceBuf.Append("<size=").Append((fontSize).ToString()).Append("> </size>");
          textUI.text = spaceBuf.ToString();
          if (textUI.preferredWidth >= extFontSize)
          {
            if (diff > 1)
            {
              fontSize -= diff;
              diff = diff / 2;
            }
            else
            {
              // 次サイズ微調整が近似値
              width = textUI.preferredWidth;
              bIsExact = true;
              break;
            }
          }
          fontSize += diff;
        }

        if (!bIsExact)
        {
          // 見つからなければ通常サイズのスペースの個数で幅を合わせる
          var loopCnt = 0;
          // Fallback uses one more space than whole spaces fit into extFontSize; a 40-wide sprite
          // with 10-wide spaces gives 5 spaces and a width of 50.
          float tmpWidth = extFontSize;
          while (tmpWidth >= 0)
          {
            ++loopCnt;
            tmpWidth -= minimalWidth;
          }
          width = (minimalWidth * loopCnt);
          spaceBuf.Length = 0;
          spaceBuf.Append(' ', loopCnt);
        }
        else
        {
          spaceBuf.Length = 0;
          spaceBuf.Append("<size=").Append((fontSize).ToString()).Append("> </size>");
        }

        // 置き換えバッファ一時格納
        var matchStr = mc[i];
        var matchStrIdx = indexList[i];
        // Replaces from the code's recorded index onward; swapping the 8-character "&#xE012;" for
        // the 17-character "<size=57> </size>" moves every later index up by 9.
        strBuf.Replace(matchStr.ToString(), spaceBuf.ToString(), matchStrIdx, strBuf.Length - matchStrIdx);
        // 置き換えによる長さの変更。後処理。指定座標に置き換え文字列の長さ分加算する。
        var widthDif = (spaceBuf.Length - matchStr.ToString().Length);
        for (var j = i + 1; j < indexList.Count; ++j)
        {
          indexList[j] += widthDif;
        }
        // widthList keeps the reserved width so each image can be centered in its gap.
        widthList.Add(width);
      }
    }
    else
    {
      StringBuilder spaceBuf = new StringBuilder();
      for (var i = 0; i < indexList.Count; ++i)
      {
        Sprite sprite = spriteList[i];
        var extFontSize = (sprite != null && sprite.texture != null && sprite.texture.width > 1) ? sprite.texture.width : 0;
        // Without rich text only plain spaces are possible, counted the same way as in the
        // rich-text fallback.
        var loopCnt = 0;
        float tmpWidth = extFontSize;
        while (tmpWidth >= 0)
        {
          ++loopCnt;
          tmpWidth -= minimalWidth;
        }
        var width = (minimalWidth * loopCnt);
        spaceBuf.Length = 0;
        spaceBuf.Append(' ', loopCnt);

        // 置き換えバッファ一時格納
        var matchStr = mc[i];
        var matchStrIdx = indexList[i];
        strBuf.Replace(matchStr.ToString(), spaceBuf.ToString(), matchStrIdx, strBuf.Length - matchStrIdx);
        // 置き換えによる長さの変更。後処理。指定座標に置き換え文字列の長さ分加算する。
        var widthDif = (spaceBuf.Length - matchStr.ToString().Length);
        for (var j = i + 1; j < indexList.Count; ++j)
        {
          indexList[j] += widthDif;
        }
        widthList.Add(width);
      }
    }

    // ShapeText adds at most one break per line per pass, so it is rerun until a pass adds none.
    if (bShaping) {
      // 文頭の句読点が来てしまった行はコードで直して再挿入
      var bRecheckRequired = true;
      while (bRecheckRequired)
      {
        string resultTextPre = strBuf.ToString().Clone() as string;
        bRecheckRequired = ShapeText(textUI, ref resultTextPre, indexList);
        strBuf.Length = 0;
        strBuf.Append(resultTextPre);
      }
    }
    // 高さ調整
    string resultText = strBuf.ToString().Clone() as string;
    // Padding runs after shaping so it sees the final line breaks.
    InsertNewLineForExtFontHeight(textUI, ref resultText, indexList, heightList);
    strBuf.Length = 0;
    strBuf.Append(resultText);
    var loadBufferFinal = strBuf.ToString();
    textUI.text = loadBufferFinal;

    // 指定座標に画像を貼り付け
    for (var i = 0; i < indexList.Count; ++i)
    {
      Sprite sprite = spriteList[i];
      if (sprite == null || sprite.texture == null)
      {
        continue;
      }

      if( bNoImage ){
        continue;
      }

      // Each image is parented to the Text without keeping its world position, then sized to its
      // texture in pixels.
      Image img = GameObject.Instantiate(extFontPrefab);
      img.transform.SetParent(textUI.transform, false);

      img.sprite = sprite;

      img.rectTransform.sizeDelta = new Vector2(img.sprite.texture.width, img.sprite.texture.height);

      int pos = indexList[i];
      // posOffset is the gap's left edge; adding half the reserved width centers the image
      // horizontally in the gap.
      var posOffset = GetTextPosition(textUI, loadBufferFinal, pos, bIgnoreRectTrans);
      img.rectTransform.anchoredPosition = new Vector2(posOffset.x + widthList[i] * 0.5f, posOffset.y);
    }
  }
}
