/*
 * Extends MessageAcceptable with one handler that takes an X64ExceptionFileMessage.
 */
namespace GaltaRio
{
	public interface X64MessageAcceptable : MessageAcceptable
	{
		void acceptX64ExceptionFileMessage(X64ExceptionFileMessage message);
	}
}
