/*
 * Sample panel that wires eleven named easing-animation demos to play/pause buttons. Initialize
 * builds one entry per named child, in list order, so each entry's list index is the argument
 * bound to its button click and to its finish listener. Enabling the panel pauses every animation,
 * rewinds it and resets its button label.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DORLABEX.Sample {
public class AnimationGroup : ContentGroupBase {
  public override void Initialize() {
    string[] animation_name_list = new string[]{"OneShot", "OneShotFP", "Loop3", "Loop3FW", "InfinityLoop", "InfinityLoopReverce", "InfinityLoopFlip", "Scale", "Size", "Rotate", "Fade"};
    foreach (string animation_name in animation_name_list) {
      _CreateAnimation(/* name= */ animation_name);
    }
  }

  void OnEnable() {
    foreach (AnimationGUIInfo info in mAnimationInfoList) {
      info.Animation.IsPause = true;
      info.Animation.SetTime(/* time= */ 0f);
      info.PlayPauseButton.DLComponents.Button.SetAllText(/* text= */ "Play");
    }
  }

  public void OnClickPlayPause(int iAnimationIndex) {
    AnimationGUIInfo info = mAnimationInfoList[iAnimationIndex];
    // The pause state is toggled first and the label is updated from the new state. Resuming an
    // animation that has already finished restarts it from time 0.
    info.Animation.IsPause = !info.Animation.IsPause;
    OnChangeAnimation(/* iAnimationIndex= */ iAnimationIndex);
    if (!info.Animation.IsPause && info.Animation.IsFinishAnimation()) {
      info.Animation.SetTime(/* time= */ 0f);
    }
  }

  public void OnChangeAnimation(int iAnimationIndex) {
    AnimationGUIInfo info = mAnimationInfoList[iAnimationIndex];
    info.PlayPauseButton.DLComponents.Button.SetAllText(/* text= */ info.Animation.IsPause ? "Play" : "Pause");
  }

  class AnimationGUIInfo {
    public DLGUI PlayPauseButton;
    public DLEasingAnimationBase Animation;
  }

  void _CreateAnimation(string iAnimationName) {
    var root = this.FindObject(/* name= */ iAnimationName);
    // The index is read before the Add, so it equals this entry's position in the list.
    var animation_index = mAnimationInfoList.Count;
    var info = new AnimationGUIInfo();
    info.Animation = root.FindObject(/* name= */ "Ball").GetComponent<DLEasingAnimationBase>();
    // When the animation finishes, the button label is refreshed from the animation's current
    // pause state.
    info.Animation.FinishAnimation.AddListener(delegate(DLEasingAnimationBase iAnimation) {
      OnChangeAnimation(/* iAnimationIndex= */ animation_index);
    });
    info.PlayPauseButton = new DLGUI(/* iGameObject= */ root, /* iGUIName= */ "DLButton");
    info.PlayPauseButton.DLComponents.Button.SetOnClickEvent(/* iCallback= */ this.OnClickPlayPause, /* iArg= */ animation_index);
    mAnimationInfoList.Add(/* item= */ info);
  }

  List<AnimationGUIInfo> mAnimationInfoList = new List<AnimationGUIInfo>();
}
}  // DORLABEX.Sample
