/*
 * Abstract base for in-game UI parts. It holds the mono behaviour, canvas and controller, and
 * tracks whether map assets, character assets and prefab settings have been applied. Each public
 * Set method runs its virtual hook only while its flag is false, then sets the flag; the matching
 * UnloadNotify method clears it again. Subclasses use helpers to find components by path under the
 * canvas and to move material alpha in one direction.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ゲーム中UI
/// </summary>
public abstract class IngameGUIDisplay
{
	public abstract void Update();
	public abstract void OnDestroy();
    public abstract void SetAlphaAllObject(float alpha, bool toEnable);

    protected abstract void SetIsDraw(bool isDraw);
	protected IngameGUIDisplay(MonoBehaviour mono, Canvas canvas, DisplayGame.Controll controll)
	{
        _mono = mono;
        _canvas = canvas;
        _controll = controll;
        // All three flags start false, so a new part counts as unloaded until the Set methods are
        // called.
        UnloadNotifyMapAssets();
        UnloadNotifyCharaAssets();
        UnloadNotifyPrefab();
    }

    protected bool IsLoadedMapAssets
    {
        get
        {
            return _isLoadedMapAssets;
        }
    }

    protected bool IsLoadedCharaAssets
    {
        get
        {
            return _isLoadedCharaAssets;
        }
    }

    protected bool IsLoadedPrefab
    {
        get
        {
            return _isLoadedPrefab;
        }
    }

    /// <summary>
    /// The names form a child path from the canvas root: ("HiScoreDisplay", "Rank") finds a child
    /// and then its child, and returns that node's T. If any step is missing, the result is
    /// default(T).
    /// </summary>
    protected T FindComponentInObject<T>(params string[] nodeNames)
    {

        int namesLength = nodeNames.Length;
        Transform node = _canvas.gameObject.transform;
        T ret = default(T);
        for (int i = 0; i < namesLength; i++)
        {
            node = node.FindChild(nodeNames[i]);
            if (node == null)
                break;

            if (i >= namesLength - 1)
                ret = node.GetComponent<T>();
        }
        return ret;
    }

    /// <summary>
    /// Alpha only moves in the requested direction: when enabling, it is raised if below the
    /// target, otherwise lowered if above it. Repeated fade calls therefore never reverse a fade,
    /// and the RGB is always written as white.
    /// </summary>
    protected void SetAlpha<T>(T colorObject, float alpha, bool toEnable) where T : Graphic
    {
        if (toEnable)
        {
            if (colorObject.material.GetColor("_Color").a < alpha)
                colorObject.material.SetColor("_Color", new Color(1, 1, 1, alpha));
        }
        else
        {
            if (colorObject.material.GetColor("_Color").a > alpha)
                colorObject.material.SetColor("_Color", new Color(1, 1, 1, alpha));
        }
    }

    public void SetMapAssets(MapDependentSettingParam def)
    {
        // If the hook throws, the exception is swallowed and the flag stays false, so a later call
        // tries again.
        try
        {
            if (!_isLoadedMapAssets)
                SetMapAssetsInternal(def);
        }
        catch (Exception)
        {
            return;
        }

        // This is also reached when the assets were already loaded, and the flag simply stays
        // true.
        _isLoadedMapAssets = true;
    }

    public void SetCharaAssets(CharaDependentSettingParam def)
    {
        try
        {
            if (!_isLoadedCharaAssets)
                SetCharaAssetsInternal(def);
        }
        catch (Exception)
        {
            return;
        }

        _isLoadedCharaAssets = true;
    }

    public void SetPrefab(InGameUIPrefabsSettingParam def)
    {
        try
        {
            if (!_isLoadedPrefab)
                SetPrefabInternal(def);
        }
        catch (Exception)
        {
            return;
        }

        _isLoadedPrefab = true;
    }

    public void UnloadNotifyMapAssets()
    {
        _isLoadedMapAssets = false;
    }

    public void UnloadNotifyCharaAssets()
    {
        _isLoadedCharaAssets = false;
    }

    public void UnloadNotifyPrefab()
    {
        _isLoadedPrefab = false;
    }

    protected virtual void SetMapAssetsInternal(MapDependentSettingParam def)
    {
    }

    protected virtual void SetCharaAssetsInternal(CharaDependentSettingParam def)
    {
    }

    protected virtual void SetPrefabInternal(InGameUIPrefabsSettingParam def)
    {
    }

    protected MonoBehaviour _mono;
	protected Canvas _canvas;
	protected DisplayGame.Controll _controll;
    private bool _isLoadedMapAssets;
    private bool _isLoadedCharaAssets;
    private bool _isLoadedPrefab;
}
