using System.IO;
using UnityEngine;
using PCE2;
using GaltaRio;
using MisaRel;

namespace GaltaRio
{
	/// <summary>
	/// ファイルのパスを示す表現.
	/// </summary>
	public class FilePath
	{
		/// <summary>
		/// ファイルのディレクトリを示す表現.
		/// </summary>
		public string directoryName;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public FilePath()
		{
		}

		/// <summary>
		/// ファイルの名前を示す表現.
		/// </summary>
		public string fileName;

		/// <summary>
		/// パスの拡張.
		/// </summary>
		/// <param name="extend">拡張内容.</param>
		public virtual void extend(PathExtendInterface extend)
		{
		}
	}


	/// <summary>
	/// Deletes files through the Steam service task queue.
	/// </summary>
	public class FileDelete
	{
		public delegate void FileDeleteResult(bool result);

		public FileDelete()
		{
		}

		private static bool DeleteAsync(FilePath path, FileDeleteResult callback)
		{
			var steam = SteamService.Instance;
			// The path is joined with a backslash. The result reports only whether the task was
			// queued; the callback receives whether the delete succeeded.
			return steam.RequestTask(() => {
				bool ok;
				try
				{
					File.Delete(path.directoryName + "\\" + path.fileName);
					ok = true;
				}
				catch (System.Exception)
				{
					ok = false;
				}
				if (callback != null)
				{
					callback(ok);
				}
			});
		}

	}

}
