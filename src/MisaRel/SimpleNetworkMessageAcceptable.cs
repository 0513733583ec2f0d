/*
 * Extends MessageAcceptable with one handler that takes a SimpleNetworkMessage.
 */
using GaltaRio;

namespace MisaRel
{
	public interface SimpleNetworkMessageAcceptable : MessageAcceptable
	{
		void AcceptSimpleetworkMessage(SimpleNetworkMessage mes);
	}
}
