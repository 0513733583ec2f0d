/*
 * A singleton MonoBehaviour that defines a State enum naming boot, loading, save and replay, skin
 * change, framework teardown and ranking steps. It also holds an initialized flag and a list of
 * states. In the code shown, BeginState and EndState leave _stateList untouched, and Update,
 * DestroyDisplay and SetObjectNameList take no action. Only CreateDisplay acts: as a coroutine it
 * waits one frame and then deactivates the component's GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameVersionDisplay : SingletonMonoBehaviour<GameVersionDisplay>
{
    // 状態
    public enum State
    {
        /// <summary>
        /// None is the value 0, which an unset State field holds.
        /// </summary>
        None,

        InitBoot,
        TargetInitializer,
        LoadStaticAssets,
        LoadTextData,
        InitUIResource,
        InitStaticEffect,
        InitSkyBox,
        InitRenderTexture,
        InitSound,
        LoadAnimationIcon,
        CreateSACourseSelect,
        LoadSaveData,
        LoadReplayData,
        DeleteSaveData,
        DeleteReplayData,
        SaveSaveData,
        SaveReplayData,
        UnloadMapSetting,
        LoadMapSetting,
        LoadGameUI,

        /// Skin /////////////
        ChangeSkin_Maze,
        /// <summary>
        /// Skin-change steps, one per part of the game that a skin covers.
        /// </summary>
        ChangeSkin_BG,
        ChangeSkin_Chara,
        ChangeSkin_Boss,
        ChangeSkin_SE,
        ChangeSkin_Tunnel,
        ////////////////////

        UploadRanking,

        /// <summary>
        /// Teardown steps, each named after a framework subsystem.
        /// </summary>
        GameFW_Term_DisplayGame,
        GameFW_Term_DisableInGameCamera,
        GameFW_Term_EffectGenerator,
        GameFW_Term_EffectResource,
        GameFW_Term_CharaModelManager,
        GameFW_Term_CameraManager,
        GameFW_Term_EndAdvClearFireworks,
        GameFW_Term_GameObjectController,
        GameFW_Term_MapFramework,
        GameFW_Term_LightManager,
        GameFW_Term_EndCallback,

        /// <summary>
        /// Each ranking request has a PreCheck, the request itself and a PostCheck; the rank and
        /// replay groups add outcome values after these.
        /// </summary>
        Ranking_GetMyRankData_PreCheck,
        Ranking_GetMyRankData,
        Ranking_GetMyRankData_PostCheck,

        Ranking_RequestRankData_PreCheck,
        Ranking_RequestRankData,
        Ranking_RequestRankData_PostCheck,
        Ranking_RequestRankData_Nobody,

        Ranking_RequestReplayData_PreCheck,
        Ranking_RequestReplayData,
        Ranking_RequestReplayData_PostCheck,
        Ranking_RequestReplayData_NetworkError,
        Ranking_RequestReplayData_VersionError
    }

    // フィールド
    private bool                _bInitialized = false;  // 初期化済み?
    /// <summary>
    /// A list, so more than one State can be held at the same time.
    /// </summary>
    private List<State>         _stateList = new List<State>();  // 現在の状態

    /// <summary>
    /// The private constructor keeps code outside the class from calling new on it.
    /// </summary>
    private GameVersionDisplay()
    {}

    // ステートの開始
    public void BeginState(State state)
    {
    }

    // ステートの終了
    public void EndState(State state)
    {
    }

    // 更新
    void Update()
    {
    }

    // 表示
    public IEnumerator CreateDisplay()
    {
        // Yielding null delays the deactivation by one frame.
        yield return null;
        // An inactive GameObject also stops Unity from calling this component's Update.
        gameObject.SetActive(false);
    }

    // 破棄
    public void DestroyDisplay()
    {
    }

    public void SetObjectNameList()
    {}
}
