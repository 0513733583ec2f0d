/*
 * Loads one boss skin asset bundle and its boss prefab through ResourcesManager, then instantiates
 * a single BossModel from that prefab. LoadSkin creates a bundle define and an asset define and
 * keeps them in fields. IsLoaded polls both defines, Register builds the model once the prefab is
 * available, and Update ticks that model. UnloadSkin releases the bundle and destroys the model. A
 * new skin can only be loaded after the previous bundle define reports unloaded.
 */
using UnityEngine;
using PCE2;
using PCE2.Define;

public class BossModelManager : Singleton<BossModelManager> {

	private LoadAssetBundleDefine m_Define;

	private LoadAssetDefine m_Asset;

	private BossModel m_Model = null;

	private string m_NowSkinName = string.Empty;

	public void Terminate()
	{
		if (m_Model != null) m_Model.Destroy();
		m_Model = null;
	}

	public void Reset()
	{
		if (m_Model != null) m_Model.Destroy ();
		m_Model = null;
	}

	public void LoadSkin(string iSkinName)
	{
		if (m_Define != null &&	//定義リストにファイルがあるのに
		   !m_Define.IsUnloaded) //アンロードされていない場合
		{
			DebugLog.LogWarning(LogLevel.Level0, "既にアセットバンドルが読み込まれています");
			return;
		}

		// m_Asset must be cleared here, because _LoadAsset refuses to start while it still holds
		// the previous skin's define.
		m_Asset = null;
		m_Define = null;
		m_NowSkinName = iSkinName;
		m_Define = new LoadAssetBundleDefine(AssetBundleConstans.BossAssetBundleName + iSkinName);
		ResourcesManager.Instance.LoadAssetBundle(m_Define);

		_LoadAsset();
	}

	public void UnloadSkin()
	{
		// Unloading is refused while the bundle load is pending, since IsDone only becomes true
		// when the bundle define is notified.
		if (m_Define == null || !m_Define.IsDone)
		{
			DebugLog.LogWarning(LogLevel.Level0, "スキンが読み込まれていません");
			return;
		}

		ResourcesManager.Instance.UnloadAssetBundle(m_Define);
		Reset ();
	}

	public bool IsLoaded()
	{
		if (m_Define == null || m_Asset == null)
		{
			DebugLog.LogWarning(LogLevel.Level0, "アセットが定義されていません");
			return false;
		}

		return m_Define.IsDone && m_Asset.IsDone;
	}

	public bool IsUnloading()
	{
		if (m_Define == null) return false;
		return m_Define.IsUnloading;
	}

	public bool IsUnloaded()
	{
		if (m_Define == null) return true;
		return m_Define.IsUnloaded;
	}

	private void _LoadAsset()
	{
		if (m_Asset != null)
		{
			DebugLog.LogWarning(LogLevel.Level0, "既にアセットが読み込まれています");
			return;
		}
		m_Asset = null;

		var BundleName = AssetBundleConstans.BossAssetBundleName + m_NowSkinName;
		m_Asset = new LoadAssetDefine(BundleName,
		                           AssetBundleConstans.BossPrefabName);
		ResourcesManager.Instance.LoadAssetAsync(m_Asset);
	}

	public void Update()
	{
		if (m_Model != null) m_Model.Update(0);
	}

	/// <summary>
	/// Only one model is kept, so repeat calls return the existing one. Call this only after
	/// IsLoaded is true, because AssetData is assigned once every requested asset has been
	/// notified.
	/// </summary>
	public BossModel Register(int iId)
	{
		if (m_Model != null) return m_Model;

		var obj = m_Asset.AssetData.GetAsset<GameObject>(AssetBundleConstans.BossPrefabName);
		if (obj == null) 
		{
			DebugLog.LogError("ボスモデルが読み込まれていないか、存在しません");
			return null;
		}

		var player = GameObject.Instantiate(obj);
		// Copying the prefab name keeps the instance from carrying Unity's "(Clone)" suffix.
		player.name = obj.name;

		m_Model = new BossModel();
		m_Model.Instantiate(player, null, false, 0, 0);

		return m_Model;
	}

	public void UnregisterAll()
	{
		if (m_Model != null) m_Model.Destroy();
		m_Model = null;
	}
}
