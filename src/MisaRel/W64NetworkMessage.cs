/*
 * Hands itself to the acceptor, cast to W64NetworkMessageAcceptable, visitor style.
 */
using GaltaRio;

namespace MisaRel
{
    public class W64NetworkMessage : NetworkMessage
    {
        public override void AcceptSome(MessageAcceptable acceptable) {
            var self = acceptable as W64NetworkMessageAcceptable;
            self.AcceptW64NetworkMessage(this);
        }
    }
}
