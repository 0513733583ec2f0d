/*
 * Calls the assigned action whenever the animator leaves the state this behaviour sits on; with no
 * action set, nothing happens.
 */
using System;
using UnityEngine;

public class AnimationEndNotify : StateMachineBehaviour {

    public Action action;

    [SerializeField]
    public string behaviourName;

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (action != null) {
            action();
        }
    }
}
