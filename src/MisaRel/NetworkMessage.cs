/*
 * Gives the ranking events their own message type, adding nothing to GaltaRio.Message.
 */
namespace MisaRel
{
    public class NetworkMessage : GaltaRio.Message
    {
    }
}
