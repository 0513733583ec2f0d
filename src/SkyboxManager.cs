/*
 * Loads the shared skybox materials once when the singleton starts, then, for each request, loads
 * a per-type setting asset, builds a new SkyboxTextureMixer and hands it to the caller through a
 * callback. GenerateSkybox runs one request at a time by using _isInitializing, and it disposes
 * the previous mixer and setting asset before it starts the new load. Update drives the mixer only
 * after both the common parts and the settings have finished loading, and it passes the part
 * objects to the mixer first. The mixer asks this MonoBehaviour to run its playback coroutines
 * through Play.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PCE2.Define;

public class SkyboxManager : SingletonMonoBehaviour<SkyboxManager>
{
    /// <summary>
    /// Keys for _skyboxPartObjects, which PartObjectCallback fills from the common asset bundle.
    /// </summary>
    public enum SkyboxPartObjects
    {
        ShakeMaterial = 0,
        TextureMixMaterial,
    }

    private SkyboxTextureMixer _skyboxTextureMixer;
    private LoadAssetDefine _skyboxPartDefines = null;
    private LoadAssetDefine _skyboxSettingDefine = null;

    private Dictionary<SkyboxPartObjects, UnityEngine.Object> _skyboxPartObjects = null;

    private bool _isLoaded = false;
    private bool _isInitializing = false;

    /// <summary>
    /// Gives no result directly: the callback is called first with null, then with the new
    /// controller once its setting asset has finished loading.
    /// </summary>
    public void GetController(string assetType, Action<SkyboxController> setSkyboxController, bool isInGame)
    {
        StartCoroutine(GenerateSkybox(assetType, setSkyboxController, isInGame));
    }

    /// <summary>
    /// Unloads only assets that have finished loading and are not already unloading or unloaded; it
    /// does not wait for the unload and leaves the mixer and flags unchanged.
    /// </summary>
    public void AllAssetDispose()
    {
        //パラメーターの破棄
        if (_skyboxSettingDefine != null)
        {
            if (_skyboxSettingDefine.IsDone && !_skyboxSettingDefine.IsUnloading && !_skyboxSettingDefine.IsUnloaded)
            {
                SingletonMonoBehaviour<ResourcesManager>.Instance.UnloadAsset(_skyboxSettingDefine);
            }
        }

        //アセットバンドルの破棄
        if (_skyboxPartDefines != null)
        {
            if (_skyboxPartDefines.IsDone && !_skyboxPartDefines.IsUnloading && !_skyboxPartDefines.IsUnloaded)
            {
                SingletonMonoBehaviour<ResourcesManager>.Instance.UnloadAsset(_skyboxPartDefines);
            }
        }
    }

    private System.Collections.IEnumerator GenerateSkybox(string assetType, Action<SkyboxController> setSkyboxController, bool isInGame)
    {
        //初期化の呼び出し中なら実行しない
        setSkyboxController(null);
        // A second request waits here until the running one clears the flag, so only one mixer is
        // built at a time.
        while (_isInitializing)
        {
            yield return null;
        }

        _isInitializing = true;

        //初期化処理
        if (_skyboxTextureMixer != null)
        {
            bool isDisposed = false;
            // Dispose is a coroutine that reports completion through its callback, so waiting here
            // keeps the old mixer's teardown from overlapping the new mixer.
            StartCoroutine(_skyboxTextureMixer.Dispose(v => isDisposed = v));
            while (!isDisposed)
            {
                yield return null;
            }
            _skyboxTextureMixer = null;

            // Clearing _isLoaded stops Update from driving the new mixer until both loads report
            // done again.
            _isLoaded = false;
        }

        _skyboxTextureMixer = new SkyboxTextureMixer(isInGame);

        // Lets the mixer start its playback coroutines on this MonoBehaviour.
        _skyboxTextureMixer.PlayAction = Play;

        //パラメーターの破棄
        if (_skyboxSettingDefine != null)
        {
            if (_skyboxSettingDefine.IsDone && !_skyboxSettingDefine.IsUnloading && !_skyboxSettingDefine.IsUnloaded)
            {
                SingletonMonoBehaviour<ResourcesManager>.Instance.UnloadAsset(_skyboxSettingDefine);
                // Waiting here means the old setting asset is fully unloaded before the new
                // setting load begins.
                while(!_skyboxSettingDefine.IsUnloaded)
                {
                    yield return null;
                }
            }
        }

        _skyboxSettingDefine = new LoadAssetDefine(SettingCallback, AssetBundleConstans.SkyboxMenuAssetBundleName + assetType, "SkyboxSetting");
        SingletonMonoBehaviour<ResourcesManager>.Instance.LoadAssetAsync(_skyboxSettingDefine, false);

        yield return null;

        //読み込みが終わるまで待つ
        while (!_skyboxSettingDefine.IsDone) yield return null;
        setSkyboxController(_skyboxTextureMixer);
        _isInitializing = false;
    }

    private void Update()
    {
        if (_isLoaded)
        {
            _skyboxTextureMixer.Update();
        }
        else
        {
            // The part dictionary is assigned to the mixer here, once per mixer, before that
            // mixer's first Update call.
            if (!_isInitializing && _skyboxPartDefines != null && _skyboxPartDefines.IsDone && _skyboxSettingDefine != null && _skyboxSettingDefine.IsDone)
            {
                _isLoaded = true;

                _skyboxTextureMixer.SkyboxPartObjects = _skyboxPartObjects;
                _skyboxTextureMixer.Update();
            }
        }
    }

    private void Play(Func<bool, System.Collections.IEnumerator> PlayFunc, bool isLoop)
    {
        StartCoroutine(PlayFunc(isLoop));
    }

    private void SettingCallback(LoadAssetData def)
    {
        _skyboxTextureMixer.SkyboxParam = def.GetAsset<SkyboxSettingParam>("SkyboxSetting");
    }
    private void PartObjectCallback(LoadAssetData def)
    {
        // Dictionary.Add throws on a duplicate key, so this callback can run only once for each
        // dictionary that OnInitialize creates.
        _skyboxPartObjects.Add(SkyboxPartObjects.ShakeMaterial, def.GetAsset("ShakeMaterial"));
        _skyboxPartObjects.Add(SkyboxPartObjects.TextureMixMaterial, def.GetAsset("TextureMixMaterial"));
    }

    #region Debug
    public void DebugSwitchEnable()
    {
    }
    #endregion

    #region SingletonBase

    public override void OnInitialize()
    {
        _skyboxTextureMixer = null;
        _skyboxSettingDefine = null;
        _isLoaded = false;

        _skyboxPartObjects = new Dictionary<SkyboxPartObjects, UnityEngine.Object>();
        _skyboxPartDefines = new LoadAssetDefine(PartObjectCallback, AssetBundleConstans.SkyboxCommonAssetBundleName, "ShakeMaterial", "TextureMixMaterial");
        SingletonMonoBehaviour<ResourcesManager>.Instance.LoadAssetAsync(_skyboxPartDefines, false);
    }

    public override void OnFinalize()
    {
        _skyboxTextureMixer.OnFinalize();
        // Drops only the references; asset unloading is done by AllAssetDispose.
        _skyboxPartObjects.Clear();
        _skyboxPartObjects = null;
        _skyboxTextureMixer = null;
        _skyboxSettingDefine = null;
        _skyboxPartDefines = null;
    }

    #endregion
}
