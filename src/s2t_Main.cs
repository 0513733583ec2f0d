/// <summary>
/// 開発用メインシーンのプログラム.
/// </summary>
using UnityEngine;
using PCE2.CharacterModel;
using PCE2.BossModel;
using PCE2.Map;
using PCE2.Pacman.Animation;
using PCE2.Ghost.Animation;
using PCE2.Model.Animation;

public class s2t_Main : MonoBehaviour
{
	/// <summary>
	/// Must have a MeshFilter and a MeshRenderer, because Start copies both to m_CompCube.
	/// </summary>
	public GameObject	m_MoveCube	= null;		
	/// <summary>
	/// Running x of the moving cube; _MoveCube adds 0.5 times m_Dir to it each frame.
	/// </summary>
	float				m_PosX		= 0;		

	/// <summary>
	/// Receives new MeshFilter and MeshRenderer components in Start.
	/// </summary>
	public GameObject	m_CompCube = null;

	public UnityEngine.UI.Text		m_Text;

	// スキンチェンジ
	bool m_IsChangeSkin		= false;	// スキンチェンジフラグ.
	
	bool	m_IsVisibleInWall	= false;	

	// キャラクター関係.
	private MapModel		map0101;
	private MapModel		map0102;

	private LoadAssetDefine	defMap0101;
	private LoadAssetDefine	defMap0102;

	private MapSetting		setMap0101;
	private MapSetting		setMap0102;

	private PacmanModel		pacman;
	private GhostModel		ghost;
	private int				pattern = 0;
	private bool			wakeup = false;
	private bool			isjump = false;
	private int				patterncnt = 60;
	
	/// <summary>
	/// The resource manifest loads first, then each manager is created and told to load. Update
	/// polls IsLoaded on all of them before using any, so these loads need not finish within Start.
	/// </summary>
	void Start()
	{
		SingletonMonoBehaviour<ResourcesManager>.Instance.LoadManifest();

		Singleton<StaticManager>.Create();
		Singleton<StaticManager>.Instance.Load();

		Singleton<BossModelManager>.Create();
		// Every skin loader takes the first entry of its skin table.
		Singleton<BossModelManager>.Instance.LoadSkin(AssetBundleSkinName.Boss.SkinTable[0]);

		Singleton<CharacterModelManager>.Create();
		Singleton<CharacterModelManager>.Instance.LoadSkin(AssetBundleSkinName.Character.SkinTable[0]);

		Singleton<MapModelManager>.Create();
		Singleton<MapModelManager>.Instance.LoadMapSkin(AssetBundleSkinName.Map.SkinTable[0]);

		Singleton<FontManager>.Create();
		Singleton<FontManager>.Instance.Load();

		MeshFilter meshFilter = m_MoveCube.GetComponent<MeshFilter>();
		MeshRenderer meshRenderer = m_MoveCube.GetComponent<MeshRenderer>();
		
		// 動かないほうのキューブを作成してメッシュをアタッチ.
		var compMeshFilter = m_CompCube.AddComponent<MeshFilter>();
		// Uses sharedMesh and sharedMaterials, so the static cube references the same mesh and
		// material assets instead of per-object instances.
		compMeshFilter.sharedMesh = meshFilter.sharedMesh;

		// 動かないほうのキューブにマテリアルをアタッチ.
		var compMeshRenderer = m_CompCube.AddComponent<MeshRenderer>();
		compMeshRenderer.sharedMaterials = meshRenderer.sharedMaterials;

		//暗号化したバイナリを読み込む
		byte[] aData = System.IO.File.ReadAllBytes("AssetBundles/bin/bin");
		
		// 読み込んだファイルサイズ分、メモリ領域を確保する
		System.IntPtr data = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(
			System.Runtime.InteropServices.Marshal.SizeOf(typeof(int)) * aData.Length);
		
		// 読み込んだデータをコピーする
		System.Runtime.InteropServices.Marshal.Copy(aData, 0, data, aData.Length);
		
		// C関数を呼んで暗号化する
		Encrypt(data, aData.Length);	

		// Encrypt receives only a pointer and a length, so its result is read back from the
		// unmanaged buffer into b. Decrypt then works on that same buffer, and c takes a copy of
		// its result before the buffer is freed.
		byte[] b = new byte[aData.Length];
		System.Runtime.InteropServices.Marshal.Copy(data, b, 0, aData.Length);
		
		// C関数を呼んで複合化する
		Decrypt(data, aData.Length);	
		byte[] c = new byte[aData.Length];
		System.Runtime.InteropServices.Marshal.Copy(data, c, 0, aData.Length);
		
		//メモリの解放
		System.Runtime.InteropServices.Marshal.FreeCoTaskMem(data);
	}

	/// <summary>
	/// Destroys the StaticManager, CharacterModelManager and MapModelManager singletons created in
	/// Start.
	/// </summary>
	void OnDestroy()
	{
		Singleton<StaticManager>.Destroy();
		Singleton<CharacterModelManager>.Destroy();
		Singleton<MapModelManager>.Destroy();
	}

