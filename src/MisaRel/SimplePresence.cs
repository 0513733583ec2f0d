/*
 * Implements ChangePresenceStatus as a no-op that ignores the status and always returns false.
 */
using PCE2.Utility;
using PCE2.Define;
using PCE2PlatformUtil;
using GaltaRio;

namespace MisaRel
{
    public class SimplePresence : BasePresence
    {
        #region 送信関数
        //@param[in]	status	ユーザステータス.
        public override bool ChangePresenceStatus(UserStatus status){ return false; }
        #endregion
    }
}
