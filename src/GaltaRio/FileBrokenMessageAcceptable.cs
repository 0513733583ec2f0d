/*
 * Extends MessageAcceptable with one handler that receives a FileBrokenMessage.
 */
namespace GaltaRio
{
	public interface FileBrokenMessageAcceptable :MessageAcceptable
	{
		/// <summary>
		/// ファイルが無かったといった通知を意味するインターフェイス
		/// </summary>
		void AcceptFileBrokenMessage(FileBrokenMessage message);
	}
}
