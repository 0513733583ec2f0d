/*
 * Declares one abstract operation that reports a UserStatus of Idle (0) or Playing (1) and returns
 * a bool.
 */
using PCE2.Utility;
using PCE2.Define;
using PCE2PlatformUtil;
using GaltaRio;

namespace MisaRel
{
    public abstract class BasePresence
    {
        public enum UserStatus
        {
            Idle = 0,		//!< アイドル中.
            Playing = 1,	//!< プレイ中.
        }

        #region 送信関数
        //@param[in]	status	ユーザステータス.
        public abstract bool ChangePresenceStatus(UserStatus status);
        #endregion
    }
}
