/*
 * Tracks asset bundles by name through three tables: reads in progress (m_DownloadList), in-memory
 * creation (m_CreatedList) and finished bundles with reference counts (m_LoadedAssetBundles), with
 * failures kept in m_DownloadError. Load methods start the read of a bundle, remapped to its best
 * variant unless it is the manifest, and on a fresh non-manifest load the reads of every
 * dependency the manifest lists; all but LoadAssetBundle then queue an operation object. Download
 * must be called repeatedly: each call passes finished reads through the native Decrypt, starts
 * creation, moves created bundles to the loaded table and ticks the queued operations. Unloading
 * decrements counts and releases the dependencies recorded at load time.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using PCE2;

// ロード済みのアセットバンドルデータ
public class LoadedAssetBundle
{
	public AssetBundle	m_AssetBundle;
	/// <summary>
	/// Starts at 1 for the request that created the entry; repeat requests add to it, and the
	/// bundle is unloaded when _UnloadAssetBundleInternal brings it to 0.
	/// </summary>
	public int			m_ReferencedCount;

	public LoadedAssetBundle(AssetBundle assetBundle)
	{
		m_AssetBundle = assetBundle;
		m_ReferencedCount = 1;
	}
}

// AssetBundleの管理マネージャー
public static class AssetBundleManager
{
	//============================================================================
	// 暗号化
	//============================================================================
	[DllImport("Cryptography")]
	private static extern void Decrypt(IntPtr iData, Int32 iSize);

    
	/// <summary>
	/// Used by the parameterless LoadAssetBundleManifest overload.
	/// </summary>
	public static string            ManifestName { get; set; }
	/// <summary>
	/// Joined directly before each bundle name when its read starts, so it must end with a
	/// separator; SetAssetBundleLocalDirectory supplies one.
	/// </summary>
	public static string            BaseDownloadURL { get; set; }
	/// <summary>
	/// Order sets priority in RemapVariantName: index 0 wins over index 1, and so on.
	/// </summary>
	public static string[]          ActiveVariants { get; set; }

	/// <summary>
	/// Readable only inside this class but assignable from outside; non-manifest loads log an error
	/// and return while it is null.
	/// </summary>
	public static AssetBundleManifest AssetBundleManifestObject
	{
		private get; set;
	}
	public static bool              IsLoadedManifest { get; set; }


	/// <summary>
	/// Keyed by the remapped bundle name; an entry exists only after creation succeeded in
	/// Download.
	/// </summary>
	private static Dictionary<string, LoadedAssetBundle>            m_LoadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();
	/// <summary>
	/// Entries leave this table in Download, either into m_CreatedList once the read is done or
	/// into m_DownloadError.
	/// </summary>
	private static Dictionary<string, WWW>                          m_DownloadList = new Dictionary<string, WWW>();
	/// <summary>
	/// Counts repeat requests made while a bundle was still being read or created, keyed by bundle
	/// name.
	/// </summary>
	private static Dictionary<string, int>                          m_PendingReferences = new Dictionary<string, int>();

	private static Dictionary<string, AssetBundleCreateRequest>     m_CreatedList = new Dictionary<string, AssetBundleCreateRequest>();

	/// <summary>
	/// A fresh load of the same name removes its old entry, so a failed bundle can be retried.
	/// </summary>
	private static Dictionary<string, string>                       m_DownloadError = new Dictionary<string, string>();

	/// <summary>
	/// Ticked by Download; an operation stays here until its Update returns false.
	/// </summary>
	private static List<AssetBundleLoadOperationBase>               m_InProgressOperations = new List<AssetBundleLoadOperationBase>();
	/// <summary>
	/// Holds lists only for bundles whose fresh load found dependencies. The unload that releases
	/// that bundle, or finds it not loaded, removes its entry.
	/// </summary>
	private static Dictionary<string, string[]>                     m_Dependencies = new Dictionary<string, string[]>();

	// Terminate
	public static void	Terminate()
	{
		// All seven tables are cleared and set to null; bundles in the loaded table are dropped
		// without calling Unload on them.
		m_LoadedAssetBundles.Clear();
		m_LoadedAssetBundles = null;

		m_DownloadList.Clear();
		m_DownloadList = null;

		m_PendingReferences.Clear();
		m_PendingReferences = null;

		m_DownloadError.Clear();
		m_DownloadError = null;

		m_CreatedList.Clear();
		m_CreatedList = null;

		m_InProgressOperations.Clear();
		m_InProgressOperations = null;

		m_Dependencies.Clear();
		m_Dependencies = null;
	}

	// Variantsをセットする
	public static void  SetVariants(params string[] iVariants)
	{
		// params lets callers list variants in priority order, e.g. SetVariants("hd", "sd")
		// prefers hd.
		ActiveVariants = iVariants;
	}

	// 再生時のアセットバンドル場所をセット
	public static void	SetAssetBundleLocalDirectory(string iRelativePath)
	{
		BaseDownloadURL = _GetStreamingAssetsPath() + "/" + iRelativePath + "/";
	}

	// 指定したアセットがロードされているか
	public static LoadedAssetBundle    GetLoadedAssetBundle(string iAssetBundleName, out string iErrorLog)
	{
		// まずダウンロードに問題がなかったか確認
		if(m_DownloadError.TryGetValue(iAssetBundleName, out iErrorLog))
		{
			// An error recorded for the bundle itself wins over any loaded entry; iErrorLog
			// carries the message here and is null on the other null returns below.
			return  null;
		}

		// ロードされているアセットバンドルを確認
		LoadedAssetBundle   ret_bundle = null;
		m_LoadedAssetBundles.TryGetValue(iAssetBundleName, out ret_bundle);
		if(ret_bundle == null)
		{
			return  null;
		}

		// 依存関係のアセットがすべてロードされているか確認する
		string[]   dependencies = null;
		// Only bundles whose fresh load found dependencies have an entry; while a listed
		// dependency is still being read or created, the bundle reports as not loaded so callers
		// keep polling.
		if(m_Dependencies.TryGetValue(iAssetBundleName, out dependencies))
		{
			// 依存関係のアセットがロード不可ならばnullを返却する
			foreach(var dependency in dependencies)
			{
				// ロード中に依存関係でエラーが発生した場合
				if(m_DownloadError.TryGetValue(dependency, out iErrorLog))
				{
					return  ret_bundle;
				}

				// 認識していない依存関係のアセットがあった場合
				LoadedAssetBundle   bundle = null;
				m_LoadedAssetBundles.TryGetValue(dependency, out bundle);
				if(bundle == null)
				{
					return  null;
				}
			}
		}

		// 指定のアセットと、アセットが持つ依存関係アセットの登録を確認できた
		// ロードされているアセットバンドルを返却
		return  ret_bundle;
	}

	// 最適なバリアントを探す
	public static string   RemapVariantName(string iAssetBundleName)
	{
		// 登録済みアセットバンドルの一覧
		string[]  array_all_asset_bundle = new string[0];
		// Manifest names carry their variant after a dot, e.g. "stage.hd"; only the part before
		// the first dot is compared, so "stage" and "stage.sd" as input match the same candidates.
		array_all_asset_bundle = AssetBundleManifestObject.GetAllAssetBundlesWithVariant();

		// 一致しているか
		string[]		split_file_name = iAssetBundleName.Split('.');

		// バリアント優先度
		int		high_vairiant = int.MaxValue;
		// Stays -1 when no variant candidate matches, in which case the input name is returned
		// unchanged.
		int		vairiant_index = -1;

		// 登録されている一覧から、最良のバリアントを選択して使用
		for(int i = 0; i < array_all_asset_bundle.Length; i++)
		{
			// バンドル名を解体し、バリアントかどうか見極める
			//	例：「アセットバンドル名.バリアント名」
			string[]	array_name = array_all_asset_bundle[i].Split('.');

			// アセットバンドル名が一致していなければ認識しない
			if(array_name[0] != split_file_name[0])
			{
				continue;
			}

			// A manifest name with no dot is never chosen here; the input is then returned as
			// given unless a variant of the same base exists.
			if(array_name.Length < 2)
			{
				continue;
			}

			// バリアント付きか確認する
			int		priority = System.Array.IndexOf(ActiveVariants, array_name[1]);

			// 一致しなければそのまま保存
			if(priority == -1)
			{
				// An unlisted variant ranks below every listed one but above none found. Example:
				// ActiveVariants {"hd","sd"} with candidates "stage.sd" then "stage.hd" gives
				// priorities 1 then 0, so "stage.hd" is returned; a lone "stage.xx" gets
				// int.MaxValue - 1 and is still returned.
				priority = int.MaxValue - 1;
			}

			// 優先順位を比べて最適のバリアントで更新していく
			if(priority < high_vairiant)
			{
				// The strict comparison keeps the first candidate on a tie.
				high_vairiant = priority;
				vairiant_index = i;
			}
		}

		// バリアントなしのアセットバンドルが発見された場合
		if(high_vairiant == int.MaxValue - 1)
		{
			// Reached only when the best candidate's variant is missing from ActiveVariants, so
			// vairiant_index is set here.
			DebugLog.LogWarning(LogLevel.Level0, "バリアントのないアセットバンドルが、バリアント付きアセットバンドルに含まれています ： " + array_all_asset_bundle[vairiant_index]);
		}

		// 見つけたインデックスのアセットファイル名を保存
		if(vairiant_index != -1)
		{
			return  array_all_asset_bundle[vairiant_index];
		}

		// バリアントが登録されていないので、そのまま名前を返却す
		return  iAssetBundleName;
	}

	// ストリーミングアセットのパスを取得
	private static string	_GetStreamingAssetsPath()
	{
		return  Application.streamingAssetsPath;
	}

	// 指定したアセットバンドルマニフェストをロード取得する
	public static AssetBundleLoadManifestOperation     LoadAssetBundleManifest()
	{
		// ManifestName must be set before this call.
		return  LoadAssetBundleManifest(ManifestName);
	}

	// 指定したアセットバンドルマニフェストをロード取得する
	public static AssetBundleLoadManifestOperation    LoadAssetBundleManifest(string iManifestAssetBundleName)
	{
		// マニフェストのロード処理
		_LoadAssetBundle(iManifestAssetBundleName, true);

		// オペレーターを生成
		AssetBundleLoadManifestOperation    operation = new AssetBundleLoadManifestOperation(iManifestAssetBundleName, "AssetBundleManifest", typeof(AssetBundleManifest));

		// 処理中リストに格納
		m_InProgressOperations.Add(operation);

		// 作ったオペレーターを返却
		return  operation;
	}

	// アセットバンドルをロードする
	public static void  LoadAssetBundle(string iAssetBundleName)
	{
		// マップで使用する曖昧なバリアント有りファイル名から、最適なバリアントの割り振られたアセットバンドル名を取得する
		iAssetBundleName = RemapVariantName(iAssetBundleName);

		// アセットバンドル群のロード処理
		_LoadAssetBundle(iAssetBundleName, false);
	}

	// アセットバンドルをロードする
	public static AssetBundleLoadOperation	LoadAssetBundleAsync(string iAssetBundleName)
	{
		// The operation is built from the remapped name, the same key _LoadAssetBundle registers,
		// so it finds the bundle once Download loads it.
		DebugLog.Log(LogLevel.Level3, "アセットバンドル {0} のロードを始めます", iAssetBundleName);

		// 作成されてリストに保存するロード実体
		AssetBundleLoadOperation	operation = null;

		// マップで使用する曖昧なバリアント有りファイル名から、最適なバリアントの割り振られたアセットバンドル名を取得する
		iAssetBundleName = RemapVariantName(iAssetBundleName);

		// アセットバンドル群のロード処理
		_LoadAssetBundle(iAssetBundleName, false);

		// オペレーターを生成
		operation = new AssetBundleLoadOperation(iAssetBundleName);

		// 処理中リストに格納
		m_InProgressOperations.Add(operation);

		// 作ったオペレーターを返却
		return	operation;
	}

	// アセットをロードする
	public static AssetBundleLoadAssetOperation			LoadAssetAsync(string iAssetBundleName, string iAssetName, Type iType)
	{
		// Same sequence as LoadAssetBundleAsync; only the queued operation differs, here carrying
		// the asset name and type.
		DebugLog.Log(LogLevel.Level3, "アセットバンドル {0} から アセット {1} のロードを始めます", iAssetBundleName, iAssetName);

		// 作成されてリストに保存するロード実体
		AssetBundleLoadAssetOperation	operation = null;

		// マップで使用する曖昧なバリアント有りファイル名から、最適なバリアントの割り振られたアセットバンドル名を取得する
		iAssetBundleName = RemapVariantName(iAssetBundleName);

		// アセットバンドル群のロード処理
		_LoadAssetBundle(iAssetBundleName, false);

		// オペレーターを生成
		operation = new AssetBundleLoadAssetOperationFull(iAssetBundleName, iAssetName, iType);

		// 処理中リストに格納
		m_InProgressOperations.Add(operation);

		// 作ったオペレーターを返却
		return	operation;
	}

	// シーンをロードする
	public static AssetBundleLoadLevelOperation			LoadLevelAsync(string iAssetBundleName, string iLevelName, bool isAdditive)
	{
		// Same sequence again, with an operation carrying the scene name and the additive flag.
		DebugLog.Log(LogLevel.Level3, "アセットバンドル {0} から シーン {1} のロードを始めます", iAssetBundleName, iLevelName);

		// 作成されてリストに保存するロード実体
		AssetBundleLoadLevelOperation	operation = null;

		// マップで使用する曖昧なバリアント有りファイル名から、最適なバリアントの割り振られたアセットバンドル名を取得する
		iAssetBundleName = RemapVariantName(iAssetBundleName);

		// アセットバンドル群のロード処理
		_LoadAssetBundle(iAssetBundleName, false);

		// オペレーターを生成
		operation = new AssetBundleLoadLevelOperation(iAssetBundleName, iLevelName, isAdditive);

		// 処理中リストに格納
		m_InProgressOperations.Add(operation);

		// 作ったオペレーターを返却
		return	operation;
	}

	//=========================================================================================
	// 以下内部処理

	// 指定したアセットバンドルをロードする(内部ロード処理)
	private static void _LoadAssetBundle(string iAssetBundleName, bool isLoadingAssetBundleManifest)
	{
		// Dependencies are followed only when _LoadAssetBundleInternal returns false, meaning a
		// new read started; a repeat request adds a reference to the bundle alone, so dependency
		// counts grow once per fresh load.
		DebugLog.Log(LogLevel.Level4, "アセットバンドルの読み込み" + ( isLoadingAssetBundleManifest ? "[マニフェスト]: " : ": " ) + iAssetBundleName );

		// Manifest loads pass true and skip this check, since they run before a manifest object is
		// available for remapping or dependency lookup.
		if (!isLoadingAssetBundleManifest && AssetBundleManifestObject == null)
        {
            DebugLog.LogError("アセットバンドルの初期化を行ってください");
            return;
        }

		// アセットバンドルのロードに成功
		bool	is_loaded = _LoadAssetBundleInternal(iAssetBundleName, isLoadingAssetBundleManifest);

		// マニフェスト以外で新たにロードした場合は依存関係を参照する
		if(is_loaded == false && !isLoadingAssetBundleManifest)
		{
			// 依存関係のアセットバンドルを探す
			_LoadDependencies(iAssetBundleName);
		}
	}

	// 依存関係リストの取得
	private static void _LoadDependencies(string iAssetBundleName)
	{
		// Guard repeated here because this method reads the manifest directly.
		if(AssetBundleManifestObject == null)
		{
			DebugLog.LogError("アセットバンドルの初期化を行ってください");
			return;
		}

		// アセットバンドルの依存関係を把握
		string[]	dependencies = AssetBundleManifestObject.GetAllDependencies(iAssetBundleName);
		// A bundle without dependencies gets no m_Dependencies entry, which is why lookups use
		// TryGetValue.
		if(dependencies.Length == 0)
		{
			return;
		}

		// 依存関係を格納するアセットバンドルのバリアント補間
		for(int i = 0; i < dependencies.Length; i++)
		{
			// Remapped in place before storing, so stored names match the keys used in
			// m_LoadedAssetBundles.
			dependencies[i] = RemapVariantName(dependencies[i]);
		}

		// 知識として依存関係を格納する
		m_Dependencies.Add(iAssetBundleName, dependencies);

		// 依存関係をすべてロードしておく
		for(int i = 0; i < dependencies.Length; i++)
		{
			// GetAllDependencies also returns indirect dependencies, so the list is flat and each
			// entry goes through the internal method without recursing; each either gains one
			// reference or starts its own read.
			_LoadAssetBundleInternal(dependencies[i], false);
		}
	}

	// アセットバンドルのロード
	private static bool _LoadAssetBundleInternal(string iAssetBundleName, bool isLoadingAssetBundleManifest)
	{
		// 参照用ロード済みアセットバンドルへの参照を取得
		LoadedAssetBundle	bundle = null;
		// Returns true when the name is already loaded or in flight and false when this call
		// starts a new read; _LoadAssetBundle relies on that to decide whether to follow
		// dependencies.
		m_LoadedAssetBundles.TryGetValue(iAssetBundleName, out bundle);

		// ロード済みに参照があった -> 二重に読み込んでいる
		if(bundle != null)
		{
			// A finished bundle gains a reference here; a repeat request while its file is still
			// being read or the bundle created is counted and added once the bundle is created.
			bundle.m_ReferencedCount++;
			return true;
		}

		// WWWにロード済みに参照があった -> 二重に読み込んでいる
		if(m_DownloadList.ContainsKey(iAssetBundleName) || m_CreatedList.ContainsKey(iAssetBundleName))
		{
			// Example: three requests while the bundle is unknown give one new read plus pending
			// 2, so Download creates it with count 1 + 2 = 3.
			int		pending;
			m_PendingReferences.TryGetValue(iAssetBundleName, out pending);
			m_PendingReferences[iAssetBundleName] = pending + 1;
			return  true;
		}

		// Clears leftovers from an earlier failed attempt so a retry does not inherit its error or
		// pending count.
		m_DownloadError.Remove(iAssetBundleName);
		m_PendingReferences.Remove(iAssetBundleName);

		// * 接頭辞を付けないと、接続が切られます（C#のURI処理
		WWW		data = new WWW("file://" + BaseDownloadURL + iAssetBundleName);

		// リストへ登録
		m_DownloadList.Add(iAssetBundleName, data);

		// まだロードされていない
		return false;
	}

	// アセットバンドルのアンロード
	public static bool	UnloadAssetBundle(string iAssetBundleName, bool isUnloadAllObjects, bool isFinalize = false)
	{
		// Dependencies are released only when this bundle's own count reached 0 or it is not
		// loaded. Their Unload flag comes from isFinalize, not isUnloadAllObjects.
		DebugLog.Log(LogLevel.Level3, string.Format("[ {0} ]のアンロードを実行", iAssetBundleName));

		// アセットバンドルのアンロード
		var		isExec = _UnloadAssetBundleInternal(iAssetBundleName, isUnloadAllObjects);

		// 依存関係のアセットバンドルのアンロード
		if(isExec)
		{
			// The m_Dependencies entry is kept while references remain, so a later call that
			// brings the count to 0 can still release the dependencies.
			_UnloadDependencies(iAssetBundleName, isFinalize);
		}

		// True when the bundle was released or found not loaded, false when references remain.
		return	isExec;
	}

	// 依存関係のアンロード
	private static void	_UnloadDependencies(string iAssetBundleName, bool isFinalize)
	{
		// 依存関係であるDependenciesからアセットバンドルの情報を取得を試み　- 無ければnullを返却
		string[]	dependencies = null;
		if(!m_Dependencies.TryGetValue(iAssetBundleName, out dependencies))
		{
			// No entry means no dependencies were found at load time or they were already
			// released.
			return;
		}

		// すべてアセットバンドルのアンロード
		foreach(var dependency in dependencies)
		{
			// Each dependency loses one reference, matching the one gained on the fresh load;
			// their own m_Dependencies entries are left untouched.
			_UnloadAssetBundleInternal(dependency, isFinalize);
		}

		// 依存関係の解消
		m_Dependencies.Remove(iAssetBundleName);
	}

	// アセットバンドルのアンロード
	private static bool    _UnloadAssetBundleInternal(string iAssetBundleName, bool isUnloadAllObjects)
	{
		// 指定したアセットバンドルがアンロード済みか確認
		string		error;
		var         bundle = GetLoadedAssetBundle(iAssetBundleName, out error);
		// A null result covers names never loaded, still in flight or with a recorded error; all
		// are reported as nothing left to release.
		if(bundle == null || bundle.m_ReferencedCount == 0)
		{
			return  true;
		}

		// 参照カウントを減らしてから、その結果が0ならアセットバンドルをアンロード
		if(--bundle.m_ReferencedCount == 0)
		{
			// With true, objects already loaded from the bundle are destroyed as well; with false
			// they stay alive while the bundle data is freed.
			bundle.m_AssetBundle.Unload(isUnloadAllObjects);
			m_LoadedAssetBundles.Remove(iAssetBundleName);

			DebugLog.Log(LogLevel.Level3, string.Format("[ {0} ]のアンロード成功", iAssetBundleName));
			return  true;
		}
		else
		{
			DebugLog.Log(LogLevel.Level4, string.Format("[ {0} ]の参照があと[ {1} ]個あります", iAssetBundleName, bundle.m_ReferencedCount));
			return  false;
		}
	}

	// ロード済みアセットバンドルのロード処理を更新する
	public static void    Download(Action iCallback)
	{
		// Keys are collected first because a Dictionary cannot be modified while it is enumerated;
		// the same list is reused for the second table.
		List<string>   remove_list = new List<string>();		// 削除リスト

		//============================================================================
		// ダウンロードリストからバンドルを生成するリストに変更する

		// ダウンロードリストに格納されているアセットの中で、ダウンロードが終了しているものを処理する
		foreach(var loading in m_DownloadList)
		{
			// ダウンロードリストへの参照を取得
			WWW data = loading.Value;

			// データが取得できていない？
			if(data == null)
			{
				// ダウンロードに失敗
				m_DownloadError.Add(loading.Key, string.Format("アセットバンドルのダウンロードに失敗しました {0}", loading.Key));

				// 削除リストに格納
				remove_list.Add(loading.Key);
			}
			// ダウンロードリストにあるアセットがダウンロードしたかどうか
			else if(data.isDone)
			{
				// Dataから暗号化を解除する
				IntPtr  ptr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(int)) * data.bytes.Length);

				// The bytes are copied to unmanaged memory so the native Decrypt can rewrite them
				// in place, then copied back into a managed array for LoadFromMemoryAsync.
				Marshal.Copy(data.bytes, 0, ptr, data.bytes.Length);

				Decrypt(ptr, data.bytes.Length);

				// IntPtrからbyteに変換
				byte[]  bytes = new byte[data.bytes.Length];
				Marshal.Copy(ptr, bytes, 0, data.bytes.Length);

				// IntPtrで確保した領域を解放
				Marshal.FreeCoTaskMem(ptr);

				// アセットバンドルを取得
				AssetBundleCreateRequest    request = AssetBundle.LoadFromMemoryAsync(bytes);

				// 生成リストに格納
				m_CreatedList.Add(loading.Key, request);

				// ここまで処理が完了したのでdata自体を解放
				loading.Value.Dispose();

				// 削除リストに格納
				remove_list.Add(loading.Key);
			}
		}

		// ダウンロードリストで生成完了したものを削除する
		foreach(var rm in remove_list)
		{
			// リストから削除
			m_DownloadList.Remove(rm);
		}

		// 一旦リストをクリア
		remove_list.Clear();

		//============================================================================
		// アセットバンドル生成リストをロード済みリストに変更する

		// 生成リストに格納されているアセットの中で、生成が終わったものを処理する
		foreach (var creating in m_CreatedList)
		{
			// 生成リストへの参照を取得
			AssetBundleCreateRequest request = creating.Value;

			// データが取得できていない？
			if (request == null)
			{
				// 失敗
				m_DownloadError.Add(creating.Key, string.Format("アセットバンドルの読み込みに失敗しました {0}", creating.Key));

				// 削除リストに格納
				remove_list.Add(creating.Key);
			}
			// ダウンロードリストにあるアセットがロードしたかどうか
			else if (request.isDone)
			{
				// アセットバンドルを取得
				AssetBundle assetBundle = request.assetBundle;

				// アセットバンドルの取得に成功したか
				if (assetBundle == null)
				{
					// 失敗
					m_DownloadError.Add(creating.Key, string.Format("{0} のアセットバンドルが存在しません", creating.Key));

					// 削除リストに格納
					remove_list.Add(creating.Key);
				}
				else
				{
					//============================================================================
					// 生成格納リストで生成を完了したアセットバンドルをロード済みリストに格納する

					DebugLog.Log(LogLevel.Level5, "ダウンロード完了 " + creating.Key + " 処理フレーム " + Time.frameCount );

					// ロード済みアセットバンドルのリストに格納
					LoadedAssetBundle	loaded = new LoadedAssetBundle(assetBundle);
					// Repeat requests made during the read or creation are folded in here; e.g.
					// pending 2 gives a count of 3.
					int		pending;
					if(m_PendingReferences.TryGetValue(creating.Key, out pending))
					{
						loaded.m_ReferencedCount += pending;
						m_PendingReferences.Remove(creating.Key);
					}
					m_LoadedAssetBundles.Add(creating.Key, loaded);

					// 削除リストに格納
					remove_list.Add(creating.Key);
				}
			}
		}

		// 生成リストから削除
		foreach (var rm in remove_list)
		{
			// リストから削除
			m_CreatedList.Remove(rm);
		}

		// 一旦リストをクリア
		remove_list.Clear();

		//============================================================================
		// 以上

		for (int i=0; i < m_InProgressOperations.Count;)
		{
			// The index advances only when the operation is kept, so removing one does not skip
			// the next.
			if (!m_InProgressOperations[i].Update ()) {
				m_InProgressOperations.RemoveAt (i);
			} else {
				i++;
			}
		}

		// エクスチェンジ処理が終わり、処理中リストとダウンロードリストが空になったらCallbackを呼ぶ
		if(m_DownloadList.Count == 0 && m_InProgressOperations.Count == 0)
		{
            // Checked on every call, so the callback runs again on each later call while no reads
            // or operations remain.
            if (iCallback != null)
            {
                iCallback();
            }
        }
	}
}

//---------------------------------------------------------------------

public abstract class AssetBundleLoadOperationBase : System.Collections.IEnumerator
{
	/// <summary>
	/// Returns false once the operation should leave m_InProgressOperations; Download calls it once
	/// per call.
	/// </summary>
	public abstract bool Update();
	public abstract bool IsDone();

	//============================================================================
	// IEnumerator

	public object Current
	{
		get { return null; }
	}

	/// <summary>
	/// True while not done, so a Unity coroutine that yields this object waits until IsDone;
	/// progress comes only from Download calling Update.
	/// </summary>
	public bool MoveNext()
	{
		return !IsDone();
	}

	public void Reset()
	{
	}
}
