/*
 * Extends MessageAcceptable with one handler that takes a W64NetworkMessage.
 */
using GaltaRio;

namespace MisaRel
{
	public interface W64NetworkMessageAcceptable : MessageAcceptable
	{
		void AcceptW64NetworkMessage(W64NetworkMessage mes);
	}
}