	void Update()
	{
		// Runs before the load gate, so the cube keeps moving while managers are still loading.
		_MoveCube();

		// All five managers must report loaded; until then nothing below runs.
		if(!Singleton<StaticManager>.Instance.IsLoaded()			||
			!Singleton<CharacterModelManager>.Instance.IsLoaded()	||
			!Singleton<MapModelManager>.Instance.IsLoadedMap()		||
			!Singleton<BossModelManager>.Instance.IsLoaded()		||
			!Singleton<FontManager>.Instance.IsLoaded())
		{
			return;
		}

		Singleton<BossModelManager>.Instance.Update();
		Singleton<CharacterModelManager>.Instance.Update();

		// Cycles the walk pattern 0, 1, 2, 0 and so on, switching about every 60 frames. Once B
		// sets isjump, the cycling stops.
		if (pacman != null && !isjump)
        {
			pacman.SetWalkPattern( pattern );
			if ( patterncnt == 0 )
            {
				// Increments first and wraps at 3. For example, pattern 2 becomes 3, fails the < 3
				// test and is set to 0.
				pattern = (pattern += 1) < 3 ? pattern : 0;
				patterncnt = 60;
            }
			patterncnt--;
		}

		// KeyDown fires once per press and switches the model to 3D before starting the jump
		// action.
		if (pacman != null && Input.GetKeyDown(KeyCode.B))
        {
			pacman.SetMode( CharaMode.Mode3D );
			pacman.SetAction(PacmanActionList.Jump);
			isjump = true;
		}

		// GetKey repeats while the key is held, so the action is set again every frame. The same
		// A, S, D and F keys also drive the Pacman model below.
		GhostModel cGhost = Singleton<CharacterModelManager>.Instance.GetModel<GhostModel>(1002);
		if ( cGhost != null )
		{
			if( Input.GetKey(KeyCode.A) )		cGhost.SetAction(GhostActionList.WakeUp);
			if( Input.GetKey(KeyCode.S) )		cGhost.SetCommonAction(GhostCommonActionList.Angry_01);
			if( Input.GetKey(KeyCode.D) )		cGhost.SetGeneralAction(GeneralActionList.BossDemo_01);
			if( Input.GetKey(KeyCode.F) )		cGhost.SetMoveMapAction(MoveMapActionList.SmallMoveMap_01);
		}

		PacmanModel cPacman = Singleton<CharacterModelManager>.Instance.GetModel<PacmanModel>(1000);
		if ( cPacman != null )
		{
			if( Input.GetKey(KeyCode.A) )		cPacman.SetAction(PacmanActionList.Die);
			if( Input.GetKey(KeyCode.S) )		cPacman.SetCommonAction(PacmanCommonActionList.LargeBomJump_01);
			if( Input.GetKey(KeyCode.D) )		cPacman.SetGeneralAction(GeneralActionList.BossDemo_01);
			if( Input.GetKey(KeyCode.F) )		cPacman.SetMoveMapAction(MoveMapActionList.SmallMoveMap_01);
		}



		// ランダムなマップ.
		if( map0101 != null && map0101.IsDone )
		{
			// map0101 は、POSを固定.
			map0101.Position = new Vector3(0, 0, -10 );

			// While Up is held, y grows by 0.01 per frame and is passed to SetReverseWall. For
			// example, 100 frames of holding gives 1.0.
			if ( Input.GetKey( KeyCode.UpArrow ) )
			{
				rotMap0101.x += 1;		
				rotMap0101.y += 0.01f;
				map0101.SetReverseWall( rotMap0101.y );
			}

			map0101.SetVisibleGhostPass( true );
		}

		if( map0102 != null && map0102.IsDone )
		{
			// map0102 は、POSを固定.
			map0102.Position = new Vector3(0, 0, 10);
		}
	}

	/// <summary>
	/// 動くほうのQubeを動かす.
	/// </summary>
	void _MoveCube()
	{
		// Direction flips when the cube reaches ±10. From 0, twenty steps of 0.5 reach 10, and the
		// next frame turns it back.
		if( m_MoveCube.transform.position.x <= -10 )
		{
			m_Dir = 1;
		}
		else if( m_MoveCube.transform.position.x >= 10 )
		{
			m_Dir = -1;
		}

		m_PosX += 0.5f * m_Dir;
		m_MoveCube.transform.localPosition = new Vector3(m_PosX, 10, 0);
	}

	private float	m_Dir		= 1;

	private Vector3	rotMap0101	= Vector3.zero;

	/// <summary>
	/// マップ登録
	/// </summary>
	void _RegisterMap(LoadAssetData def)
	{
		// Registers both map settings and keeps the returned models, which Update positions at z =
		// -10 and z = 10 once each reports IsDone.
		MapSetting setPrefab1		= def.GetAsset<MapSetting>("map_0101");
		MapSetting setPrefab2		= def.GetAsset<MapSetting>("map_0102");
		MapModel map1	= Singleton<MapModelManager>.Instance.Register(setPrefab1);
		MapModel map2 = Singleton<MapModelManager>.Instance.Register(setPrefab2);

		map0101	= map1;
		map0102	= map2;
	}

	/// <summary>
	/// Both native entry points take the buffer pointer and its byte count and return nothing.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("Cryptography", EntryPoint = "Encrypt")]
	// C++のメソッドと同じになるように宣言
	private static extern void Encrypt(System.IntPtr iData, int iSize);	
	[System.Runtime.InteropServices.DllImport("Cryptography", EntryPoint = "Decrypt")]
	// C++のメソッドと同じになるように宣言
	private static extern void Decrypt(System.IntPtr iData, int iSize);	
}
