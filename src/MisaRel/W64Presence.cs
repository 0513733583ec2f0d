/*
 * Accepts every presence status change and reports success without acting.
 */
using Steamworks;

namespace MisaRel
{
    public class W64Presence : BasePresence
    {
        public override bool ChangePresenceStatus(UserStatus status)
        {
            return true;
        }
    }
}
