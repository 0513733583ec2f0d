/*
 * Dialog window on DLDialogWindowBase with configurable size, title, message, button layout,
 * timeout and Escape cancel. _Initialize sets defaults, callers then set properties, and _Appear
 * calls Refresh to apply them. _Appear also fades in the background and unpauses the first window
 * animation while a touch filter blocks input. Buttons, Escape, timeout or a direct call all go
 * through Hidden, which OnCheckHiddenEvent can veto; Hidden records the reason and asks DLDialog
 * to hide this dialog by ID. _Disappear then raises OnHiddenEvent, plays the second window
 * animation, fades out the background and raises OnDestoryEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DORLABEX {
public class SampleDialogWindow : DLDialogWindowBase {
  /// <summary>
  /// CUSTOM1 to CUSTOM3 must stay consecutive, because SetCustomButton adds the label index to
  /// CUSTOM1.
  /// </summary>
  public enum HiddenEventType {
    TIMEOUT = 0,
    CANCEL,
    CLICK_BUTTON_CLOSE,
    CLICK_BUTTON_OK,
    CLICK_BUTTON_YES_NO_YES,
    CLICK_BUTTON_YES_NO_NO,
    CLICK_BUTTON_OK_CANCEL_OK,
    CLICK_BUTTON_OK_CANCEL_CANCEL,
    CLICK_BUTTON_CUSTOM1,
    CLICK_BUTTON_CUSTOM2,
    CLICK_BUTTON_CUSTOM3,

    USER_HIDDEN,
  }

  /// <summary>
  /// LAYOUT_CLICK_BUTTON_NONE has no entry in LayoutButtonInfoMap, so Refresh clears the button
  /// list and shows no button group.
  /// </summary>
  public enum ButtonLayoutKind {
    LAYOUT_CLICK_BUTTON_NONE = 0,
    LAYOUT_CLOSE,
    LAYOUT_OK,
    LAYOUT_YES_NO,
    LAYOUT_OK_CANCEL,
    LAYOUT_CUSTOM,
  }

  public enum WindowSizeType {
    WINDOW_SIZE_SMALL = 0,
    WINDOW_SIZE_MIDDLE,
    WINDOW_SIZE_HIGH,
  }

  /// <summary>
  /// Seconds left before an automatic TIMEOUT hide. A value of zero or less disables the countdown,
  /// and the default is -1.
  /// </summary>
  public float SystemCloseTime { get; set; }
  public Vector2 WindowSize { get; set; }
  public ButtonLayoutKind ButtonLayout { get; set; }
  public string Title { get; set; }
  public string Message { get; set; }
  public float MessageContentMargin { get; set; }
  public bool BackSpaceCancel { get; set; }

  public HiddenEventType HiddenEvent { get; private set; }
  public Func<HiddenEventType, SampleDialogWindow, bool> OnCheckHiddenEvent { get; set; }
  public Action<SampleDialogWindow> OnHiddenEvent { get; set; }
  public Action<SampleDialogWindow> OnDestoryEvent { get; set; }

  public void Refresh() {
    mWindow.SetSize(/* iSize= */ WindowSize);

    // LAYOUT_CUSTOM is absent from the map, so the list from SetCustomButton is kept. Any other
    // missing kind clears the list.
    if (LayoutButtonInfoMap.ContainsKey(ButtonLayout)) {
      mButtonInfoList = LayoutButtonInfoMap[ButtonLayout];
    } else if (ButtonLayout != ButtonLayoutKind.LAYOUT_CUSTOM) {
      mButtonInfoList = null;
    }

    _RefreshButtonLayout();

    GetTitleGUI().SetText(/* text= */ Title);
    var message = GetMessageGUI();
    message.SetText(/* text= */ Message);

    // The message's parent rect is inset vertically by MessageContentMargin. For example, 15 sets
    // offsetMin.y to 15 and offsetMax.y to -15.
    var t = message.GetParent().RectTransform;
    var offsetMin = t.offsetMin;
    offsetMin.y = MessageContentMargin;
    if (Title == null) {
      offsetMin.y += 0.0f;
    }
    t.offsetMin = offsetMin;  

    var offsetMax = t.offsetMax;
    offsetMax.y = -MessageContentMargin;
    if (mButtonInfoList == null) {
      offsetMax.y += 0.0f;
    }
    t.offsetMax = offsetMax;  
  }

  public void Hidden(HiddenEventType iHiddenEvent = HiddenEventType.USER_HIDDEN) {
    // If the checker returns false, nothing changes and the dialog stays open.
    if (OnCheckHiddenEvent != null && !OnCheckHiddenEvent(arg1: iHiddenEvent, arg2: this)) {
      return;
    }

    // Enabling the touch filter blocks further clicks while the dialog hides.
    this.GetGUI(/* guiName= */ "TouchFilter").Active = true;
    HiddenEvent = iHiddenEvent;
    MonoBehaviourSingleton<DLDialog>.Instance.HiddenDialog(/* iDialogID= */ ID);
  }

  public void SetWindowSizeType(WindowSizeType iWindowSizeType) {
    // The enum value indexes mWindowSizeList, so SMALL gives 440x280 and HIGH gives 680x480. A
    // value above 2 throws IndexOutOfRangeException.
    WindowSize = mWindowSizeList[(int)iWindowSizeType];
  }

  public void SetCustomButton(string[] iLabelList) {
    // Only 1 to 3 labels are accepted, matching the three button groups. Other counts are ignored
    // and the layout is left unchanged.
    if (iLabelList.Length < 1 || iLabelList.Length >= 4) {
      return;
    }
    mButtonInfoList = new ButtonInfo[iLabelList.Length];
    var hiddenEvent = (int)HiddenEventType.CLICK_BUTTON_CUSTOM1;
    foreach (var index in Enumerable.Range(/* start= */ 0, /* count= */ iLabelList.Length)) {
      mButtonInfoList[index] = new ButtonInfo();
      mButtonInfoList[index].Label = iLabelList[index];
      // For example, the second label gets CUSTOM1 + 1, which is CUSTOM2.
      mButtonInfoList[index].HiddenEvent = (HiddenEventType)(hiddenEvent + index);
    }
    ButtonLayout = ButtonLayoutKind.LAYOUT_CUSTOM;
  }

  public DLGUI GetTitleGUI() {
    return mWindow.GetGUI(/* guiName= */ "Content/TitleGroup/Text");
  }

  public DLGUI GetMessageGUI() {
    return mWindow.GetGUI(/* guiName= */ "Content/MainContent/Text");
  }

 #region private

  class ButtonInfo {
    public string Label;
    public HiddenEventType HiddenEvent;
  }

  /// <summary>
  /// Starts the dialog collapsed, with background alpha 0 and window Y scale 0, so the appear
  /// animation grows it. Button groups "1Button" to "3Button" are all hidden.
  /// </summary>
  protected override void _Initialize() {
    mBackground = this.GetGUI(/* guiName= */ "Background");
    mBackground.SetAlpha(/* iAlpha= */ 0.0f);

    mWindow = this.GetGUI(/* guiName= */ "Window");
    mWindow.SetScaleY(/* iYScale= */ 0.0f);

    var button_group = mWindow.GetGUI(/* name= */ "Content/ButtonGroup");
    foreach (var index in Enumerable.Range(/* start= */ 0, /* count= */ mButtonGroupList.Length)) {
      mButtonGroupList[index] = button_group.GetGUI(/* name= */ "{0}Button", /* arg0= */ index + 1);
      mButtonGroupList[index].Active = false;
    }

    // Index 0 is used as the appear animation and index 1 as the disappear animation, so the
    // window needs at least two.
    mWindowAnimationList = mWindow.GameObject.GetComponents<DLEasingAnimationBase>();

    SystemCloseTime = -1.0f;
    WindowSize = mWindowSizeList[0];
    ButtonLayout = ButtonLayoutKind.LAYOUT_OK;
    Title = null;
    Message = null;
    MessageContentMargin = 15f;
    BackSpaceCancel = false;
  }
  protected override System.Collections.IEnumerator _Appear() {
    var touch_gui = this.GetGUI(/* guiName= */ "TouchFilter");
    touch_gui.Active = true;

    mBackground.AnimFade(/* iAlpha= */ 1.0f, /* iArg= */ new DLGUI.AnimationInfoArg(/* duration= */ 0.2f,
                                                                            /* startTo= */ 0.0f));

    Refresh();
    // Unpausing starts the appear animation. The touch filter is released only after WaitAnim
    // finishes.
    mWindowAnimationList[0].IsPause = false;

    yield return StartCoroutine(routine: mWindow.WaitAnim());
    touch_gui.Active = false;
    yield break;
  }

  protected override void _Update() {
    // Escape takes precedence over the countdown for that frame. The countdown uses scaled frame
    // time. If a TIMEOUT hide is vetoed, SystemCloseTime is already at or below zero, so the
    // timeout is not retried.
    if (BackSpaceCancel && Input.GetKeyDown(/* key= */ KeyCode.Escape)) {
      Hidden(/* iHiddenEvent= */ HiddenEventType.CANCEL);
    } else if (SystemCloseTime > 0.0f) {
      SystemCloseTime -= Time.deltaTime;
      if (SystemCloseTime <= 0.0f) {
        Hidden(/* iHiddenEvent= */ HiddenEventType.TIMEOUT);
      }
    }
  }

  protected override System.Collections.IEnumerator _Disappear() {
    // OnHiddenEvent fires before the close animation, while OnDestoryEvent fires only after the
    // background has faded out.
    if (OnHiddenEvent != null) {
      OnHiddenEvent(obj: this);
    }

    mWindowAnimationList[1].IsPause = false;

    yield return StartCoroutine(routine: mWindow.WaitAnim());

    mBackground.AnimFade(/* iAlpha= */ 0.0f, /* iArg= */ new DLGUI.AnimationInfoArg(/* duration= */ 0.2f, /* startTo= */ 0.0f));
    yield return StartCoroutine(routine: mBackground.WaitAnim());

    if (OnDestoryEvent != null) {
      OnDestoryEvent(obj: this);
    }
    yield break;
  }

  void _RefreshButtonLayout() {
    DLGUI button_group = null;
    // Group index is the button count minus one. One button shows group 0, two buttons show group
    // 1, and a null or empty list gives -1, which shows no group.
    var button_info_length = mButtonInfoList == null ? -1 : mButtonInfoList.Length - 1;
    foreach (var index in Enumerable.Range(/* start= */ 0, /* count= */ mButtonGroupList.Length)) {
      if (index == button_info_length) {
        button_group = mButtonGroupList[index];
        mButtonGroupList[index].Active = true;
      } else {
        mButtonGroupList[index].Active = false;
      }
    }
    if (button_group != null) {
      foreach (var index in Enumerable.Range(/* start= */ 0, /* count= */ mButtonInfoList.Length)) {
        // Buttons inside the chosen group are named "Button1" upward. Each one calls Hidden with
        // its entry's event.
        var button = button_group.GetGUI(/* name= */ "Button{0}", /* arg0= */ index + 1).DLComponents.Button;
        button.SetAllText(/* text= */ mButtonInfoList[index].Label);
        button.SetOnClickEvent(/* iCallback= */ this.Hidden, /* iArg= */ mButtonInfoList[index].HiddenEvent);
      }
    }
  }

  /// <summary>
  /// Indexed by WindowSizeType: small, middle, high.
  /// </summary>
  readonly Vector2[] mWindowSizeList = new Vector2[]{
      new Vector2(/* x= */ 440f, /* y= */ 280f),
      new Vector2(/* x= */ 560f, /* y= */ 380f),
      new Vector2(/* x= */ 680f, /* y= */ 480f)
  };

  /// <summary>
  /// Maps the fixed layouts to their labels and hide events. NONE and CUSTOM are deliberately
  /// absent.
  /// </summary>
  readonly Dictionary<ButtonLayoutKind, ButtonInfo[]> LayoutButtonInfoMap =
      new Dictionary<ButtonLayoutKind, ButtonInfo[]>{
          {
              ButtonLayoutKind.LAYOUT_CLOSE, new ButtonInfo[]{
                  new ButtonInfo{
                      Label = "Close", HiddenEvent = HiddenEventType.CLICK_BUTTON_CLOSE
                  }
              }
          },
          {
              ButtonLayoutKind.LAYOUT_OK, new ButtonInfo[]{
                  new ButtonInfo{
                      Label = "OK", HiddenEvent = HiddenEventType.CLICK_BUTTON_OK
                  }
              }
          },
          {
              ButtonLayoutKind.LAYOUT_YES_NO, new ButtonInfo[]{
                  new ButtonInfo{
                      Label = "Yes", HiddenEvent = HiddenEventType.CLICK_BUTTON_YES_NO_YES
                  },
                  new ButtonInfo{
                      Label = "No", HiddenEvent = HiddenEventType.CLICK_BUTTON_YES_NO_NO
                  }
              }
          },
          {
              ButtonLayoutKind.LAYOUT_OK_CANCEL, new ButtonInfo[]{
                  new ButtonInfo{
                      Label = "OK", HiddenEvent = HiddenEventType.CLICK_BUTTON_OK_CANCEL_OK
                  },
                  new ButtonInfo{
                      Label = "Cancel", HiddenEvent = HiddenEventType.CLICK_BUTTON_OK_CANCEL_CANCEL
                  }
              }
          }
      };
  DLGUI mBackground;
  DLGUI mWindow;
  /// <summary>
  /// One button group each for one, two and three buttons, chosen by _RefreshButtonLayout.
  /// </summary>
  readonly DLGUI[] mButtonGroupList = new DLGUI[3];
  DLEasingAnimationBase[] mWindowAnimationList;
  ButtonInfo[] mButtonInfoList;
 #endregion
}
}  // DORLABEX
