/*
 * Debug component that starts SteamAPI in Init, logging success or failure and carrying on either
 * way, then creates a GameStateController starting at StateGameLoading and advances it in
 * UpdateObject.
 */
using UnityEngine;
using PCE2;
using Steamworks;

/** デバックスクリプト。一時的にこのクラスを組み込んでデバックする */
public class debug : debugBase {

    public GameStateController _stateController;

    public debug():base() {
    }

    override protected void Init() {
        if(SteamAPI.Init()) {
            Debug.Log("SteamAPI.Init succeed\n");
        }
        else {
            Debug.Log("SteamAPI.Init failure\n");
        }

        _stateController = new GameStateController(typeof(StateGameLoading));
    }

    override protected void UpdateObject() {
        _stateController.Update();
    }
}
