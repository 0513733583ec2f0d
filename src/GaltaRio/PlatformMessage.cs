namespace GaltaRio
{
	/// <summary>
	/// メッセージ基本クラス.
	/// </summary>
	public class Message
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public Message()
		{
		}

		/// <summary>
		/// メッセージを受け付け側に渡す.
		/// </summary>
		/// <param name="some">受け付け側.</param>
		public virtual void AcceptSome(MessageAcceptable some)
		{
		}
	}

	/// <summary>
	/// ファイルのメッセージ.
	/// </summary>
	public class FileMessage : Message
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public FileMessage()
		{
		}
	}

	/// <summary>
	/// ファイル破損のメッセージ.
	/// </summary>
	public class FileBrokenMessage : FileMessage
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public FileBrokenMessage()
		{
		}

		/// <summary>
		/// ファイル破損として受け付け側に渡す.
		/// </summary>
		/// <param name="some">受け付け側.</param>
		public override void AcceptSome(MessageAcceptable some)
		{
			// If the acceptor does not implement FileBrokenMessageAcceptable, the cast gives null
			// and the next line throws a NullReferenceException.
			FileBrokenMessageAcceptable acceptable = some as FileBrokenMessageAcceptable;
			acceptable.AcceptFileBrokenMessage(this);
		}
	}
}
