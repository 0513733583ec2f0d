/*
 * Loads shared UI assets in small steps and turns text codes into icon sprites and button glyph
 * codes. BeginInitialize arms a state machine, and WaitInitialize advances it one step per call,
 * returning 1 until it reaches End and then 0. Its middle steps hand off to a second machine that
 * loads the controller-specific sprites. Both passes fill _extFontImages, keyed by ExtFontType
 * values, which GetExtFontImage reads. GetStaticExtFontCode picks an ExtFontType for a dynamic
 * button code from the active controller and the dash option, and builds the result in the shared
 * _retStr buffer.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The constructor only builds the digit regex. Nothing is loaded until BeginInitialize has been
/// called and WaitInitialize has been polled to the end.
/// </summary>
public class UIResource : Singleton<UIResource> {
  /// <summary>
  /// The type stays Unknown when the controller manager reports no active controller. Most mappings
  /// treat Unknown like Keyboard, but OK, GameStart and Next give it a glyph of its own.
  /// </summary>
  private enum ContollerType {
    Unknown,
    Keyboard,
    Pad,
  }

  /// <summary>
  /// Codes above Min are resolved per controller in CacheStaticExtFontCode, and a parsed key of 100
  /// or less yields an empty string. Numbers above 100 that are not members fall to the default
  /// case.
  /// </summary>
  public enum DynamicExtFontType {
    Min = 100,
    ButtonIcon_OK = 101,
    ButtonIcon_Back = 102,
    ButtonIcon_Retry = 103,
    ButtonIcon_Hint = 104,
    ButtonIcon_Replay = 105,
    ButtonIcon_Leaderboard = 121,
    ButtonIcon_Detail = 122,
    ButtonIcon_Filter = 123,
    ButtonIcon_Top = 124,
    ButtonIcon_Demo = 125,
    ButtonIcon_Movie = 126,
    ButtonIcon_AreaSelect_L = 141,
    ButtonIcon_AreaSelect_R = 142,
    ButtonIcon_GameStart = 161,
    ButtonIcon_Next = 162,
    ButtonIcon_BombJump = 181,
    ButtonIcon_Brake = 182,
    ButtonIcon_CourseSelect_Down = 202,
    ButtonIcon_CourseSelect_Left = 204,
    ButtonIcon_CourseSelect_Right = 206,
    ButtonIcon_CourseSelect_Up = 208,
    ButtonIcon_PageDown = 302,
    ButtonIcon_PageUp = 308,
    ButtonIcon_Scroll = 310,
    ButtonIcon_DifficultySelect_Down = 402,
    ButtonIcon_DifficultySelect_Up = 408,
    ButtonIcon_MoveScreen_Left = 504,
    ButtonIcon_MoveScreen_Right = 506,
  }

  /// <summary>
  /// Enum.GetNames returns these names in declaration order, so (Int32)label indexes _assetNames.
  /// Each name is also the asset name passed to the loader and read back from it, so renaming or
  /// reordering a member changes what gets loaded.
  /// </summary>
  private enum AssetLabel {
    ExtFont,
    CookieScore,
    GhostScore,
    AirGhostScore,
    SpecialAirGhostScore,
  }

  /// <summary>
  /// Each value is used twice: as the key into _extFontImages and as the three-digit number written
  /// after "&amp;#xE". A glyph code and its sprite therefore share one number.
  /// </summary>
  private enum ExtFontType {
    NextGauge = 0,
    Fruiet = 1,
    Ghost = 2,
    SleepingMinion = 3,
    Minion = 4,
    PowerCookie = 5,
    Ijike = 6,
    Train = 7,
    ItemGhost = 8,
    PacMan = 9,
    AngryGhost = 10,
    Bomb = 11,
    SuperPowerCookie = 12,
    Cookie = 13,
    RunawayFruit = 14,
    GaugeFruit = 15,
    IjikeTrain_Emphasis = 16,
    IjikeTrain = 17,
    IjikeMinion = 18,
    RunawayApple = 19,
    PacManSpark = 20,
    IjikeTrain_Flash = 21,
    PacMan1Up = 22,
    PacManLife = 23,
    CookieScore = 24,
    SafeSpace = 25,
    Star = 26,
    GaugePowerCookie = 27,
    GaugeAppleFull = 28,
    GhostRoute = 29,
    Empty = 51,

    PS4_CircleButton = 201,
    PS4_CrossButton = 202,
    PS4_TriangleButton = 203,
    PS4_SquareButton = 204,
    PS4_L1Button = 205,
    PS4_L2Button = 206,
    PS4_R1Button = 207,
    PS4_R2Button = 208,
    PS4_LStick = 209,
    PS4_RStick = 210,
    PS4_Option = 211,
    PS4_Direction_Up = 212,
    PS4_Direction_Down = 213,
    PS4_Direction_Left = 214,
    PS4_Direction_Right = 215,
    PS4_ArrowKey_Up = 216,
    PS4_ArrowKey_Down = 217,

    XB1_A_Button = 301,
    XB1_B_Button = 302,
    XB1_X_Button = 303,
    XB1_Y_Button = 304,
    XB1_L1_Button = 305,
    XB1_L2_Button = 306,
    XB1_R1_Button = 307,
    XB1_R2_Button = 308,
    XB1_L_Stick = 309,
    XB1_R_Stick = 310,
    XB1_Start = 311,
    XB1_Direction_Up = 312,
    XB1_Direction_Down = 313,
    XB1_Direction_Left = 314,
    XB1_Direction_Right = 315,
    XB1_ArrowKey_Up = 316,
    XB1_ArrowKey_Down = 317,

    X64_KB_Enter = 401,
    X64_KB_Backspace = 402,
    X64_KB_A_Key = 403,
    X64_KB_S_Key = 404,
    X64_KB_D_Key = 405,
    X64_KB_W_Key = 406,
    X64_KB_Z_Key = 407,
    X64_KB_X_Key = 408,
    X64_KB_ASDW_Key = 409,
    X64_KB_Space_Key = 410,
    X64_KB_Shift_Up = 414,
    X64_KB_Shift_Down = 415,
    X64_KB_Alt_Key = 416,
    X64_KB_Ctrl_Key = 417,
    X64_KB_Esc_Key = 418,
    X64_KB_Up = 420,
    X64_KB_Down = 421,
    X64_KB_Left = 422,
    X64_KB_Right = 423,
    X64_KB_ArrowKeyAll = 424,
    X64_KB_Shift_LR = 425,
    X64_KB_Shift_UD = 426,
    X64_KB_Enter_Large = 427,
    X64_PadAButton = 451,
    X64_PadBButton = 452,
    X64_PadXButton = 453,
    X64_PadYButton = 454,
    X64_PadL1Button = 455,
    X64_PadL2Button = 456,
    X64_PadR1Button = 457,
    X64_PadR2Button = 458,
    X64_PadLStick = 459,
    X64_PadRStick = 460,
    X64_PadStartButton = 461,
    X64_Direction_Up = 462,
    X64_Direction_Down = 463,
    X64_Direction_Left = 464,
    X64_Direction_Right = 465,
    X64_PadArrowKey_Up = 466,
    X64_PadArrowKey_Down = 467,
    X64_PadArrowKey_Left = 468,
    X64_PadArrowKey_Right = 469,
    X64_PadArrowKey = 470,
    X64_A_Enter = 471,
  }

  private enum IconType {
    OK,
    Back,
  }

  /// <summary>
  /// The order is part of the logic, because WaitInitialize advances with ++_state in several
  /// places. Inserting a member between two steps would change where those increments land.
  /// </summary>
  private enum State {
    None,
    BeginLoadCommonAssets,
    WaitLoadCommonAssets,
    BeginLoadTarget,
    WaitLoadTarget,
    EndLoadTarget,
    LoadScorePrefab,
    End,
  }

  /// <summary>
  /// Built once for the type and holding all five AssetLabel names, so the first load requests
  /// every common asset together.
  /// </summary>
  private static readonly String[] _assetNames = Enum.GetNames(typeof(AssetLabel));

  private State _state;
  private Sprite _retSprite;
  /// <summary>
  /// Filled by both loading passes. A key added twice makes Dictionary.Add throw, so each filling
  /// block must run only once per instance.
  /// </summary>
  private Dictionary<Int32, Sprite> _extFontImages = new Dictionary<Int32, Sprite>();
  /// <summary>
  /// Reused by GetStaticExtFontCode on every call. That method clears the buffer first and returns
  /// its contents as a new string.
  /// </summary>
  private StringBuilder _retStr = new StringBuilder();
  private LoadAssetDefine _defLoadAsset;
  private Image _extFontPrefab;
  /// <summary>
  /// Matches the first run of decimal digits, which is how both lookups pull the number out of a
  /// code such as "&amp;#xE451;".
  /// </summary>
  private Regex _regExtFontNumber;

  private CookieScore _CookieScore;
  private GhostScore _GhostScore;
  private AirGhostScore _AirGhostScore;
  private SpecialAirGhostScore _SpecialAirGhostScore;

  public UIResource() {
    _regExtFontNumber = new Regex(@"\d+");
  }

  public Sprite GetOKIcon() { return _retSprite; }
  public Sprite GetBackIcon() { return _retSprite; }

  public Image GetExtFontPrefab() { return _extFontPrefab; }

  /// <summary>
  /// Parses the first digit run as the key; for example, "&amp;#xE451;" gives 451, the
  /// X64_PadAButton sprite. With no digits, match.ToString() is empty and Int32.Parse throws
  /// FormatException. A number that has no entry, or one requested before loading added it, returns
  /// null.
  /// </summary>
  public Sprite GetExtFontImage(string extFont) {
    Match match = _regExtFontNumber.Match(extFont);
    Int32 key = Int32.Parse(match.ToString());

    return _extFontImages.ContainsKey(key)
        ? _extFontImages[key]
        : null;
  }

  public string GetStaticExtFontCode(string dynamicExtFontCode) {
    // Clearing here matters because CacheStaticExtFontCode returns early for keys up to 100
    // without writing. Without this, the previous result would be returned again.
    _retStr.Length = 0;
    CacheStaticExtFontCode(dynamicExtFontCode);
    
    return _retStr.ToString();
  }

//==============================================================================
  //
  // 初期化.
  //
//==============================================================================
  public void BeginInitialize() {
    // This only arms the machine. In state None, WaitInitialize falls to its default case and
    // keeps returning 1, so this must be called first.
    _state = State.BeginLoadCommonAssets;
  }

  /// <summary>
  /// Performs at most one step per call and returns 1 while work remains, or 0 once End is reached.
  /// The caller must therefore poll it repeatedly, and a full run takes several calls even when
  /// every load finishes at once.
  /// </summary>
  public int WaitInitialize() {
    switch (_state) {
      case State.BeginLoadCommonAssets:
        // Makes one request for all AssetLabel names. The handle is kept because LoadScorePrefab
        // later reads the score prefabs from the same result.
        _defLoadAsset = Singleton<StaticManager>.Instance.LoadAsset(null, _assetNames);
        ++_state;
        break;

      case State.WaitLoadCommonAssets:
        // Stays in this state until the loader reports done; the next call checks again.
        if (!_defLoadAsset.IsDone) {
          break;
        }

        {
          GameObject gameObj;
          ExtFontSpriteHolder extFontHolder;

          gameObj = _defLoadAsset.AssetData.GetAsset<GameObject>(_assetNames[(Int32)AssetLabel.ExtFont]);
          // The ExtFont asset must carry both an Image and an ExtFontSpriteHolder; the holder
          // supplies the in-game sprites added below.
          _extFontPrefab = gameObj.GetComponent<Image>();
          extFontHolder = _extFontPrefab.GetComponent<ExtFontSpriteHolder>();

          // All of these keys are below 100, so they never collide with the keyboard and pad keys
          // (401 and up) added by WaitInitializeTarget.
          _extFontImages.Add((Int32)ExtFontType.NextGauge, extFontHolder.NextGauge);
          _extFontImages.Add((Int32)ExtFontType.Fruiet, extFontHolder.FruitSprite);
          _extFontImages.Add((Int32)ExtFontType.Ghost, extFontHolder.NormalGhost);
          _extFontImages.Add((Int32)ExtFontType.SleepingMinion, extFontHolder.SleepingMinion);
          _extFontImages.Add((Int32)ExtFontType.Minion, extFontHolder._Minion);
          _extFontImages.Add((Int32)ExtFontType.PowerCookie, extFontHolder.PowerCookie);
          _extFontImages.Add((Int32)ExtFontType.Ijike, extFontHolder.IjikeGhost);
          _extFontImages.Add((Int32)ExtFontType.Train, extFontHolder.GhostTrain);
          _extFontImages.Add((Int32)ExtFontType.ItemGhost, extFontHolder.ItemGhost);
          _extFontImages.Add((Int32)ExtFontType.PacMan, extFontHolder._Pacman);
          _extFontImages.Add((Int32)ExtFontType.AngryGhost, extFontHolder.AngryGhost);
          _extFontImages.Add((Int32)ExtFontType.Bomb, extFontHolder.Bomb);
          _extFontImages.Add((Int32)ExtFontType.SuperPowerCookie, extFontHolder.SuperPowerCookie);
          _extFontImages.Add((Int32)ExtFontType.Cookie, extFontHolder.Cookie);
          _extFontImages.Add((Int32)ExtFontType.RunawayFruit, extFontHolder.RunawayFruit);
          _extFontImages.Add((Int32)ExtFontType.GaugeFruit, extFontHolder.GaugeAndFruit);
          _extFontImages.Add((Int32)ExtFontType.IjikeTrain_Emphasis, extFontHolder.IjikeTrainEmphasis);
          _extFontImages.Add((Int32)ExtFontType.IjikeTrain, extFontHolder.IjikeTrain);
          _extFontImages.Add((Int32)ExtFontType.IjikeMinion, extFontHolder.IjikeMinion);
          _extFontImages.Add((Int32)ExtFontType.RunawayApple, extFontHolder.RunawayApple);
          _extFontImages.Add((Int32)ExtFontType.PacManSpark, extFontHolder.PacmanSpark);
          _extFontImages.Add((Int32)ExtFontType.IjikeTrain_Flash, extFontHolder.IjikeTrainFlash);
          _extFontImages.Add((Int32)ExtFontType.PacMan1Up, extFontHolder.Pacman1UP);
          _extFontImages.Add((Int32)ExtFontType.PacManLife, extFontHolder.PacmanLife);
          _extFontImages.Add((Int32)ExtFontType.CookieScore, extFontHolder.CookieScore);
          _extFontImages.Add((Int32)ExtFontType.SafeSpace, extFontHolder.SafeSpace);
          _extFontImages.Add((Int32)ExtFontType.Star, extFontHolder.Star);
          _extFontImages.Add((Int32)ExtFontType.GaugePowerCookie, extFontHolder.GaugePowerCookie);
          _extFontImages.Add((Int32)ExtFontType.GaugeAppleFull, extFontHolder.GaugeAppleFull);
          _extFontImages.Add((Int32)ExtFontType.GhostRoute, extFontHolder.GhostRoute);
          _extFontImages.Add((Int32)ExtFontType.Empty, extFontHolder.EmptyImage);
        }

        // Set directly rather than incremented, moving on to the controller-specific pass.
        _state = State.BeginLoadTarget;
        break;

      case State.BeginLoadTarget:
        BeginInitializeTarget();
        // BeginInitializeTarget sets _state to WaitLoadTarget, so this branch redirects to
        // LoadScorePrefab only if that method leaves the state unchanged.
        if (_state == State.BeginLoadTarget) {
          _state = State.LoadScorePrefab;
        }
        break;
      case State.WaitLoadTarget:
        // Each call advances the inner machine by one step. When that machine finishes, it sets
        // _state to EndLoadTarget itself.
        WaitInitializeTarget();
        break;

      case State.EndLoadTarget:
        // EndLoadTarget plus one is LoadScorePrefab.
        ++_state;
        break;

      case State.LoadScorePrefab:
      {
        // All four score prefabs come from the first load and are looked up by component type.
        // This step runs once just before End, so the Prefab properties return null until
        // initialization completes.
        _CookieScore = _defLoadAsset.AssetData.GetAsset<GameObject>(_assetNames[(Int32)AssetLabel.CookieScore]).GetComponent<CookieScore>();
        _GhostScore = _defLoadAsset.AssetData.GetAsset<GameObject>(_assetNames[(Int32)AssetLabel.GhostScore]).GetComponent<GhostScore>();
        _AirGhostScore = _defLoadAsset.AssetData.GetAsset<GameObject>(_assetNames[(Int32)AssetLabel.AirGhostScore]).GetComponent<AirGhostScore>();
        _SpecialAirGhostScore = _defLoadAsset.AssetData.GetAsset<GameObject>(_assetNames[(Int32)AssetLabel.SpecialAirGhostScore]).GetComponent<SpecialAirGhostScore>();
        ++_state;
        break;
      }
      case State.End:
        return 0;  // 終了.

      default:
        break;
    }

    return 1;  // 継続中.
  }

//==============================================================================
  //
  // Prefab 取得.
  //
//==============================================================================
  public CookieScore CookieScorePrefab {
    get { return _CookieScore; }
  }
  public GhostScore GhostScorePrefab {
    get { return _GhostScore; }
  }
  public AirGhostScore AirGhostScorePrefab {
    get { return _AirGhostScore; }
  }
  public SpecialAirGhostScore SpecialAirGhostScorePrefab {
    get { return _SpecialAirGhostScore; }
  }

//==============================================================================
  //
  // 内部処理.
  //
//==============================================================================
  private void CacheStaticExtFontCode(string dynamicExtFontCode) {
    // Uses the same first-digit-run parse as GetExtFontImage; for example, a code containing 181
    // gives ButtonIcon_BombJump.
    Match match = _regExtFontNumber.Match(dynamicExtFontCode);
    Int32 key = Int32.Parse(match.ToString());

    // Returning here leaves _retStr empty, because GetStaticExtFontCode cleared it just before.
    // Static codes and plain numbers up to 100 therefore produce an empty string.
    if (key <= (Int32)UIResource.DynamicExtFontType.Min) {
      return;
    }

    _retStr.Length = 0;
    // Output has the form "&#xE" plus a three-digit code plus ";", e.g. X64_PadAButton gives
    // "&#xE451;".
    _retStr.Append("&#xE");

    //--------------------------------------------
    ContollerType controllerType = ContollerType.Unknown;
    // Read on every call, so the glyph follows whichever controller is active at that moment, not
    // the one active at load time.
    ControllerManager controllerManager = SingletonMonoBehaviour<Framework>.Instance.GetControllerManager();
    Int32 active = controllerManager.GetActiveControllerIndex();
    // A negative index means there is no active controller, which leaves the type as Unknown.
    if (active >= 0) {
      GaVController ctrl = GaUserInputStatic.GetController(active);
      // Any category other than keyboard counts as Pad.
      if (ctrl.GetCategory() == GaVController.Category.CATEGORY_KEYBOARD) {
        controllerType = ContollerType.Keyboard;
      } else {
        controllerType = ContollerType.Pad;
      }
    }

    //--------------------------------------------
    // 現在のアクション割り当て取得.
    OptionRecords optionDef = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveProperty.GetOptionRecords();
    // True when the input option is type A. It affects only BombJump and Brake, where it swaps the
    // pad A and X buttons between them.
    Boolean dashTypeIsA = optionDef.KeyInputTypeOption.InputTypeA;

    //--------------------------------------------
    ExtFontType unicode = 0;

    switch ((DynamicExtFontType)key) {
      case DynamicExtFontType.ButtonIcon_OK:
        // A pad gets "&#xE451;", a keyboard "&#xE401;", and Unknown X64_A_Enter, written as
        // "&#xE471;".
        unicode = (controllerType == ContollerType.Pad)      ? ExtFontType.X64_PadAButton :
                  (controllerType == ContollerType.Keyboard) ? ExtFontType.X64_KB_Enter :
                                                               ExtFontType.X64_A_Enter;
        break;
      case DynamicExtFontType.ButtonIcon_Back:
        // From here on, most cases have only two outcomes, so Unknown receives the keyboard glyph.
        unicode = (controllerType == ContollerType.Pad)       ? ExtFontType.X64_PadBButton :
                                                                ExtFontType.X64_KB_Backspace;
        break;
      case DynamicExtFontType.ButtonIcon_Leaderboard:
      case DynamicExtFontType.ButtonIcon_Detail:
      case DynamicExtFontType.ButtonIcon_Filter:
      case DynamicExtFontType.ButtonIcon_Retry:
      case DynamicExtFontType.ButtonIcon_Replay:
        unicode = (controllerType == ContollerType.Pad)       ? ExtFontType.X64_PadYButton :
                                                                ExtFontType.X64_KB_Z_Key;
        break;
      case DynamicExtFontType.ButtonIcon_Top:
      case DynamicExtFontType.ButtonIcon_Demo:
      case DynamicExtFontType.ButtonIcon_Movie:
      case DynamicExtFontType.ButtonIcon_Hint:
        unicode = (controllerType == ContollerType.Pad)       ? ExtFontType.X64_PadXButton :
                                                                ExtFontType.X64_KB_X_Key;
        break;
      case DynamicExtFontType.ButtonIcon_AreaSelect_L:
        unicode = (controllerType == ContollerType.Pad)       ? ExtFontType.X64_PadL1Button :
                                                                ExtFontType.X64_KB_Shift_LR;
        break;
      case DynamicExtFontType.ButtonIcon_AreaSelect_R:
        // Without a pad the result is Empty, written as "&#xE051;", whose sprite is the holder's
        // EmptyImage.
        unicode = (controllerType == ContollerType.Pad)       ? ExtFontType.X64_PadR1Button :
                                                                ExtFontType.Empty;  // 分からない文字.
        break;
      case DynamicExtFontType.ButtonIcon_GameStart:
      case DynamicExtFontType.ButtonIcon_Next:
        unicode = (controllerType == ContollerType.Pad)       ? ExtFontType.X64_PadAButton :
                  (controllerType == ContollerType.Keyboard) ? ExtFontType.X64_KB_Enter :
                                                               ExtFontType.X64_A_Enter;
        break;

      case DynamicExtFontType.ButtonIcon_BombJump:
        if (controllerType == ContollerType.Pad) {
          // With dashTypeIsA true, bomb jump shows the A button (451) and brake shows the X button
          // (453). With false the two swap, so the pair never shows the same pad button.
          unicode = dashTypeIsA ? ExtFontType.X64_PadAButton : ExtFontType.X64_PadXButton;
        } else {
          unicode = ExtFontType.X64_KB_Space_Key;
        }
        break;
      case DynamicExtFontType.ButtonIcon_Brake:
        if (controllerType == ContollerType.Pad) {
          unicode = dashTypeIsA ? ExtFontType.X64_PadXButton : ExtFontType.X64_PadAButton;
        } else {
          unicode = ExtFontType.X64_KB_Alt_Key;
        }
        break;
      case DynamicExtFontType.ButtonIcon_CourseSelect_Down:
        unicode = (controllerType == ContollerType.Pad)       ? ExtFontType.X64_Direction_Down :
                                                                ExtFontType.X64_KB_Down;
        break;
      case DynamicExtFontType.ButtonIcon_CourseSelect_Left:
        unicode = (controllerType == ContollerType.Pad)       ? ExtFontType.X64_Direction_Left :
                                                                ExtFontType.X64_KB_Left;
        break;
      case DynamicExtFontType.ButtonIcon_CourseSelect_Right:
        unicode = (controllerType == ContollerType.Pad)       ? ExtFontType.X64_Direction_Right :
                                                                ExtFontType.X64_KB_Right;
        break;
      case DynamicExtFontType.ButtonIcon_CourseSelect_Up:
        unicode = (controllerType == ContollerType.Pad)       ? ExtFontType.X64_Direction_Up :
                                                                ExtFontType.X64_KB_Up;
        break;
      case DynamicExtFontType.ButtonIcon_PageUp:
        unicode = (controllerType == ContollerType.Pad)       ? ExtFontType.X64_PadArrowKey_Up :
                                                                ExtFontType.X64_KB_Shift_Up;
        break;
      case DynamicExtFontType.ButtonIcon_PageDown:
        unicode = (controllerType == ContollerType.Pad)       ? ExtFontType.X64_PadArrowKey_Down :
                                                                ExtFontType.X64_KB_Shift_Down;
        break;
      case DynamicExtFontType.ButtonIcon_Scroll:
        unicode = (controllerType == ContollerType.Pad)       ? ExtFontType.X64_PadRStick :
                                                                ExtFontType.X64_KB_Shift_UD;
        break;

      case DynamicExtFontType.ButtonIcon_DifficultySelect_Down:
        unicode = (controllerType == ContollerType.Pad)       ? ExtFontType.X64_Direction_Down :
                                                                ExtFontType.X64_KB_Down;
        break;
      case DynamicExtFontType.ButtonIcon_DifficultySelect_Up:
        unicode = (controllerType == ContollerType.Pad)       ? ExtFontType.X64_Direction_Up :
                                                                ExtFontType.X64_KB_Up;
        break;

      case DynamicExtFontType.ButtonIcon_MoveScreen_Left:
        unicode = (controllerType == ContollerType.Pad)       ? ExtFontType.X64_Direction_Left :
                                                                ExtFontType.X64_KB_Left;
        break;
      case DynamicExtFontType.ButtonIcon_MoveScreen_Right:
        unicode = (controllerType == ContollerType.Pad)       ? ExtFontType.X64_Direction_Right :
                                                                ExtFontType.X64_KB_Right;
        break;

      default:
        break;
    }

    // "000" pads to three digits, so Empty (51) gives "051".
    _retStr.Append(((Int32)unicode).ToString("000")).Append(";");
  }

  //============================================================================
  // ターゲット(コントローラ)依存のリソースを読み込む.
  //============================================================================
  private enum AssetLabelTarget {
    ExtFontHolderX64,
  }

  /// <summary>
  /// Indexed with (Int32)AssetLabelTarget, so its entries must stay in the same order as that
  /// enum's members.
  /// </summary>
  private static readonly String[] _assetNamesTarget = {
    "ExtFontHolderX64",
  };

  /// <summary>
  /// Advanced with ++_stateTarget, so member order matters. The CrossButton pair does no loading
  /// and only passes through before End.
  /// </summary>
  private enum StateTarget {
    None,

    BeginLoadCircleButton,
    WaitLoadCircleButton,

    BeginLoadCrossButton,
    WaitLoadCrossButton,

    // End.
    End,
  }

  /// <summary>
  /// None while idle; WaitInitializeTarget sets it back to None when it finishes.
  /// </summary>
  private StateTarget _stateTarget = StateTarget.None;

  private LoadAssetDefine _defLoadAssetTarget;
  private ExtFontSpriteHolderX64 _extFontHolderTarget;


  /// <summary>
  /// Moves the outer machine to WaitLoadTarget and starts the inner one, so WaitInitialize's next
  /// calls are routed to WaitInitializeTarget.
  /// </summary>
  private void BeginInitializeTarget() {
    _state = State.WaitLoadTarget;
    _stateTarget = StateTarget.BeginLoadCircleButton;
  }

  private void WaitInitializeTarget() {
    switch (_stateTarget) {
      case StateTarget.BeginLoadCircleButton:
        // Requests only the X64 holder asset. This handle is kept separate from _defLoadAsset,
        // which is still needed later for the score prefabs.
        _defLoadAssetTarget = Singleton<StaticManager>.Instance.LoadAsset(null, true, _assetNamesTarget);

        ++_stateTarget;
        break;
      case StateTarget.WaitLoadCircleButton:
        // Polls the same way as the common load, staying in this state until the loader reports
        // done.
        if (!_defLoadAssetTarget.IsDone) {
          break;
        }
        {
          GameObject gameObj;

          gameObj = _defLoadAssetTarget.AssetData.GetAsset<GameObject>(_assetNamesTarget[(Int32)AssetLabelTarget.ExtFontHolderX64]);
          _extFontHolderTarget = gameObj.GetComponent<ExtFontSpriteHolderX64>();

          // If the asset lacks an ExtFontSpriteHolderX64, no keyboard or pad sprites are added and
          // the machine moves on anyway. GetExtFontImage then returns null for those keys, even
          // though GetStaticExtFontCode still produces their codes.
          if (_extFontHolderTarget != null) {
            _extFontImages.Add((Int32)ExtFontType.X64_KB_Enter, _extFontHolderTarget.X64_EnterKey);
            _extFontImages.Add((Int32)ExtFontType.X64_KB_Backspace, _extFontHolderTarget.X64_BackspaceKey);
            _extFontImages.Add((Int32)ExtFontType.X64_KB_A_Key, _extFontHolderTarget.X64KB_A_Key);
            _extFontImages.Add((Int32)ExtFontType.X64_KB_S_Key, _extFontHolderTarget.X64KB_S_Key);
            _extFontImages.Add((Int32)ExtFontType.X64_KB_D_Key, _extFontHolderTarget.X64KB_D_Key);
            _extFontImages.Add((Int32)ExtFontType.X64_KB_W_Key, _extFontHolderTarget.X64KB_W_Key);
            _extFontImages.Add((Int32)ExtFontType.X64_KB_Z_Key, _extFontHolderTarget.X64KB_Z_Key);
            _extFontImages.Add((Int32)ExtFontType.X64_KB_X_Key, _extFontHolderTarget.X64KB_X_Key);
            _extFontImages.Add((Int32)ExtFontType.X64_KB_ASDW_Key, _extFontHolderTarget.X64KB_ASDW_Key);
            _extFontImages.Add((Int32)ExtFontType.X64_KB_Space_Key, _extFontHolderTarget.X64KB_Space_Key);
            _extFontImages.Add((Int32)ExtFontType.X64_KB_Shift_Up, _extFontHolderTarget.X64KB_Shift_Up);
            _extFontImages.Add((Int32)ExtFontType.X64_KB_Shift_Down, _extFontHolderTarget.X64KB_Shift_Down);
            _extFontImages.Add((Int32)ExtFontType.X64_KB_Shift_LR, _extFontHolderTarget.X64KB_Shift_LR);
            _extFontImages.Add((Int32)ExtFontType.X64_KB_Shift_UD, _extFontHolderTarget.X64KB_Shift_UD);
            _extFontImages.Add((Int32)ExtFontType.X64_KB_Alt_Key, _extFontHolderTarget.X64KB_Alt_Key);
            _extFontImages.Add((Int32)ExtFontType.X64_KB_Ctrl_Key, _extFontHolderTarget.X64KB_Ctrl_Key);
            _extFontImages.Add((Int32)ExtFontType.X64_KB_Esc_Key, _extFontHolderTarget.X64KB_Esc_Key);
            _extFontImages.Add((Int32)ExtFontType.X64_KB_Up, _extFontHolderTarget.X64KB_Up);
            _extFontImages.Add((Int32)ExtFontType.X64_KB_Down, _extFontHolderTarget.X64KB_Down);
            _extFontImages.Add((Int32)ExtFontType.X64_KB_Left, _extFontHolderTarget.X64KB_Left);
            _extFontImages.Add((Int32)ExtFontType.X64_KB_Right, _extFontHolderTarget.X64KB_Right);
            _extFontImages.Add((Int32)ExtFontType.X64_KB_ArrowKeyAll, _extFontHolderTarget.X64KB_ArrowKeyAll);
            _extFontImages.Add((Int32)ExtFontType.X64_PadAButton, _extFontHolderTarget.X64_PadAButton);
            _extFontImages.Add((Int32)ExtFontType.X64_PadBButton, _extFontHolderTarget.X64_PadBButton);
            _extFontImages.Add((Int32)ExtFontType.X64_PadXButton, _extFontHolderTarget.X64_PadXButton);
            _extFontImages.Add((Int32)ExtFontType.X64_PadYButton, _extFontHolderTarget.X64_PadYButton);
            _extFontImages.Add((Int32)ExtFontType.X64_PadL1Button, _extFontHolderTarget.X64_L1Button);
            _extFontImages.Add((Int32)ExtFontType.X64_PadL2Button, _extFontHolderTarget.X64_L2Button);
            _extFontImages.Add((Int32)ExtFontType.X64_PadR1Button, _extFontHolderTarget.X64_R1Button);
            _extFontImages.Add((Int32)ExtFontType.X64_PadR2Button, _extFontHolderTarget.X64_R2Button);
            _extFontImages.Add((Int32)ExtFontType.X64_PadLStick, _extFontHolderTarget.X64_LStick);
            _extFontImages.Add((Int32)ExtFontType.X64_PadRStick, _extFontHolderTarget.X64_RStick);
            _extFontImages.Add((Int32)ExtFontType.X64_PadStartButton, _extFontHolderTarget.X64_StartButton);
            _extFontImages.Add((Int32)ExtFontType.X64_Direction_Up, _extFontHolderTarget.X64_DirectionUp);
            _extFontImages.Add((Int32)ExtFontType.X64_Direction_Down, _extFontHolderTarget.X64_DirectionDown);
            _extFontImages.Add((Int32)ExtFontType.X64_Direction_Left, _extFontHolderTarget.X64_DirectionLeft);
            _extFontImages.Add((Int32)ExtFontType.X64_Direction_Right, _extFontHolderTarget.X64_DirectionRight);
            _extFontImages.Add((Int32)ExtFontType.X64_PadArrowKey_Up, _extFontHolderTarget.X64_PadArrowKeyUp);
            _extFontImages.Add((Int32)ExtFontType.X64_PadArrowKey_Down, _extFontHolderTarget.X64_PadArrowKeyDown);
            _extFontImages.Add((Int32)ExtFontType.X64_PadArrowKey_Left, _extFontHolderTarget.X64_PadArrowKeyLeft);
            _extFontImages.Add((Int32)ExtFontType.X64_PadArrowKey_Right, _extFontHolderTarget.X64_PadArrowKeyRight);
            _extFontImages.Add((Int32)ExtFontType.X64_PadArrowKey, _extFontHolderTarget.X64_PadArrowKey);
            _extFontImages.Add((Int32)ExtFontType.X64_A_Enter, _extFontHolderTarget.X64_AEnter);
          }
        }

        // Continues into the two pass-through steps that follow.
        _stateTarget = StateTarget.BeginLoadCrossButton;
        break;

      case StateTarget.BeginLoadCrossButton:
        ++_stateTarget;
        break;
      case StateTarget.WaitLoadCrossButton:
        _stateTarget = StateTarget.End;
        break;

      case StateTarget.End:
        // Resets the inner machine and hands control back to WaitInitialize, which then steps from
        // EndLoadTarget to LoadScorePrefab.
        _stateTarget = StateTarget.None;
        _state = State.EndLoadTarget;
        break;

      default:
        break;
    }
  }
}
