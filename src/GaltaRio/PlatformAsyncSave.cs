using System;


namespace GaltaRio
{
	/// <summary>
	/// 非同期処理の実装基本クラス
	/// </summary>
	public class ASyncImplBase : IDisposable
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public ASyncImplBase()
		{
		}

		/// <summary>
		/// 破棄処理.
		/// </summary>
		public virtual void Dispose()
		{
		}
	}


	//! ファイルセーブ非同期処理
	public class ASyncSave
	{
		/// <summary>
		/// ファイル取得エラー時のコールバック.
		/// </summary>
		/// <param name="reason">エラー理由.</param>
		public delegate void OnError(FileMessage reason);

		/// <summary>
		/// ファイル保存成功時のコールバック.
		/// </summary>
		public delegate void OnSaved();

		/// <summary>
		/// ファイル保存を途中終了時のコールバック.
		/// </summary>
		public delegate void OnSaveCanceled();

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public ASyncSave()
		{
			// Each instance gets its own saver from the platform factory.
			impl = GaltaRio.PlatformManageObject.PlatformFactoryInstance.CreateAsyncSave();
		}

		/// <summary>
		///ファイル取得エラー時のコールバック.
		/// </summary>
		public event OnError	onError;

		/// <summary>
		///ファイル保存成功時のコールバック.
		/// </summary>
		public event OnSaved	onSaved;

		/// <summary>
		///ファイル保存を途中終了時のコールバック.
		/// </summary>
		public event OnSaveCanceled	onSaveCanceled;

		private void cleanup()
		{
			// Handlers are removed after any outcome, so each request notifies only once. A reused
			// instance needs its handlers added again.
			onError		= null;
			onSaved		= null;
			onSaveCanceled	= null;
		}
		/// <summary>
		/// エラー発生時のコールバック設定.
		/// </summary>
		/// <param name="reason">エラー理由.</param>
		public void fireOnError(FileMessage reason)
		{
			if ( onError != null ) {
				onError(reason);
			}
			cleanup();
		}

		/// <summary>
		/// 保存成功時のコールバック設定.
		/// </summary>
		public void fireOnSaved()
		{
			if ( onSaved != null )
			{
				onSaved();
			}
			cleanup();
		}
		/// <summary>
		/// 保存途中終了のコールバック設定.
		/// </summary>
		public void fireOnSaveCanceled()
		{
			if ( onSaveCanceled != null ) {
				onSaveCanceled();
			}
			cleanup();
		}

		/// <summary>
		/// セーブ開始.
		/// </summary>
		/// <param name="path">セーブするファイルのパス.</param>
		/// <param name="data">セーブするデータ列.</param>
		/// <param name="dialogFlag">ダイアログ表示必要がどうか.</param>
		/// <returns>リクエスト受付可否.</returns>
		public bool RequestSave(FilePath path, byte[] data, bool dialogFlag)
		{
				// Attach the handlers before calling this, in case the result is reported right
				// away.
				return impl.Save(path, this, data, dialogFlag);
		}


		protected ASyncSaveIF	impl;
	}
}
