namespace GaltaRio
{
	/// <summary>
	/// メッセージ受け付け側. Message.AcceptSome casts it to the receiver interface of its kind.
	/// </summary>
	public interface MessageAcceptable
	{
	}
}
