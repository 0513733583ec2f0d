/*
 * State controller that only logs before and after each update; the constructor hands the initial
 * state type to StateControllerBase.
 */
using UnityEngine;
using PCE2;
using System;


public class StateControlDebug : StateControllerBase {
    public StateControlDebug(System.Type initState):base(initState) {

    }
    ~StateControlDebug(){

    }

    public override void PreUpdate() {
        Debug.Log("StateControlDebug.PreUpdate()\n");
    }

    public override void PostUpdate(){
        Debug.Log("StateControlDebug.PostUpdate()\n");
    }

}
