/*
 * Mirror of StateDebug1: it logs Init and every Update with Counter, and requests StateDebug1 as
 * the next state whenever _testState equals 1, so the two can alternate.
 */
using UnityEngine;
using PCE2;

public class StateDebug2 : StateBase {

    public StateDebug2()
    : base() {
    }
    ~StateDebug2(){

    }

    public override void Init() {
        Debug.Log("StateDebug2.Init()\n");
    }
        

    public override void Update() {
        Debug.Log("StateDebug2.Update() count="+Counter+"\n");

        if(_testState==1) {
            SetNextState(typeof(StateDebug1));
        }
    }

    public override void Term() {
    }

    private int _testState;

}
