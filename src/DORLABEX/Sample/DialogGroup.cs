/*
 * Sample panel that opens a dialog window from a prefab through the DLDialog singleton and
 * configures it from two toggle groups. Initialize must run before any click, because
 * OnClickShowDialog reads the toggle groups it caches.
 */
using UnityEngine;

namespace DORLABEX.Sample {
public class DialogGroup : ContentGroupBase {
  public GameObject DialogWindowPrefab;

  public override void Initialize() {
    mButtonLayoutToggleGroup = this.GetGUI(/* guiName= */ "ButtonKindGroup/ButtonKindToggleGroup").DLComponents.ToggleGroup;
    mWindowSizeToggleGroup = this.GetGUI(/* guiName= */ "WindowSizeGroup/WindowSizeToggleGroup").DLComponents.ToggleGroup;
  }
  void OnEnable() {
  }

  public void OnClickShowDialog(int iPriority) {
    // The result is cast with 'as', so the prefab must carry a SampleDialogWindow.
    var window = MonoBehaviourSingleton<DLDialog>.Instance.
                     ShowDialog(/* dialog= */ GameObject.Instantiate(/* original= */ DialogWindowPrefab), /* iPriority= */ (uint)iPriority) as
                 SampleDialogWindow;
    // The toggle index is cast straight to the enum, so toggle order must follow ButtonLayoutKind.
    // For example, index 0 is LAYOUT_CLICK_BUTTON_NONE.
    window.ButtonLayout = (SampleDialogWindow.ButtonLayoutKind)mButtonLayoutToggleGroup.SelectIndex;
    window.SetWindowSizeType(/* iWindowSizeType= */ (SampleDialogWindow.WindowSizeType)mWindowSizeToggleGroup.SelectIndex);
    // Index 0 is the button-less layout, so a 3-second timeout is what closes the dialog.
    if (mButtonLayoutToggleGroup.SelectIndex == 0) {
      window.SystemCloseTime = 3.0f;
    }
    window.Title = "Dialog Title";
    window.Message = string.Format(/* format= */ "Dialog Window ID : {0}\n", /* arg0= */ window.ID);
    window.Message +=
        string.Format(/* format= */ "Dialog Window Priority : {0}", /* arg0= */ window.Priority);
    // This runs after the dialog's close animations and logs why it was hidden.
    window.OnDestoryEvent = delegate(SampleDialogWindow iDialog) {
      Debug.Log(/* message= */ iDialog.HiddenEvent.ToString().Yellow());
    };
    window.BackSpaceCancel = true;
  }

  DLToggleGroup mButtonLayoutToggleGroup;
  DLToggleGroup mWindowSizeToggleGroup;

}
}  // DORLABEX.Sample
