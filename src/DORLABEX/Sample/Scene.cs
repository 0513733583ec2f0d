/*
 * Root controller of the sample scene. It covers the screen with a mask and waits for DLSystem to
 * initialize. It then builds the three content panels and leaves only the one selected in the
 * toggle group active. Finally it fades the mask out over one second and deactivates it.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace DORLABEX.Sample {
public class Scene : MonoBehaviour {
  void Awake() {
    var mask = this.GetGUI(/* guiName= */ "Mask");
    mask.Active = true;
  }

  IEnumerator Start() {
    yield return StartCoroutine(routine: MonoBehaviourSingleton<DLSystem>.Instance.Initialize());

    var content_group = this.FindObject(/* name= */ "ContentGroup");
    var group_name_list = new string[]{"AnimationGroup", "ScrollGroup", "DialogGroup"};
    var toggle_group = this.GetGUI(/* guiName= */ "DLToggleGroup");
    // Names are paired with slots by index, so group_name_list order must match the toggle indices
    // used in OnChangeContentGroup.
    foreach (var iIndex in Enumerable.Range(/* start= */ 0, /* count= */ mContentGroupList.Length)) {
      mContentGroupList[iIndex] = new DLGUI(/* iGameObject= */ content_group, /* iGUIName= */ group_name_list[iIndex]);
      
      // Each panel is made active while Initialize runs. After that, only the currently selected
      // toggle's panel stays active.
      mContentGroupList[iIndex].Active = true;
      mContentGroupList[iIndex].GameObject.GetComponent<ContentGroupBase>().Initialize();
      mContentGroupList[iIndex].Active = (iIndex == toggle_group.DLComponents.ToggleGroup.SelectIndex);
    }

    var mask = this.GetGUI(/* guiName= */ "Mask");
    var anim = mask.AnimFade(/* iAlpha= */ 0.0f, /* iArg= */ new DLGUI.AnimationInfoArg(/* duration= */ 1.0f, /* startTo= */ 0.0f));
    anim.FinishAnimation.AddListener(delegate(DLEasingAnimationBase iAnimation) {
      mask.Active = false;
    });
  }

  /// <summary>
  /// Toggle ids index mContentGroupList directly, so they must lie in 0 to 2.
  /// </summary>
  public void OnChangeContentGroup(int iPrevToggleID, int iSelectToggleID, DLToggleGroup iToggleGroup) {
    mContentGroupList[iPrevToggleID].Active = false; 
    mContentGroupList[iSelectToggleID].Active = true;
  }

 #region private
  DLGUI[] mContentGroupList = new DLGUI[3];
 #endregion  // private
}
}  // DORLABEX.Sample
