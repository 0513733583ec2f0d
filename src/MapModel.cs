/*
 * Builds the visible model of one maze from a MapSetting grid, then changes its look while the
 * game runs. Create stores the maze root and the colour setting, then starts a coroutine chain
 * (_Instantiate → MapBuild.Instantiate → _Create). That chain spawns pattern blocks, walls, masks,
 * breakable parts, ghost-path effects, jump lines and cookies under the ModelRoot containers,
 * merges the left, centre and right wall meshes, and sets IsDone at the end. The wall renderer
 * list, the break renderers and the cookie and jump dictionaries filled during that build are the
 * shared state that the public methods act on. Those methods swap materials, set _Alpha and
 * _ReverseColor through MaterialPropertyBlocks, and show or hide cookies and jump lines by grid
 * position; Destroy stops the coroutines and nulls that state.
 */
using UnityEngine;
using System.Collections;
using PCE2;
using PCE2.MapData;
using PCE2.Define;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ModelRoot must have its containers assigned before Create runs (Pattern, BreakPattern, Parts
/// Left/Center/Right/Apart, Combine, Floor, BackFloor, Cookie, Gimmick, Other), because every
/// spawned object is parented under one of them.
/// </summary>
[System.Serializable]
public class MapModel : MonoBehaviour
{
	//呼び出し用
	public PCE2.MapModel.MapModelData ModelRoot;

	/// <summary>
	/// 破壊迷路生成フラグ
	/// </summary>
	bool m_IsCreateBreak;
	/// <summary>
	/// 生成元
	/// </summary>
	GameObject m_Map = null;
	/// <summary>
	/// スカイボックス
	/// </summary>
	SkyboxController m_Skybox;
	/// <summary>
	/// 初期化用
	/// </summary>
	Coroutine m_CorInitialize = null;
	/// <summary>
	/// 生成用
	/// </summary>
	Coroutine m_CorInstantiate = null;
	/// <summary>
	/// 迷路生成用
	/// </summary>
	Coroutine m_CorBuild = null;
	/// <summary>
	/// クッキーの有無
	/// </summary>
	Dictionary<Vector2, GameObject> m_CookieList = new Dictionary<Vector2, GameObject>();
	/// <summary>
	/// クッキーの種別 
	/// </summary>
	Dictionary<Vector2, PCE2.CharacterModel.ObjectList> m_CookieTypeList = new Dictionary<Vector2, PCE2.CharacterModel.ObjectList>();
	/// <summary>
	/// ジャンプライン用
	/// </summary>
	Dictionary<Vector2, LineGraphics> m_JumpList = new Dictionary<Vector2, LineGraphics>();
	/// <summary>
	/// マテリアル設定
	/// </summary>
	MaterialPropertyBlock m_WallProperty;
	/// <summary>
	/// 床設定
	/// </summary>
	MaterialPropertyBlock m_FloorProperty;
	/// <summary>
	/// マテリアル設定を適用する床の基準値
	/// （０かつアルファ値１でないと、プロパティブロックが上げたアルファ値の基準ができないため）
	/// </summary>
	float m_FloorBaseAlpha = 1f;
	/// <summary>
	/// 壁レンダラー
	/// </summary>
	List<Renderer> m_WallRenderer = new List<Renderer>();
	/// <summary>
	/// 背面床用
	/// </summary>
	Renderer m_FloorRenderer = new Renderer();
	/// <summary>
	/// 破壊迷路
	/// </summary>
	Renderer[] m_BreakRenderer;
	/// <summary>
	/// 色設定
	/// </summary>
	MapColorSetting m_ColorSetting;
	/// <summary>
	/// 迷路色のインデックス
	/// </summary>
	int m_ColorIndex = 0;

	/// <summary>
	/// 迷路設定
	/// </summary>
	public MapSetting Setting { get; set; }

	/// <summary>
	/// 初期化用のルートを作成
	/// </summary>
	/// <param name="iMaze">生成した迷路</param>
	/// <param name="isBreak">破壊迷路生成フラグ</param>
	public void Create(GameObject iMaze, bool isBreak)
	{
		// After a build has finished, further Create calls are ignored. IsDone only turns true at
		// the end of _Instantiate, so this guard does nothing while a build is still running.
		if (IsDone)
		{
			return;
		}

		// This root is the object that the Position, Rotation and Scale setters move, that
		// PlayBreakEffect parents glows to, that RemakeCookie moves to the origin for a moment,
		// and that Destroy destroys.
		m_Map = iMaze;

		// The colour setting is fetched before the build starts because _Create reads its back
		// material, _BuildWall its back depth, and the material methods its variations.
		m_ColorSetting = Singleton<MapModelManager>.Instance.GetColorSetting();

		//初期化
		IsDone = false;

		// This flag must be set before the coroutine starts, since _Create and _BuildWall read it
		// to decide whether break parts are loaded and placed at all.
		m_IsCreateBreak = isBreak;

		//フレームワークが無いなら読み込まない
		if (SingletonMonoBehaviour<Framework>.IsInstance())
		{
			//スカイボックス
			m_Skybox = SingletonMonoBehaviour<Framework>.Instance.GetSkyboxController();
		}

		//マテリアル設定用
		m_WallProperty = new MaterialPropertyBlock();
		// Both property blocks exist from this point on. SetWallAlpha, SetFloorBaseAlpha and
		// SetReverseWall write into them, so those calls need Create to have run first.
		m_FloorProperty = new MaterialPropertyBlock();

		//初期化用
		m_CorInitialize = StartCoroutine(_Instantiate());
	}
	/// <summary>
	/// 削除
	/// </summary>
	public void Destroy()
	{
		// The coroutines are stopped first, so a build still in progress cannot go on adding
		// objects to the lists that are nulled below.
		if (m_CorInitialize != null)
		{
			StopCoroutine(m_CorInitialize);
		}
		m_CorInitialize = null;

		if (m_CorInstantiate != null)
		{
			StopCoroutine(m_CorInstantiate);
		}
		m_CorInstantiate = null;

		if (m_CorBuild != null)
		{
			StopCoroutine(m_CorBuild);
		}
		m_CorBuild = null;


		// The collections are cleared and then set to null. DestroyCookie and RemakeCookie check
		// for null, but the material, alpha and colour methods do not, so they cannot be used
		// after this point.
		m_WallRenderer.Clear();
		m_WallRenderer = null;

		m_CookieList.Clear();
		m_CookieList = null;

		m_CookieTypeList.Clear();
		m_CookieTypeList = null;

		m_JumpList.Clear();
		m_JumpList = null;

		m_WallProperty.Clear();
		m_WallProperty = null;

		m_FloorProperty.Clear();
		m_FloorProperty = null;

		// The floor container is destroyed directly, and the maze root only when it is set.
		Destroy(ModelRoot.m_Floor);
		if (m_Map != null)
		{
			Destroy(m_Map);
		}
		m_Map = null;

		// These lines only clear references; they do not destroy any objects themselves.
		ModelRoot.m_Wall = null;
		ModelRoot.m_Pattern = null;
		ModelRoot.m_Parts.m_Left = null;
		ModelRoot.m_Parts.m_Center = null;
		ModelRoot.m_Parts.m_Right = null;
		ModelRoot.m_Parts.m_Apart = null;
		ModelRoot.m_Other = null;
		ModelRoot.m_Gimmick = null;
		ModelRoot.m_Cookie = null;
		ModelRoot.m_Floor = null;
		ModelRoot.m_Combine = null;
		ModelRoot.m_BreakPattern = null;
		ModelRoot.m_BackFloor = null;

		Setting = null;
		m_FloorRenderer = null;
		m_ColorSetting = null;
	}

	/// <summary>
	/// 非表示にする(ゲーム起動時、クッキー、ゴースト、フロアを消す)
	/// </summary>
	public void Hide()
	{
		// Only the cookie, gimmick, other-effect and floor containers are deactivated; walls and
		// patterns stay visible. This reads ModelRoot, so it cannot be used after Destroy.
		ModelRoot.m_Cookie.SetActive(false);
		ModelRoot.m_Gimmick.SetActive(false);
		ModelRoot.m_Other.SetActive(false);
		ModelRoot.m_Floor.SetActive(false);
	}

	/// <summary>
	/// 暗幕モード用のマテリアルに変更する
	/// </summary>
	public void EnableAlphaMaterial()
	{
		//アルファ（暗幕）ステージのフラグを立てる
		IsAlpha = true;

		// With no colour variations there is nothing to index, but IsAlpha has already been set
		// above.
		if (m_ColorSetting.m_Variation.Count < 1)
		{
			return;
		}

		PCE2.MapModel.ColorVariation settings = m_ColorSetting.m_Variation[m_ColorIndex];

		// Renderers are chosen by name. A name containing "a_1_0" takes the variation's first
		// alpha material, a name containing "b_0" takes the shared side alpha material, and any
		// other renderer takes the second alpha material only when the variation has a second
		// front material; otherwise its material is left as it is.
		foreach (Renderer renderer in m_WallRenderer)
		{
			if (renderer.name.Contains("a_1_0") == true)
			{
				renderer.material = settings.m_AlphaMaterial1;
				continue;
			}
			if (renderer.name.Contains("b_0") == true)
			{
				renderer.material = m_ColorSetting.m_SideMaterial.m_AlphaMaterial;
				continue;
			}
			if (settings.m_FrontMaterial2 != null)
			{
				renderer.material = settings.m_AlphaMaterial2;
				continue;
			}
		}
	}

	/// <summary>
	/// 通常のマテリアルに変更する
	/// </summary>
	public void DisableAlphaMaterial()
	{
		//アルファ（暗幕）ステージのフラグを下ろす
		IsAlpha = false;

		// This mirrors EnableAlphaMaterial with the same name rules but restores the front
		// materials. SetWallColor relies on it to apply a newly chosen colour index.
		if (m_ColorSetting.m_Variation.Count < 1)
		{
			return;
		}

		PCE2.MapModel.ColorVariation settings = m_ColorSetting.m_Variation[m_ColorIndex];

		// The same order of name tests applies here, so a renderer whose name contains both
		// substrings is handled by the "a_1_0" branch.
		foreach (Renderer renderer in m_WallRenderer)
		{
			if (renderer.name.Contains("a_1_0") == true)
			{
				renderer.material = settings.m_FrontMaterial1;
				continue;
			}
			if (renderer.name.Contains("b_0") == true)
			{
				renderer.material = m_ColorSetting.m_SideMaterial.m_FrontMaterial;
				continue;
			}
			if (settings.m_FrontMaterial2 != null)
			{
				renderer.material = settings.m_FrontMaterial2;
				continue;
			}
		}
	}

	/// <summary>
	/// This property has a setter only. It does nothing before Create assigns m_Map and after
	/// Destroy clears it.
	/// </summary>
	public Vector3 Position
	{
		set
		{
			if (m_Map == null)
			{
				return;
			}

			m_Map.transform.localPosition = value;
		}
	}

	/// <summary>
	/// This property has a setter only and does nothing while m_Map is null; it sets the local
	/// rotation, not the world rotation.
	/// </summary>
	public Quaternion Rotation
	{
		set
		{
			if (m_Map == null)
			{
				return;
			}

			m_Map.transform.localRotation = value;
		}
	}

	/// <summary>
	/// This property has a setter only and does nothing while m_Map is null; it sets the local
	/// scale of the whole maze.
	/// </summary>
	public Vector3 Scale
	{
		set
		{
			if (m_Map == null)
			{
				return;
			}

			m_Map.transform.localScale = value;
		}
	}

	/// <summary>
	/// 壁の色を変更
	/// </summary>
	/// <param name="iColorIndex"></param>
	public void SetWallColor(int iColorIndex)
	{
		// An index at or past the variation count is ignored, and the current colour then stays in
		// place.
		if (iColorIndex >= m_ColorSetting.m_Variation.Count)
		{
			return;
		}

		//変更
		m_ColorIndex = iColorIndex;
		//アルファ変更を戻す
		DisableAlphaMaterial();

		//破壊迷路
		if (m_IsCreateBreak)
		{
			// The chosen variation supplies the first and second front materials, while the side
			// material is shared by all variations.
			PCE2.MapModel.ColorVariation settings = m_ColorSetting.m_Variation[m_ColorIndex];

			//破壊迷路用のマテリアル
			Material[] breakMaterial = {
				//外側
				settings.m_FrontMaterial2,
				//横
				m_ColorSetting.m_SideMaterial.m_FrontMaterial,
				//正面
				settings.m_FrontMaterial1};

			//簡易破壊迷路用のマテリアル
			Material[] breakMaterial2 = {
				settings.m_FrontMaterial1,
				m_ColorSetting.m_SideMaterial.m_FrontMaterial,
			};

			// m_BreakRenderer is only filled by _Combine when m_IsCreateBreak is true, so this
			// loop needs a finished break build. Each renderer's slot count picks the array: a
			// renderer with 3 material slots gets outer, side and front, and one with 2 slots gets
			// front and side.
			foreach (Renderer renderer in m_BreakRenderer)
			{
				if (renderer.materials.Length > 2)
				{
					renderer.materials = breakMaterial;
				}
				else
				{
					renderer.materials = breakMaterial2;
				}
			}
		}
	}

	/// <summary>
	/// 壁のアルファ値を変更
	/// </summary>
	/// <param name="iRate"></param>
	public void SetWallAlpha(float iRate)
	{
		// The rate is clamped to 0..1 and written as _Alpha to every wall renderer. The floor gets
		// the rate multiplied by the base set in SetFloorBaseAlpha; for example, base 0.5 and rate
		// 0.4 give a floor _Alpha of 0.2. The one block also carries any _ReverseColor set
		// earlier, so both values are applied together.
		iRate = Mathf.Clamp(iRate, 0f, 1f);

		//アルファ値を変える
		m_WallProperty.SetFloat("_Alpha", iRate);
		foreach (Renderer renderer in m_WallRenderer)
		{
			renderer.SetPropertyBlock(m_WallProperty);
		}

		//アルファ値を変える
		m_FloorProperty.SetFloat("_Alpha", m_FloorBaseAlpha * iRate);
		//アルファ値を変える
		m_FloorRenderer.SetPropertyBlock(m_FloorProperty);
	}

	/// <summary>
	/// 床のアルファ値を変更
	/// </summary>
	/// <param name="iRate"></param>
	public void SetFloorBaseAlpha(float iRate)
	{
		// Unlike SetWallAlpha, this value is not clamped. It is applied directly, and the next
		// SetWallAlpha call scales from it.
		m_FloorBaseAlpha = iRate;
		//アルファ値を変える
		m_FloorProperty.SetFloat("_Alpha", m_FloorBaseAlpha);

		//アルファ値を変える
		m_FloorRenderer.SetPropertyBlock(m_FloorProperty);
	}

	/// <summary>
	/// 反転値を変更
	/// </summary>
	/// <param name="iRate"></param>
	public void SetReverseWall(float iRate)
	{
		// The rate is clamped like the alpha. Because this shares m_WallProperty, the current
		// _Alpha is applied again along with the new reverse value.
		iRate = Mathf.Clamp(iRate, 0f, 1f);
		//反転値を変える
		m_WallProperty.SetFloat("_ReverseColor", iRate);
		foreach (Renderer renderer in m_WallRenderer)
		{
			renderer.SetPropertyBlock(m_WallProperty);
		}
	}

	/// <summary>
	/// ダメージをおったときの床を
	/// </summary>
	public void SetFloorAttack(PCE2.MapModel.DmgFxPattern iPattern)
	{
		// The pattern's enum value indexes the manager's damage-effect list. The instance goes
		// under the Other container on the Maze layer, and its animator plays at half speed.
		GameObject floorEffectObject = Singleton<MapModelManager>.Instance.GetDmgFxList()[(int)iPattern];
		GameObject go = Instantiate(floorEffectObject);
		go.transform.parent = ModelRoot.m_Other.transform;
		go.transform.localRotation = Quaternion.identity;
		go.layer = LayerMask.NameToLayer("Maze");
		//再生速度
		Animator anim = go.GetComponent<Animator>();
		anim.speed = 0.5f;

		//発光エフェクトList
		GameObject hikariPrefab = Singleton<MapModelManager>.Instance.GetEffectList()[(int)EffectModelManager.EffectList.FloorHikari];

		//近道ブロック読込用
		var blocks = Setting.m_BlockBuffer.Where(e => (e.m_Item == MapItem.PASS || e.m_Item == MapItem.PASS_GHOST));
		//リスト化する
		var blockList = blocks.Select(e => e.m_GridPos).ToArray();

		//近道ブロックにエフェクトを付ける
		for (int i = 0; i < 30; i++)
		{
			//ポジション読込
			Vector2 item = blockList[UnityEngine.Random.Range(0, blockList.Length - 1)];
			// Thirty glow effects are placed on cells picked at random from the PASS and
			// PASS_GHOST cells, so the same cell can be picked more than once. The grid x and y
			// become local x and y with z set to 0.
			var hikari = Instantiate(hikariPrefab);
			hikari.transform.parent = ModelRoot.m_Other.transform;
			hikari.transform.localPosition = new Vector3(item.x, item.y, 0f);
			hikari.layer = LayerMask.NameToLayer("Maze");
		}
	}

	/// <summary>
	/// 破壊パーツ用のオブジェクトを取得する
	/// </summary>
	/// <returns></returns>
	public List<GameObject> GetBreakParts()
	{
		// This collects the direct children of the pattern container and then those of the break
		// pattern container; deeper descendants are not included.
		List<GameObject> parts = new List<GameObject>();

		//通常
		foreach (Transform item in ModelRoot.m_Pattern.transform)
		{
			parts.Add(item.gameObject);
		}

		//変化
		foreach (Transform item in ModelRoot.m_BreakPattern.transform)
		{
			parts.Add(item.gameObject);
		}

		return parts;
	}

	/// <summary>
	/// 壊れ演出再生用
	/// </summary>
	public void PlayBreakEffect()
	{
		//発光エフェクトList
		GameObject hikariPrefab = Singleton<MapModelManager>.Instance.GetEffectList()[(int)EffectModelManager.EffectList.BreakHikari];

		//角ブロック読込用
		var blockList = Setting.m_BlockBuffer.
			Where(e => e.m_Item >= MapItem.RUC_WALL && e.m_Item <= MapItem.LDC_WALL).
			//リスト化する
			Select(e => (e.m_GridPos)).ToArray();

		//角ブロックにエフェクトを付ける
		for (int i = 0; i < blockList.Length; i++)
		{
			//ポジション読込
			var hikari = Instantiate(hikariPrefab);
			// One glow is placed on each cell whose item falls in the RUC_WALL..LDC_WALL range,
			// parented to the maze root. The Vector2 grid position becomes a local position with z
			// set to 0.
			hikari.transform.parent = m_Map.transform;
			hikari.transform.localPosition = blockList[i];
			hikari.layer = LayerMask.NameToLayer("Maze");
		}
	}

	/// <summary>
	/// ゴースト通路演出の表示非表示を切り替える
	/// </summary>
	/// <param name="isVisible"></param>
	public void SetVisibleGhostPass(bool isVisible)
	{
		// This toggles only the container, which _Create leaves hidden after the build; the
		// individual ghost-path effects keep their own state.
		ModelRoot.m_Gimmick.SetActive(isVisible);
	}

	/// <summary>
	/// ジャンプ台用のラインオブジェクトを取得する
	/// </summary>
	/// <param name="iPos">座標</param>
	/// <returns>無ければnull</returns>
	public LineGraphics GetJumpLine(Vector2 iPos)
	{
		// Lines are keyed by the exact grid position passed to _CreateJumpLine. A line that is
		// found is also activated, because it was created inactive.
		if (m_JumpList.ContainsKey(iPos) == false)
		{
			return null;
		}

		//見えるようにする
		m_JumpList[iPos].gameObject.SetActive(true);
		return m_JumpList[iPos];
	}

	/// <summary>
	/// 座標からクッキーの表示非表示を切り替える
	/// </summary>
	/// <param name="iPos"></param>
	/// <param name="isVisible"></param>
	public void SetVisibleCookie(Vector2 iPos, bool isVisible)
	{
		// A position with no cookie entry is ignored, so this can be called for any cell.
		if (m_CookieList.ContainsKey(iPos) == false)
		{
			return;
		}

		//表示非表示を切り替える
		m_CookieList[iPos].SetActive(isVisible);
	}

	/// <summary>
	/// クッキー全体の表示非表示を切り替える
	/// </summary>
	/// <param name="isVisible"></param>
	public void SetVisibleAllCookie(bool isVisible)
	{
		// The container follows isVisible, while each individual cookie is reactivated whatever
		// isVisible is, which undoes earlier DestroyCookie calls.
		ModelRoot.m_Cookie.SetActive(isVisible);

		foreach (var item in m_CookieList.Values)
		{
			item.SetActive(true);
		}
	}

	/// <summary>
	/// 指定したクッキーを非表示にする
	/// </summary>
	/// <param name="iPos"></param>
	public void DestroyCookie(Vector2 iPos)
	{
		// This returns without doing anything after Destroy has nulled the list, for unknown
		// positions, and for cookies that are already hidden.
		if (m_CookieList == null)
		{
			return;
		}

		// The cookie is deactivated rather than destroyed, so SetVisibleCookie or
		// SetVisibleAllCookie can show it again later.
		if (m_CookieList.ContainsKey(iPos) == false || m_CookieList[iPos].activeSelf == false)
		{
			return;
		}
		//非表示にする
		m_CookieList[iPos].SetActive(false);
	}

	/// <summary>
	/// クッキーリストから、クッキーを作る（依存しないように頑張る）
	/// </summary>
	public void RemakeCookie()
	{
		// Both dictionaries are needed, so this does nothing after Destroy.
		if (m_CookieList == null || m_CookieTypeList == null)
		{
			return;
		}

		// The object prefabs are indexed by the ObjectList value stored for each position.
		GameObject[] objList = Singleton<CharacterModelManager>.Instance.GetObjectList();

		//存在しているものをいったん削除する
		List<Vector2> keys = new List<Vector2>(m_CookieList.Keys);
		// The keys are copied into a list first, so the dictionary can be written while this loop
		// runs.
		foreach (var key in keys)
		{
			Destroy(m_CookieList[key]);
			m_CookieList[key] = null;
		}

		//親子ＣＯＯＫＩＥを片づけて、原点に作り直してから後で小道具を迷路の親に付ける
		Vector3 localPos = m_Map.transform.localPosition;
		Quaternion localRot = m_Map.transform.localRotation;

		m_Map.transform.localPosition = Vector3.zero;
		m_Map.transform.localRotation = Quaternion.identity;

		//ゲームオブジェクト
		GameObject prefab = null;
		GameObject instans = null;

		//クッキーを作る
		keys = new List<Vector2>(m_CookieTypeList.Keys);
		// Every recorded position gets a new cookie of its stored type, which replaces the
		// destroyed object in m_CookieList.
		foreach (var key in keys)
		{
			prefab = objList[(int)m_CookieTypeList[key]];
			//名前付けてポジション
			instans = Instantiate(prefab, key, Quaternion.identity) as GameObject;
			instans.name = prefab.name;
			//親はクッキーの親に位置づける
			instans.transform.parent = ModelRoot.m_Cookie.transform;
			//クッキーリストを作り直す
			m_CookieList[key] = instans;
		}

		//親子を向け直し
		m_Map.transform.localPosition = localPos;
		m_Map.transform.localRotation = localRot;
	}

	/// <summary>
	/// 迷路生成
	/// </summary>
	IEnumerator _Instantiate()
	{
		// Yielding a Coroutine waits for it to finish, so IsDone only turns true after
		// MapBuild.Instantiate, and through it _Create, has completed.
		MapBuild build = new MapBuild(this);
		m_CorInstantiate = StartCoroutine(build.Instantiate());

		yield return m_CorInstantiate;

		//終了
		IsDone = true;
	}

	/// <summary>
	/// 終了しているか
	/// </summary>
	public bool IsDone { get; private set; }
	/// <summary>
	/// アルファ（暗幕）ステージ
	/// </summary>
	public bool IsAlpha { get; private set; }

	/// <summary>
	/// 壁を隠すのに使うための距離
	/// </summary>
	private static readonly float TermGridX = 29f;
	/// <summary>
	/// TermGridY is compared by exact equality with an end cell's y in _CreateTerm, so it has to
	/// match the row used by the grid's edge cells.
	/// </summary>
	private static readonly float TermGridY = 15f;

	/// <summary>
	/// 配置する用
	/// </summary>
	private static readonly Quaternion[] RotDir =
			{
			Quaternion.Euler(0f, 0f, 0f),	//左向
			Quaternion.Euler(0f, 0f, 90f),	//上向
			Quaternion.Euler(0f, 0f, 180f),	//右向
			Quaternion.Euler(0f, 0f, 270f),	//下向		
			};

	/// <summary>
	/// Extensionで使うための鬱陶しさを解消
	/// </summary>
	private enum RotNum
	{
		/// <summary>
		/// Each value matches an RotDir index: k0 gives 0°, k90 gives 90°, k180 gives 180° and k270
		/// gives 270° about Z.
		/// </summary>
		k0,
		k90,
		k180,
		k270,
	}

	/// <summary>
	/// 迷路生成処理
	/// </summary>
	private class MapBuild
	{
		/// <summary>
		/// This back reference reaches the parent's ModelRoot, Setting, colour setting and the
		/// lists that the build fills; as a nested class, MapBuild can write the parent's private
		/// fields.
		/// </summary>
		private MapModel m_Parent;

		//生成用プレハブ
		private GameObject[] m_PartsPrefab;
		//破壊迷路用パーツプレハブ
		private GameObject[] m_BreakPartsPrefab;
		/// <summary>
		/// The prefab arrays are loaded in _Create and set back to null at its end, so the helper
		/// methods that read them only work during a build.
		/// </summary>
		private GameObject[] m_PatternPrefab;
		private GameObject[] m_MapObjectPrefab;
		private GameObject[] m_EffectPrefab;
		/// <summary>
		/// マスク用マップ
		/// </summary>
		private GameObject m_MaskPrefab;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MapBuild(MapModel iParent)
		{
			m_Parent = iParent;
		}

		/// <summary>
		/// コルーチン
		/// </summary>
		public IEnumerator Instantiate()
		{
			//呼び出しやすくするため
			m_Parent.m_FloorRenderer = m_Parent.ModelRoot.m_BackFloor;

			//迷路生成
			m_Parent.m_CorBuild = m_Parent.StartCoroutine(_Create());

			// The back floor renderer was cached just before this line so the colour and alpha
			// calls can reach it; this yield waits for _Create to finish.
			yield return m_Parent.m_CorBuild;
		}

		/// <summary>
		/// 生成用
		/// </summary>
		private IEnumerator _Create()
		{
			//基本ブロック
			m_PartsPrefab = Singleton<MapModelManager>.Instance.GetParsList();
			// The manager lists are fetched once per build, and the helpers below index into them
			// with enum values.
			m_MapObjectPrefab = Singleton<CharacterModelManager>.Instance.GetObjectList();
			m_EffectPrefab = Singleton<MapModelManager>.Instance.GetEffectList();

			//マスクプレハブ
			m_MaskPrefab = Singleton<MapModelManager>.Instance.GetMaskList()[(int)MapModelManager.MaskList.Floor];

			//ゴースト通路演出は非表示
			m_Parent.ModelRoot.m_Gimmick.SetActive(false);

			//背面フロア
			m_Parent.m_FloorRenderer.material = m_Parent.m_ColorSetting.m_BackMaterial;
			//破壊迷路生成
			if (m_Parent.m_IsCreateBreak)
			{
				// Break parts are loaded only for break mazes. Otherwise m_BreakPartsPrefab stays
				// null, and _BuildWall never calls the break helpers.
				m_BreakPartsPrefab = Singleton<MapModelManager>.Instance.GetBreakParsList();
			}

			//マスクは子オブジェクトを使う
			if (m_MaskPrefab != null)
			{
				// The mask prefab is replaced by its last child. If it has no children the result
				// is null, and then no mask corners are made.
				GameObject child = null;
				foreach (Transform item in m_MaskPrefab.transform)
				{
					child = item.gameObject;
				}

				m_MaskPrefab = child;
			}

			//パターン
			GameObject[] pattern = Singleton<MapModelManager>.Instance.GetPatternList();

			//種類分岐
			MapBlockTypeInfo[] typeBuffer = m_Parent.Setting.m_BlockTypeBuffer;
			// Type entries at or past BlockEnd are skipped. Each other entry spawns the pattern
			// prefab indexed by its type, at its grid position, under the pattern container.
			foreach (MapBlockTypeInfo type in typeBuffer)
			{
				//その他は生成しない
				if (type.m_Type >= MapConstans.MapType.BlockEnd)
				{
					continue;
				}

				GameObject prefab = pattern[(int)type.m_Type];
				GameObject go = UnityEngine.Object.Instantiate(prefab, type.m_GridPos, Quaternion.identity) as GameObject;
				go.name = prefab.name;
				go.transform.parent = m_Parent.ModelRoot.m_Pattern.transform;
			}

			//壁チェック
			_BuildWall();

			//メモリ開放
			m_PartsPrefab = null;
			// The prefab references are released here, so the helpers cannot be run again after
			// the build.
			m_MaskPrefab = null;
			m_MapObjectPrefab = null;
			m_EffectPrefab = null;
			m_BreakPartsPrefab = null;

			//破壊迷路は非表示
			m_Parent.ModelRoot.m_BreakPattern.SetActive(false);

			// All the work above happens within a single frame; the coroutine finishes after this
			// one yield.
			yield return null;
		}

		/// <summary>
		/// 壁を結合する
		/// </summary>
		private void _Combine()
		{
			var layer = LayerMask.NameToLayer("Maze");
			GameObject combine = null;
			PCE2.MapModel.MapModelData parent = m_Parent.ModelRoot;

			//結合してオブジェクトを作る
			var createOneObject = new Action<string, GameObject>((iName, iTarget) =>
			{
				// The children of each wall container are merged into one mesh named Left, Center
				// or Right and moved under the Combine container. The former parent of the merged
				// object is kept in combine and destroyed at the end, and a null result is logged
				// with the maze name.
				var obj = RuntimeMeshBatcher.CombineMeshes2(iTarget.transform, false, false, false, true, layer);
				if (obj != null)
				{
					obj.name = iName;
					combine = obj.transform.parent.gameObject;
					obj.transform.parent = parent.m_Combine.transform;
				}
				else
				{
					Debug.LogError("[" + m_Parent.m_Map.name + "] の " + iName + " がNullです");
				}
			}
			);

			//左,右,中央の壁の三つを結合する
			createOneObject.Invoke("Left", parent.m_Parts.m_Left);
			createOneObject.Invoke("Center", parent.m_Parts.m_Center);
			createOneObject.Invoke("Right", parent.m_Parts.m_Right);

			//影とライトを切る
			var mesh = m_Parent.ModelRoot.m_Combine.GetComponentsInChildren<MeshRenderer>();
			// No combined renderer casts or receives shadows or uses light or reflection probes,
			// and all draw in the Map sorting layer. Next, these renderers plus the pattern
			// renderers become the wall list that the material and alpha methods act on.
			foreach (var item in mesh)
			{
				item.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
				item.receiveShadows = false;
				item.useLightProbes = false;
				item.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
				item.sortingLayerName = "Map";
			}

			//設定準備完了
			m_Parent.m_WallRenderer.AddRange(parent.m_Combine.GetComponentsInChildren<Renderer>());
			//パターンも加える
			m_Parent.m_WallRenderer.AddRange(parent.m_Pattern.GetComponentsInChildren<Renderer>());

			//破壊迷路を設定リストに加える
			if (m_Parent.m_IsCreateBreak)
			{
				// The break renderers are captured here, while the break container is still
				// active; _Create hides it later, and GetComponentsInChildren skips inactive
				// children by default.
				m_Parent.m_BreakRenderer = m_Parent.ModelRoot.m_BreakPattern.GetComponentsInChildren<Renderer>();
			}

			//存在しているのを片づける
			parent.m_Parts.m_Apart.SetActive(false);

			// The separate parts are hidden under Apart. Only the last merged object's former
			// parent is held in combine.
			if (combine != null)
			{
				Destroy(combine);
			}
		}

		/// <summary>
		/// 壁を配置する
		/// </summary>
		private void _BuildWall()
		{
			//周辺チェック用
			MapItem[,] surround = new MapItem[3, 3];

			//設定読込
			MapBlockInfo[] buffer = m_Parent.Setting.m_BlockBuffer;
			// The buffer is a flat array read through GetDataFrom2D with the width. The loops
			// cover w×h cells, so the width and height must fit its length.
			int w = m_Parent.Setting.m_MapWidth;
			int h = m_Parent.Setting.m_MapHeight;
			MapBlockInfo info;

			//マスク用フロア
			if (m_Parent.Setting.m_MaskFloor != null)
			{
				// The mask floor is created at the world origin on the Floor layer under the Floor
				// container; a missing mask floor only logs a warning.
				GameObject go = UnityEngine.Object.Instantiate(m_Parent.Setting.m_MaskFloor) as GameObject;
				go.name = "MaskFloor";
				go.layer = LayerMask.NameToLayer("Floor");
				go.transform.position = Vector3.zero;
				go.transform.parent = m_Parent.ModelRoot.m_Floor.transform;
			}
			else
			{
				Debug.LogWarning(m_Parent.Setting.m_MapName + "の床面がnullです");
			}

			//周辺チェック用
			var check = new Action<int, int>((x, y) =>
																			{
																				// This fills surround with the 3×3 neighbourhood,
																				// indexed [column,row], where row 0 is y-1 and
																				// column 0 is x-1. At the grid edges the centre
																				// column or row is reused; for example, at x=0 the
																				// value l is 0, so surround[0,*] repeats the centre
																				// column.
																				int l = x - 1 < 0 ? 0 : x - 1;
																				int r = x + 1 >= w ? x : x + 1;
																				int u = y - 1 < 0 ? 0 : y - 1;
																				int d = y + 1 >= h ? y : y + 1;
																				surround[0, 0] = buffer.GetDataFrom2D(l, u, w).m_Item;
																				surround[1, 0] = buffer.GetDataFrom2D(x, u, w).m_Item;
																				surround[2, 0] = buffer.GetDataFrom2D(r, u, w).m_Item;
																				surround[0, 1] = buffer.GetDataFrom2D(l, y, w).m_Item;
																				surround[1, 1] = buffer.GetDataFrom2D(x, y, w).m_Item;
																				surround[2, 1] = buffer.GetDataFrom2D(r, y, w).m_Item;
																				surround[0, 2] = buffer.GetDataFrom2D(l, d, w).m_Item;
																				surround[1, 2] = buffer.GetDataFrom2D(x, d, w).m_Item;
																				surround[2, 2] = buffer.GetDataFrom2D(r, d, w).m_Item;
																			}
																		);

			//一つずつチェック
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					// Each cell goes through several separate checks: one wall-shape branch, the
					// mask-corner check, the break-part check, then ghost path or jump, then map
					// objects. surround is refreshed for this cell before each helper that reads
					// it.
					info = buffer.GetDataFrom2D(x, y, w);

					//端
					if (info.m_Item == MapItem.VTN_WALL || info.m_Item == MapItem.HTN_WALL)
					{
						// Cells at the end of a wall run go to _CreateTerm, which picks Term or
						// Term2 and a rotation from the neighbours.
						check.Invoke(x, y);
						_CreateTerm(info.m_Item, info.m_GridPos, surround);
					}
						//角
					else if (info.m_Item >= MapItem.RUC_WALL && info.m_Item <= MapItem.LDC_WALL)
					{
						check.Invoke(x, y);
						_CreateCorner(info.m_Item, info.m_GridPos, surround);

					}
						//辺
					else if (info.m_Item == MapItem.VER_WALL || info.m_Item == MapItem.HOR_WALL)
					{
						check.Invoke(x, y);
						_CreateWall(info.m_Item, info.m_GridPos, surround);
					}
						//破壊入口
					else if (info.m_Item >= MapItem.BRUCorner && info.m_Item <= MapItem.BLDCorner)
					{
						// Break corners share the normal corner builder, so a break maze gets both
						// a normal part here and, further down, a separate break part at the same
						// cell.
						check.Invoke(x, y);
						_CreateCorner(info.m_Item, info.m_GridPos, surround);
					}
						//破壊辺
					else if (info.m_Item == MapItem.BHorizon || info.m_Item == MapItem.BVertical ||
							info.m_Item == MapItem.BNothingH || info.m_Item == MapItem.BNothingV)
					{
						// The break straight walls and the "nothing" variants all get a normal
						// wall part, so the wall is complete even when the break pattern is
						// hidden.
						check.Invoke(x, y);
						_CreateWall(info.m_Item, info.m_GridPos, surround);
					}

					//マスク用の角
					bool isBreakRed = info.m_Item >= MapItem.BRUCorner && info.m_Item <= MapItem.BLDCorner;
					bool isRed = info.m_Item >= MapItem.RUC_WALL && info.m_Item <= MapItem.LDC_WALL;
					bool isInRed = info.m_Item >= MapItem.RUC_IN_WALL && info.m_Item <= MapItem.LDC_IN_WALL;
					if (isBreakRed || isRed || isInRed)
					{
						check.Invoke(x, y);
						_CreateMaskCorner(info.m_Item, info.m_GridPos, surround);
					}

					//破壊用迷路
					if (m_Parent.m_IsCreateBreak)
					{
						// The break parts go under BreakPattern only when the break flag is set;
						// the BNothing variants get no break part.
						if (info.m_Item >= MapItem.BRUCorner && info.m_Item <= MapItem.BLDCorner)
						{
							check.Invoke(x, y);
							_CreateBreakCorner(info.m_Item, info.m_GridPos, surround);
						}
						else if (info.m_Item == MapItem.BHorizon || info.m_Item == MapItem.BVertical)
						{
							check.Invoke(x, y);
							_CreateBreakWall(info.m_Item, info.m_GridPos, surround);
						}
					}

					//ゴースト通路
					if (info.m_Item == MapItem.PASS_GHOST)
					{
						// A ghost-path cell gets the ghost effect and skips the jump checks. Jump
						// start and end cells create lines keyed by their grid position.
						check.Invoke(x, y);
						_CreateGhostPass(info.m_Item, info.m_GridPos, surround);
					}
					//ジャンプライン作る
					else if (info.m_Gimmick == MapGimmick.SRT_JUMP)
					{
						_CreateJumpLine(info.m_GimmickId, true, info.m_GridPos);
					}
					else if (info.m_Gimmick == MapGimmick.END_JUMP)
					{
						_CreateJumpLine(info.m_GimmickId, false, info.m_GridPos);
					}

					//マップ上のオブジェクト配置
					if (info.m_Object >= MapConstans.MapCharacter.CharaStart)
					{
						// Map objects with values at or above CharaStart are handed to
						// _CreateMapObject, which only acts on cookies and fruit.
						_CreateMapObject(info.m_Object, info.m_GridPos);
					}
				}
			}

			//フロアの深度を設定
			m_Parent.ModelRoot.m_Floor.transform.position = new Vector3(0f, 0f, m_Parent.m_ColorSetting.m_BackDepth);

			//壁を結合
			_Combine();
		}

		/// <summary>
		/// パーツをインスタンス化
		/// </summary>
		/// <param name="iPrefab"></param>
		/// <param name="iPos"></param>
		/// <param name="iRot"></param>
		private void _InstantiateParts(GameObject iPrefab, Vector2 iPos, Quaternion iRot)
		{
			// Parts are tagged Combine and sorted by x into Right (x >= CenterBasePos), Left (x <=
			// -CenterBasePos) or Center, which become the three meshes _Combine merges. If
			// CenterBasePos were 10, x 12 would go right, x -10 left and x 3 to the centre.
			GameObject instans = UnityEngine.Object.Instantiate(iPrefab, iPos, iRot) as GameObject;
			instans.name = iPrefab.name;
			instans.tag = "Combine";
			//位置で左右中央に振り分ける
			if (iPos.x >= MapConstans.CenterBasePos)
			{
				instans.transform.parent = m_Parent.ModelRoot.m_Parts.m_Right.transform;
			}
			else if (iPos.x <= -(MapConstans.CenterBasePos))
			{
				instans.transform.parent = m_Parent.ModelRoot.m_Parts.m_Left.transform;
			}
			else
			{
				instans.transform.parent = m_Parent.ModelRoot.m_Parts.m_Center.transform;
			}
		}

		/// <summary>
		/// 壊れるパーツをインスタンス化
		/// </summary>
		/// <param name="iPrefab"></param>
		/// <param name="iPos"></param>
		/// <param name="iRot"></param>
		private void _InstantiateBreakParts(GameObject iPrefab, Vector2 iPos, Quaternion iRot)
		{
			// Break parts go under BreakPattern without being merged. That container is hidden
			// after the build, and SetWallColor recolours its renderers.
			GameObject instans = UnityEngine.Object.Instantiate(iPrefab, iPos, iRot) as GameObject;
			instans.name = iPrefab.name;
			instans.transform.parent = m_Parent.ModelRoot.m_BreakPattern.transform;
		}

		/// <summary>
		/// 端の配置
		/// </summary>
		/// <param name="iItem"></param>
		/// <param name="iPos"></param>
		/// <param name="iSurround"></param>
		private void _CreateTerm(MapItem iItem, Vector2 iPos, MapItem[,] iSurround)
		{
			// The default is Term with identity rotation; each branch below replaces the prefab,
			// the rotation, or both.
			GameObject instans = m_PartsPrefab[(int)MapModelManager.MapPartsWallList.Term];
			Quaternion rot = Quaternion.identity;

			// For a vertical end whose x-1 neighbour is a path, the piece is Term when y < 0 and
			// Term2 otherwise, turned 270° at y == TermGridY and 90° elsewhere. For example, y 15
			// gives Term2 at 270°. Without a path on that side, y == -TermGridY gives Term2 at
			// 90°, and any other y gives Term at 270°.
			if (iItem == MapItem.VTN_WALL)
			{
				if (iSurround[0, 1] == MapItem.PASS || iSurround[0, 1] == MapItem.PASS_GHOST)
				{
					instans = iPos.y < 0 ?
						m_PartsPrefab[(int)MapModelManager.MapPartsWallList.Term] : m_PartsPrefab[(int)MapModelManager.MapPartsWallList.Term2];

					if (iPos.y == TermGridY)
					{
						rot = RotDir[(int)RotNum.k270];
					}
					else
					{
						rot = RotDir[(int)RotNum.k90];
					}
				}
				else//パスじゃない
				{
					if (iPos.y == -TermGridY)
					{
						instans = m_PartsPrefab[(int)MapModelManager.MapPartsWallList.Term2];
						rot = RotDir[(int)RotNum.k90];
					}
					else
					{
						rot = RotDir[(int)RotNum.k270];
					}
				}
			}
			else
			{
				// For a horizontal end, a path at (x, y+1) decides the prefab. The left half (x <
				// 0) keeps identity rotation, while the right half is turned 180° with Term and
				// Term2 swapped.
				if (iPos.x < 0)
				{
					if (iSurround[1, 2] == MapItem.PASS || iSurround[1, 2] == MapItem.PASS_GHOST)
					{
						instans = m_PartsPrefab[(int)MapModelManager.MapPartsWallList.Term2];
					}
					else
					{
						instans = m_PartsPrefab[(int)MapModelManager.MapPartsWallList.Term];
					}
				}
				else
				{
					if (iSurround[1, 2] == MapItem.PASS || iSurround[1, 2] == MapItem.PASS_GHOST)
					{
						instans = m_PartsPrefab[(int)MapModelManager.MapPartsWallList.Term];
						rot = RotDir[(int)RotNum.k180];
					}
					else
					{
						instans = m_PartsPrefab[(int)MapModelManager.MapPartsWallList.Term2];
						rot = RotDir[(int)RotNum.k180];
					}
				}
			}

			if (instans != null)
			{
				_InstantiateParts(instans, iPos, rot);
			}
		}

		/// <summary>
		/// 角の配置
		/// </summary>
		/// <param name="iItem"></param>
		/// <param name="iPos"></param>
		/// <param name="iSurround"></param>
		private void _CreateCorner(MapItem iItem, Vector2 iPos, MapItem[,] iSurround)
		{
			// This starts from the Yellow corner with no rotation. Each case then chooses Yellow
			// or Red from the neighbours and sets a fixed rotation, and break corners follow the
			// same rules as normal corners.
			GameObject instans = m_PartsPrefab[(int)MapModelManager.MapPartsWallList.YellowCorner];
			Quaternion rot = Quaternion.identity;

			switch (iItem)
			{
					//右上
				case MapItem.RUC_WALL:
				case MapItem.BRUCorner:
					{
						// The result is Yellow only when (x-1, y-1) is a path, (x-1, y) is a
						// horizontal wall and (x, y-1) is a vertical wall; otherwise it is Red.
						// Either way the part is turned 270°.
						bool check0 = iSurround[0, 0] == MapItem.PASS || iSurround[0, 0] == MapItem.PASS_GHOST;
						bool check1 = iSurround[0, 1] == MapItem.HOR_WALL || iSurround[0, 1] == MapItem.BNothingH || iSurround[0, 1] == MapItem.BHorizon;
						bool check2 = iSurround[1, 0] == MapItem.VER_WALL || iSurround[1, 0] == MapItem.BNothingV || iSurround[1, 0] == MapItem.BVertical;

						if (check0 && check1 && check2)
						{
							instans = m_PartsPrefab[(int)MapModelManager.MapPartsWallList.YellowCorner];
						}
						else
						{
							instans = m_PartsPrefab[(int)MapModelManager.MapPartsWallList.RedCorner];
						}
						rot = RotDir[(int)RotNum.k270];
					}
					break;

					//右下
				case MapItem.RDC_WALL:
				case MapItem.BRDCorner:
					{
						// The result is Yellow when (x-1, y+1) is a path and (x, y+1) is a
						// vertical wall, otherwise Red, at 0°.
						bool check0 = iSurround[0, 2] == MapItem.PASS || iSurround[0, 2] == MapItem.PASS_GHOST;
						bool check2 = iSurround[1, 2] == MapItem.VER_WALL || iSurround[1, 2] == MapItem.BNothingV || iSurround[1, 2] == MapItem.BVertical;

						if (check0 && check2)
						{
							instans = m_PartsPrefab[(int)MapModelManager.MapPartsWallList.YellowCorner];
						}
						else
						{
							instans = m_PartsPrefab[(int)MapModelManager.MapPartsWallList.RedCorner];
						}
						rot = RotDir[(int)RotNum.k0];
					}
					break;

					//左上
				case MapItem.LUC_WALL:
				case MapItem.BLUCorner:
					{
						// The result is Red when (x-1, y+1) is a path and (x+1, y) is a horizontal
						// wall; otherwise the Yellow default from the top is kept. The part is
						// turned 180°.
						bool check0 = iSurround[0, 2] == MapItem.PASS || iSurround[0, 2] == MapItem.PASS_GHOST;
						bool check1 = iSurround[2, 1] == MapItem.HOR_WALL || iSurround[2, 1] == MapItem.BNothingH || iSurround[2, 1] == MapItem.BHorizon;
						if (check0 && check1)
						{
							instans = m_PartsPrefab[(int)MapModelManager.MapPartsWallList.RedCorner];
						}

						rot = RotDir[(int)RotNum.k180];
					}
					break;

					//左下
				case MapItem.LDC_WALL:
				case MapItem.BLDCorner:
					{
						// The result is Yellow when (x+1, y+1) is a path and (x, y+1) is a
						// vertical wall, otherwise Red, at 90°.
						bool check0 = iSurround[2, 2] == MapItem.PASS || iSurround[2, 2] == MapItem.PASS_GHOST;
						bool check2 = iSurround[1, 2] == MapItem.VER_WALL || iSurround[1, 2] == MapItem.BNothingV || iSurround[1, 2] == MapItem.BVertical;
						if (check0 && check2)
						{
							instans = m_PartsPrefab[(int)MapModelManager.MapPartsWallList.YellowCorner];
						}
						else
						{
							instans = m_PartsPrefab[(int)MapModelManager.MapPartsWallList.RedCorner];
						}

						rot = RotDir[(int)RotNum.k90];
					}
					break;
			}

			if (instans != null)
			{
				_InstantiateParts(instans, iPos, rot);
			}
		}

		/// <summary>
		/// マスク用角プレハブを作る
		/// </summary>
		/// <param name="iItem"></param>
		/// <param name="iPos"></param>
		/// <param name="iSurround"></param>
		private void _CreateMaskCorner(MapItem iItem, Vector2 iPos, MapItem[,] iSurround)
		{
			//画像だけだから大丈夫
			Quaternion rot = Quaternion.identity;
			// When isMake is true the mask is skipped. The neighbour tests mirror _CreateCorner's
			// but also accept inner walls, so a mask is placed exactly where the matching corner
			// test would pick the Yellow corner.
			bool isMake = false;

			switch (iItem)
			{
					//右上
				case MapItem.RUC_WALL:
				case MapItem.RUC_IN_WALL:
				case MapItem.BRUCorner:
					{
						bool n0 = iSurround[0, 0] == MapItem.PASS || iSurround[0, 0] == MapItem.PASS_GHOST;
						bool n1 = iSurround[0, 1] == MapItem.HOR_WALL || iSurround[0, 1] == MapItem.BNothingH || iSurround[0, 1] == MapItem.BHorizon || iSurround[0, 1] == MapItem.HOR_IN_WALL;
						bool n2 = iSurround[1, 0] == MapItem.VER_WALL || iSurround[1, 0] == MapItem.BNothingV || iSurround[1, 0] == MapItem.BVertical || iSurround[1, 0] == MapItem.VER_IN_WALL;

						if (n0 && n1 && n2)
						{

						}
						else
						{
							isMake = true;
						}

						rot = RotDir[(int)RotNum.k270];
					}
					break;

					//右下
				case MapItem.RDC_WALL:
				case MapItem.RDC_IN_WALL:
				case MapItem.BRDCorner:
					{
						bool n0 = iSurround[0, 2] == MapItem.PASS || iSurround[0, 2] == MapItem.PASS_GHOST;
						bool n2 = iSurround[1, 2] == MapItem.VER_WALL || iSurround[1, 2] == MapItem.BNothingV || iSurround[1, 2] == MapItem.BVertical || iSurround[1, 2] == MapItem.VER_IN_WALL;
						if (n0 && n2)
						{

						}
						else
						{
							isMake = true;
						}

						rot = RotDir[(int)RotNum.k0];
					}
					break;

					//左上
				case MapItem.LUC_WALL:
				case MapItem.LUC_IN_WALL:
				case MapItem.BLUCorner:
					{
						bool n0 = iSurround[0, 2] == MapItem.PASS || iSurround[0, 2] == MapItem.PASS_GHOST;
						bool n1 = iSurround[2, 1] == MapItem.HOR_WALL || iSurround[2, 1] == MapItem.BNothingH || iSurround[2, 1] == MapItem.BHorizon || iSurround[2, 1] == MapItem.HOR_IN_WALL;
						if (n0 && n1)
						{
							isMake = true;
						}

						rot = RotDir[(int)RotNum.k180];
					}
					break;

					//左下
				case MapItem.LDC_WALL:
				case MapItem.LDC_IN_WALL:
				case MapItem.BLDCorner:
					{
						bool n0 = iSurround[2, 2] == MapItem.PASS || iSurround[2, 2] == MapItem.PASS_GHOST;
						bool n2 = iSurround[1, 2] == MapItem.VER_WALL || iSurround[1, 2] == MapItem.BNothingV || iSurround[1, 2] == MapItem.BVertical || iSurround[1, 2] == MapItem.VER_IN_WALL;
						if (n0 && n2)
						{

						}
						else
						{
							isMake = true;
						}

						rot = RotDir[(int)RotNum.k90];
					}
					break;
			}

			//造る
			if (isMake == false && m_MaskPrefab != null)
			{
				// The mask uses the corner's position and rotation and goes under the Floor
				// container, so SetFloorBaseAlpha and the floor depth do not reach it through the
				// back floor renderer.
				GameObject instans = UnityEngine.Object.Instantiate(m_MaskPrefab, iPos, rot) as GameObject;
				instans.name = m_MaskPrefab.name;
				instans.transform.parent = m_Parent.ModelRoot.m_Floor.transform;
			}
		}

		/// <summary>
		/// 直線壁生成
		/// </summary>
		/// <param name="iItem"></param>
		/// <param name="iPos"></param>
		/// <param name="iSurround"></param>
		private void _CreateWall(MapItem iItem, Vector2 iPos, MapItem[,] iSurround)
		{
			// Vertical walls, including both break variants, use the Breakble part, turned 180°
			// when (x-1, y) is a path. Horizontal walls use Normal, turned 180° when (x, y+1) is a
			// path, a ghost path or a nest entrance.
			GameObject instans = null;
			Quaternion rot = Quaternion.identity;

			switch (iItem)
			{
					//縦破壊
				case MapItem.BNothingV:
				case MapItem.BVertical:
				//縦
				case MapItem.VER_WALL:
					{
						instans = m_PartsPrefab[(int)MapModelManager.MapPartsWallList.Breakble];

						if (iSurround[0, 1] == MapItem.PASS || iSurround[0, 1] == MapItem.PASS_GHOST)
						{
							rot = RotDir[(int)RotNum.k180];
						}
					}
					break;

					//横破壊
				case MapItem.BNothingH:
				case MapItem.BHorizon:
				//横
				case MapItem.HOR_WALL:
					{
						instans = m_PartsPrefab[(int)MapModelManager.MapPartsWallList.Normal];
						if (iSurround[1, 2] == MapItem.PASS || iSurround[1, 2] == MapItem.PASS_GHOST || iSurround[1, 2] == MapItem.NEST_ENTER)
						{
							rot = RotDir[(int)RotNum.k180];
						}
					}
					break;
			}

			if (instans != null)
			{
				_InstantiateParts(instans, iPos, rot);
			}
		}

		/// <summary>
		/// 角配置（破壊用）
		/// </summary>
		/// <param name="iItem"></param>
		/// <param name="iPos"></param>
		/// <param name="iSurround"></param>
		private void _CreateBreakCorner(MapItem iItem, Vector2 iPos, MapItem[,] iSurround)
		{
			// Each break corner uses the break Breakble part, with the same per-corner rotations
			// as _CreateCorner, under BreakPattern. A mask is also added under Floor at each break
			// corner whenever a mask prefab exists, in addition to any from _CreateMaskCorner.
			GameObject instans = m_BreakPartsPrefab[(int)MapModelManager.MapBreakPartsWallList.Breakble];
			Quaternion rot = Quaternion.identity;
			bool isMake = false;

			switch (iItem)
			{
				case MapItem.BRUCorner:
					rot = RotDir[(int)RotNum.k270];
					break;

				case MapItem.BRDCorner:
					rot = RotDir[(int)RotNum.k0];
					break;

				case MapItem.BLUCorner:
					rot = RotDir[(int)RotNum.k180];
					break;

				case MapItem.BLDCorner:
					rot = RotDir[(int)RotNum.k90];
					break;
			}

			if (instans != null)
			{
				_InstantiateBreakParts(instans, iPos, rot);
			}

			//配置
			if (isMake == false && m_MaskPrefab != null)
			{
				GameObject instans2 = UnityEngine.Object.Instantiate(m_MaskPrefab, iPos, rot) as GameObject;
				instans2.name = m_MaskPrefab.name;
				instans2.transform.parent = m_Parent.ModelRoot.m_Floor.transform;
			}
		}

		/// <summary>
		/// 直線壁配置（破壊用）
		/// </summary>
		/// <param name="iItem"></param>
		/// <param name="iPos"></param>
		/// <param name="iSurround"></param>
		private void _CreateBreakWall(MapItem iItem, Vector2 iPos, MapItem[,] iSurround)
		{
			// BVertical is turned 270° when (x-1, y) is a path and 90° otherwise. BHorizon is
			// turned 0° when (x, y+1) is a path and 180° otherwise.
			GameObject instans = null;
			Quaternion rot = Quaternion.identity;

			switch (iItem)
			{
					//縦
				case MapItem.BVertical:
					{
						instans = m_BreakPartsPrefab[(int)MapModelManager.MapBreakPartsWallList.Normal];

						if (iSurround[0, 1] == MapItem.PASS || iSurround[0, 1] == MapItem.PASS_GHOST)
						{
							rot = RotDir[(int)RotNum.k270];
						}
						else
						{
							rot = RotDir[(int)RotNum.k90];
						}
					}
					break;

					//横
				case MapItem.BHorizon:
					{
						instans = m_BreakPartsPrefab[(int)MapModelManager.MapBreakPartsWallList.Normal];
						if (iSurround[1, 2] == MapItem.PASS || iSurround[1, 2] == MapItem.PASS_GHOST)
						{
							rot = RotDir[(int)RotNum.k0];
						}
						else
						{
							rot = RotDir[(int)RotNum.k180];
						}
					}
					break;
			}

			if (instans != null)
			{
				_InstantiateBreakParts(instans, iPos, rot);
			}
		}

		/// <summary>
		/// ゴースト通路の演出を作る
		/// </summary>
		/// <param name="iItem"></param>
		/// <param name="iPos"></param>
		/// <param name="iSurround"></param>
		private void _CreateGhostPass(MapItem iItem, Vector2 iPos, MapItem[,] iSurround)
		{
			// One effect is chosen by testing shapes from the most ghost neighbours to the fewest,
			// returning at the first match: cross, three-way, corner, then straight. A cell that
			// matches none gets no effect.
			int type = -1;

			bool isSideNone = false;
			bool isSideNone2 = false;
			bool isSideNone3 = false;

			// The effect list is indexed by the CopianTips value. The effect goes under the
			// Gimmick container, which stays hidden until SetVisibleGhostPass shows it.
			var instantiate = new Action<int, RotNum>((iType, iRot) =>
																{
																	Quaternion rot = RotDir[(int)iRot];
																	var prefab = m_EffectPrefab[iType];
																	GameObject ins = UnityEngine.Object.Instantiate(prefab, iPos, rot) as GameObject;
																	ins.name = prefab.name;
																	ins.transform.parent = m_Parent.ModelRoot.m_Gimmick.transform;
																}
																);

			//十字パターン
			type = (int)CopianTips.Cross;

			//上下左右
			isSideNone = iSurround[0, 1] == MapItem.PASS_GHOST && iSurround[2, 1] == MapItem.PASS_GHOST;	//左右
			// A cross needs ghost paths at x-1, x+1, y-1 and y+1.
			isSideNone2 = iSurround[1, 0] == MapItem.PASS_GHOST && iSurround[1, 2] == MapItem.PASS_GHOST;	//上下

			if (isSideNone && isSideNone2)
			{
				instantiate.Invoke(type, RotNum.k0);
				return;
			}

			//三方向
			type = (int)CopianTips.Side3;

			//0
			isSideNone = iSurround[0, 1] == MapItem.PASS_GHOST && iSurround[2, 1] == MapItem.PASS_GHOST && iSurround[1, 2] == MapItem.PASS_GHOST;

			// Three-way shapes are tested in the order 0°, 90°, 180°, 270°, and each lists its
			// three ghost neighbours; for example, 0° means x-1, x+1 and y+1.
			if (isSideNone)
			{
				instantiate.Invoke(type, RotNum.k0);
				return;
			}

			//90
			isSideNone = iSurround[2, 1] == MapItem.PASS_GHOST && iSurround[1, 0] == MapItem.PASS_GHOST && iSurround[1, 2] == MapItem.PASS_GHOST;

			if (isSideNone)
			{
				instantiate.Invoke(type, RotNum.k90);
				return;
			}

			//180
			isSideNone = iSurround[0, 1] == MapItem.PASS_GHOST && iSurround[2, 1] == MapItem.PASS_GHOST && iSurround[1, 0] == MapItem.PASS_GHOST;

			if (isSideNone)
			{
				instantiate.Invoke(type, RotNum.k180);
				return;
			}

			//270
			isSideNone = iSurround[0, 1] == MapItem.PASS_GHOST && iSurround[1, 0] == MapItem.PASS_GHOST && iSurround[1, 2] == MapItem.PASS_GHOST;

			if (isSideNone)
			{
				instantiate.Invoke(type, RotNum.k270);
				return;
			}

			//角
			type = (int)CopianTips.Corner;

			// Corners map as follows: x-1 with y-1 gives 180°, x-1 with y+1 gives 270°, x+1 with
			// y-1 gives 90°, and x+1 with y+1 gives 0°.
			isSideNone = iSurround[0, 1] == MapItem.PASS_GHOST && iSurround[1, 0] == MapItem.PASS_GHOST;

			if (isSideNone)
			{
				instantiate.Invoke(type, RotNum.k180);
				return;
			}

			isSideNone = iSurround[0, 1] == MapItem.PASS_GHOST && iSurround[1, 2] == MapItem.PASS_GHOST;

			if (isSideNone)
			{
				instantiate.Invoke(type, RotNum.k270);
				return;
			}

			isSideNone = iSurround[2, 1] == MapItem.PASS_GHOST && iSurround[1, 0] == MapItem.PASS_GHOST;

			if (isSideNone)
			{
				instantiate.Invoke(type, RotNum.k90);
				return;
			}

			isSideNone = iSurround[2, 1] == MapItem.PASS_GHOST && iSurround[1, 2] == MapItem.PASS_GHOST;

			if (isSideNone)
			{
				instantiate.Invoke(type, RotNum.k0);
				return;
			}

			//横
			type = (int)CopianTips.Horizon;

			// The straight pieces also accept a plain PASS on one side, so a ghost path that meets
			// a normal path still gets a horizontal piece. Both straights use 0°, since they are
			// separate prefabs.
			isSideNone = iSurround[0, 1] == MapItem.PASS_GHOST && iSurround[2, 1] == MapItem.PASS_GHOST;
			isSideNone2 = iSurround[0, 1] == MapItem.PASS && iSurround[2, 1] == MapItem.PASS_GHOST;
			isSideNone3 = iSurround[0, 1] == MapItem.PASS_GHOST && iSurround[2, 1] == MapItem.PASS;

			if (isSideNone || isSideNone2 || isSideNone3)
			{
				instantiate.Invoke(type, RotNum.k0);
				return;
			}

			//縦
			type = (int)CopianTips.Vertical;
			// The vertical piece uses the same rule along y-1 and y+1, with at least one side a
			// ghost path and the other a ghost path or a plain path.
			isSideNone = iSurround[1, 0] == MapItem.PASS_GHOST && iSurround[1, 2] == MapItem.PASS_GHOST;
			isSideNone2 = iSurround[1, 0] == MapItem.PASS && iSurround[1, 2] == MapItem.PASS_GHOST;
			isSideNone3 = iSurround[1, 0] == MapItem.PASS_GHOST && iSurround[1, 2] == MapItem.PASS;

			if (isSideNone || isSideNone2 || isSideNone3)
			{
				instantiate.Invoke(type, RotNum.k0);
				return;
			}
		}

		/// <summary>
		/// ジャンプラインを作る
		/// </summary>
		/// <param name="iID"></param>
		/// <param name="isSrtJump">終了ジャンプ台ならfalse</param>
		/// <param name="iPos"></param>
		private void _CreateJumpLine(int iID, bool isSrtJump, Vector2 iPos)
		{
			// Start cells use JumpPoint and end cells use JumpEnd. The line is created at the
			// origin, named by its gimmick id, hidden, and later found through GetJumpLine.
			GameObject jumpPrefab = isSrtJump ? m_EffectPrefab[(int)EffectModelManager.EffectList.JumpPoint] :
				m_EffectPrefab[(int)EffectModelManager.EffectList.JumpEnd];

			GameObject jump = UnityEngine.Object.Instantiate(jumpPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			jump.name = "Jump(" + iID + ")";
			jump.transform.parent = m_Parent.ModelRoot.m_Other.transform;
			jump.SetActive(false);

			// The base marker sits on the cell itself, under Other, and is taken from the same
			// effect array by the MapConstans.MapEffectType.JumpBase index.
			GameObject base1 = UnityEngine.Object.Instantiate(m_EffectPrefab[(int)MapConstans.MapEffectType.JumpBase], iPos, Quaternion.identity) as GameObject;
			base1.name = "JumpBase(" + iID + ")";
			base1.transform.parent = m_Parent.ModelRoot.m_Other.transform;

			// Dictionary.Add throws on a duplicate key, so each grid position can hold only one
			// jump line.
			m_Parent.m_JumpList.Add(iPos, jump.GetComponent<LineGraphics>());
		}

		/// <summary>
		/// マップ上のオブジェクトを作成
		/// </summary>
		/// <param name="iItem">作るものの情報</param>
		/// <param name="iPos"></param>
		private void _CreateMapObject(MapCharacter iItem, Vector2 iPos)
		{
			//通常クッキー
			if (iItem == MapCharacter.ESA)
			{
				// Normal cookies are recorded in both dictionaries, so DestroyCookie,
				// SetVisibleCookie and RemakeCookie can find them by position; Add throws if two
				// objects share a position.
				PCE2.CharacterModel.ObjectList modelNo = PCE2.CharacterModel.ObjectList.Cookie;
				//必要なプレファブを読み込む
				GameObject prefab = m_MapObjectPrefab[(int)modelNo];

				GameObject cookie = UnityEngine.Object.Instantiate(prefab, iPos, Quaternion.identity) as GameObject;
				cookie.name = prefab.name;
				cookie.transform.parent = m_Parent.ModelRoot.m_Cookie.transform;
				//クッキーのリストを作る
				m_Parent.m_CookieList.Add(iPos, cookie);
				m_Parent.m_CookieTypeList.Add(iPos, modelNo);
			}
				//メガクッキー（バグの依存発生の可能性あり）
			else if (iItem == MapCharacter.ESA_EX)
			{
				// ESA_EX stores the same Cookie model number, so RemakeCookie rebuilds it as an
				// ordinary cookie model.
				PCE2.CharacterModel.ObjectList modelNo = PCE2.CharacterModel.ObjectList.Cookie;
				//必要なプレファブを読み込む
				GameObject prefab = m_MapObjectPrefab[(int)modelNo];

				GameObject cookie = UnityEngine.Object.Instantiate(prefab, iPos, Quaternion.identity) as GameObject;
				cookie.name = prefab.name;
				cookie.transform.parent = m_Parent.ModelRoot.m_Cookie.transform;
				//クッキーのリストを作る
				m_Parent.m_CookieList.Add(iPos, cookie);
				m_Parent.m_CookieTypeList.Add(iPos, modelNo);
			}
				//フルーツ作成
			else if (iItem == MapCharacter.FRUIT)
			{
				// Fruit is an effect under Other and is not kept in any dictionary, so the cookie
				// methods do not affect it.
				GameObject prefab = m_EffectPrefab[(int)EffectModelManager.EffectList.Fruit];
				GameObject effecet = UnityEngine.Object.Instantiate(prefab, iPos, Quaternion.identity) as GameObject;
				effecet.transform.parent = m_Parent.ModelRoot.m_Other.transform;
			}
		}
	}
}
