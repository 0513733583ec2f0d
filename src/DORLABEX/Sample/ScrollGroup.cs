/*
 * Sample panel with seven scroll views, each showing its item's one-based index as text.
 * Initialize registers the refresh listener before calling Refresh so the first items get their
 * text, and it keeps the scrolls in name order. Enabling the panel resets every scroll to position
 * 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DORLABEX.Sample {
public class ScrollGroup : ContentGroupBase {
  public override void Initialize() {
    var scroll_name_list = new string[]{"VScroll30", "VScroll100", "VScrollLoop", "VScrollLoopAdhesion", "VScrollLoopCenterAdhesion", "HScrollLoop", "Scroll"};
    foreach (string scroll_name in scroll_name_list) {
      var scroll = this.GetGUI(/* guiName= */ scroll_name + "/DLScroll").DLComponents.Scroll;
      scroll.RefreshItem.AddListener(call: OnRefreshScrollItem);
      scroll.Refresh();
      mScrollList.Add(/* item= */ scroll);
    }
  }
  void OnEnable() {
    foreach (var scroll in mScrollList) {
      scroll.SetPosition(/* pos= */ 0f);
    }
  }

  public void OnRefreshScrollItem(int iItemIndex, int iLoopIndex, GameObject iItemObject, DLScroll iScroll) {
    var item_gui = new DLGUI(/* iGameObject= */ iItemObject, /* iGUIName= */ "Text");
    // Item index 0 shows "1".
    item_gui.SetText(/* text= */ (iItemIndex + 1).ToString());
  }
  
  public void OnClickMoveScroll(bool iUpMpve) {
    // This is the last name in the list, "Scroll".
    var scroll = mScrollList[mScrollList.Count - 1];
    // Any running scroll animation is cancelled before a new one starts.
    if (scroll.IsMoveAnimation()) {
      scroll.CancelAnimation();
    }
    // Passing true scrolls to position 0 and false scrolls to the maximum position, over 1 second
    // with quint ease-out.
    scroll.PlayAnimationScrollFromTime(/* targetPos= */ iUpMpve ? 0.0f : scroll.GetMaxPosition(), /* time= */ 1.0f, /* iAnim= */ true,
                                       /* iEasingType= */ DLEasing.Type.EASING_TYPE_QUINT,
                                       /* iEasingInOut= */ DLEasing.InOutType.EASING_INOUT_TYPE_OUT);
  }

  public void OnClickScrollBarValid(Scrollbar iScrollBar) {
    // Toggles the component and makes the object's visibility follow it.
    iScrollBar.enabled = !iScrollBar.enabled;
    iScrollBar.gameObject.SetActive(/* value= */ iScrollBar.enabled);
  }

 #region private
  List<DLScroll> mScrollList = new List<DLScroll>();
 #endregion  // private
}
}  // DORLABEX.Sample
