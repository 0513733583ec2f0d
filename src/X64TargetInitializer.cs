/*
 * Windows target initializer that is polled through WaitInitialize, which returns 1 while pending,
 * 0 when done and int.MinValue on failure. _state steps through the Steam start, controller setup
 * and error reporting.
 */
using UnityEngine;
using System.Threading;
using PCE2;
using Steamworks;
using UnityEngine.UI;

/** 目的別の初期化実装WindowsPC */
public class X64TargetInitializer:TargetInitializer {
    public X64TargetInitializer()
    :base() {

    }

    public override void BeginInitialize() {
    }

    public override int WaitInitialize() {
        switch(_state) {
            case State.None:
                _bInitialized = SteamAPI.Init();
                if(_bInitialized) {
                    //インプットデバイスの初期化
                    Framework.Instance.GetControllerManager().Init();
                    return 0;
                }
                else {
                    // A failed init returns 1 on this poll; the next poll logs the error and
                    // returns int.MinValue, so the failure shows up one call later.
                    _state = State.Error;
                    break;
                }
            case State.WaitInitController:
                break;
            case State.EndInitController:
                _threadInitController = null;
                _state = State.End;
                break;
            case State.End:
                return 0;
            case State.Error:
                Debug.LogError("Steamworksの初期化に失敗");
                return int.MinValue;
        }
        return 1;
    }
    /// <summary>
    /// Sets EndInitController, after which the next poll drops the thread reference and moves to
    /// End, returning 1 once more before End returns 0.
    /// </summary>
    void InitControllerManager(){
        //インプットデバイスの初期化
        Framework.Instance.GetControllerManager().Init();
        _state = State.EndInitController;
    }

    private State _state;
    private Thread _threadInitController;
    private enum State {
        None,
        WaitInitController,
        EndInitController,
        End,

        Error,
    }


}
