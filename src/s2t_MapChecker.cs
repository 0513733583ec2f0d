/// <summary>
/// 開発用マップシーンのプログラム.
/// </summary>
using UnityEngine;
using UnityEngine.UI;
using PCE2.CharacterModel;
using PCE2.BossModel;
using PCE2.Map;
using PCE2.Control;

public class s2t_MapChecker : MonoBehaviour
{
	string					m_CurrentSkin		= "a";			// スキン識別文字.
	bool					m_IsChangeSkin		= false;		// スキンチェンジフラグ.
																
	bool					m_IsLoading			= false;		// ロード中かどうかのフラグ.
																
	bool					m_IsUnloading		= false;		// アンロード中のフラグ.
																
	bool					m_IsChangeFlag		= false;		// フラグを切り替えるためだけのフラグ.

	bool					m_IsAlpha			= false;		// アルファ値を変更したかどうかのフラグ.

	bool					m_IsDestory			= false;		// 壁の破壊ギミックを発現しているかどうかのフラグ.

	bool					m_IsChangeColor		= false;		// 色の変更準備をしておくフラグ.

	bool					m_IsUnloadSkin		= false;		// スキンをアンロードしたかのフラグ.

	int						m_ColorIndex		= 0;		// 色違いモデルのインデックス.

	MapModel				m_Model				= null;		// サンプルで生成したマップのモデル.
															
	float					m_Slider			= 0;			// Unityのスライダー.

	MapSetting				m_Asset				= null;		// マップ設定.

	BreakPartsController	m_Controller		= null;		// 壁に適用するコントローラー.

	/// <summary>
	/// Created and activated in Start; Update calls it only after the load gate passes.
	/// </summary>
	ControllerManager m_Manager = null;        // コントローラーマネージャー
	public GameObject		m_Holder		= null;
	
	void Start()
	{
		m_Manager = new ControllerManager();
		m_Manager.SetActiveController(true);

		//------------------------------------------------------------
		// マネージャー群を作成する.
		//------------------------------------------------------------
		// リソースマネージャー
		SingletonMonoBehaviour<ResourcesManager>.Instance.LoadManifest();

		// 静的情報マネージャー.
		Singleton<StaticManager>.Create();
		Singleton<StaticManager>.Instance.Load();
		// Loads asynchronously. The _RegisterMap callback fills m_Asset, which Update later passes
		// to Register.
		Singleton<StaticManager>.Instance.LoadAsset(_RegisterMap, new string[] { "map_0101" });	// マップ.

		// マップモデルマネージャー.
		Singleton<MapModelManager>.Create();
		Singleton<MapModelManager>.Instance.LoadMapSkin("a");
		Singleton<MapModelManager>.Instance.LoadTunnelSkin("a");

		// キャラクターモデルマネージャー
		Singleton<CharacterModelManager>.Create();
		Singleton<CharacterModelManager>.Instance.LoadSkin("a");
	}

	void OnDestroy()
	{
		Singleton<StaticManager>.Destroy();
		Singleton<CharacterModelManager>.Destroy();
		Singleton<MapModelManager>.Destroy();
	}

	void Update()
	{
		// While a map unload is in progress, each frame only polls the manager until it finishes.
		if(m_IsUnloading)
		{
			if(!Singleton<MapModelManager>.Instance.IsUnloadingMap())
			{
				m_IsUnloading = false;
			}
			return;
		}

		// スキンチェンジ検知.
		if(m_IsChangeSkin && !m_IsUnloading && !m_IsLoading)
		{
			Singleton<MapModelManager>.Instance.LoadMapSkin(m_CurrentSkin);
		}

		// ロードされているかどうかをチェック.
		m_IsLoading = (!Singleton<StaticManager>.Instance.IsLoaded()
						|| !Singleton<CharacterModelManager>.Instance.IsLoaded()
						|| !Singleton<MapModelManager>.Instance.IsLoadedMap());

		// && binds tighter than ||. m_IsUnloading is already false here because of the early
		// return above, so m_IsUnloadSkin alone lets a frame through while loading.
		if(m_IsLoading && !m_IsUnloadSkin || m_IsUnloading)
		{
			return;
		}

		m_Manager.Update();

		if(m_IsChangeSkin)
		{
			// Runs once per skin change after loading completes: it sets the break flag, registers
			// a new model from m_Asset, clears the request and arms the color change starting at
			// index 0.
			Singleton<MapModelManager>.Instance.IsBreakMap = m_IsDestory;
			SingletonMonoBehaviour<LightManager>.Instance.SetupGameLight();
			m_Model = Singleton<MapModelManager>.Instance.Register(m_Asset);
			m_IsChangeSkin = false;
			m_IsChangeColor = true;	// ここを有効にすると色が瞬時に切り替わる.
			m_ColorIndex = 0;
		}

		// コントローラーをアップデート.
		if(m_Controller != null)
		{
			m_Controller.Update();
		}
	}

	/// <summary>
	/// マップ登録
	/// </summary>
	void _RegisterMap(LoadAssetData def)
	{
		// Callback target for StaticManager.LoadAsset; stores the setting only, and registration
		// happens later in Update.
		m_Asset		= def.GetAsset<MapSetting>("map_0101");
	}
}
