/*
 * Debug state that logs Init and every Update with the base Counter, and requests StateDebug2 as
 * the next state whenever _testState equals 1.
 */
using UnityEngine;
using PCE2;

public class StateDebug1 : StateBase {

    public StateDebug1()
    : base() {
    }
    ~StateDebug1(){
    }

    public override void Init() {
        Debug.Log("StateDebug1.Init()\n");
    }


    public override void Update() {
        Debug.Log("StateDebug1.Update() count="+Counter+"\n");

        if(_testState==1) {
            SetNextState(typeof(StateDebug2));
        }
    }

    public override void Term() {
    }

    private int _testState;

}
