namespace GaltaRio
{
	/// <summary>
	/// Each platform implements this once, so the rest of the code obtains load and save objects
	/// without naming the platform.
	/// </summary>
	public interface PlatformFactory
	{
		/// <summary>
		/// プラットフォームごとのデータロードクラスを作る
		/// </summary>
		ASyncLoadIF CreateAsyncLoad();

		/// <summary>
		/// プラットフォームごとのデータ保存クラスを作る
		/// </summary>
		ASyncSaveIF CreateAsyncSave();
	}
}
