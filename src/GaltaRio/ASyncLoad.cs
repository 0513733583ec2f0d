namespace GaltaRio
{
	//! ファイル読み込み非同期処理クラス
	public class ASyncLoad
	{
		/// <summary>
		/// ファイル取得エラー時のコールバック.
		/// </summary>
		/// <param name="reason">エラー理由.</param>
		public delegate void OnError(FileMessage reason);

		/// <summary>
		/// ファイル取得成功時のコールバック.
		/// </summary>
		/// <param name="data">取得データ.</param>
		public delegate void OnLoaded(byte[] data);

		/// <summary>
		/// ファイル取得の途中終了時のコールバック.
		/// </summary>
		public delegate void OnLoadCanceled();



		/// <summary>
		///コンストラクタ.
		/// </summary>
		public ASyncLoad()
		{
			// Each instance gets its own loader from the platform factory.
			impl = PlatformManageObject.PlatformFactoryInstance.CreateAsyncLoad();
		}

		/// <summary>
		///ファイル取得エラー時のコールバック.
		/// </summary>
		public event OnError	onError;

		/// <summary>
		///ファイル取得成功時のコールバック.
		/// </summary>
		public event OnLoaded	onLoaded;

		/// <summary>
		///ファイル取得の途中終了時のコールバック.
		/// </summary>
		public event OnLoadCanceled	onLoadCanceled;



		/// <summary>
		/// 読み込みを開始.
		/// </summary>
		/// <param name="path">読み込むファイルのパス.</param>
		/// <param name="dialogFlag">ダイアログ表示必要がどうか.</param>
		/// <returns>リクエスト受付可否.</returns>
		public bool RequestLoad(FilePath path, bool dialogFlag)
		{
				// Subscribe to the events before calling this, in case the loader reports back
				// right away.
				return impl.Load(path, this, dialogFlag);
		}


		private void cleanup()
		{
			// Handlers are removed after any outcome, so each request notifies only once. A reused
			// instance needs its handlers added again.
			onError		= null;
			onLoaded	= null;
			onLoadCanceled	= null;
		}

		/// <summary>
		/// エラー発生時のコールバック設定.
		/// </summary>
		/// <param name="reason">エラー理由.</param>
		public void fireOnError(FileMessage reason)
		{
			if ( onError != null) {
				onError(reason);
			}
			// Handlers are cleared even when none were attached.
			cleanup();
		}

		/// <summary>
		/// 読み込み成功時のコールバック設定.
		/// </summary>
		/// <param name="data">読み込んだデータ.</param>
		public void fireOnLoaded(byte[] data)
		{
			if ( onLoaded != null) {
				onLoaded(data);
			}
			cleanup();
		}

		/// <summary>
		/// 読み込み途中終了のコールバック設定.
		/// </summary>
		public void fireOnLoadCanceled()
		{
			if (onLoadCanceled != null) {
				onLoadCanceled();
			}
			cleanup();
		}

		private ASyncLoadIF impl;
	}
}
