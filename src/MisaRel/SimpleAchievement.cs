/*
 * Implements SendAchievement as a no-op that returns false for every EventID and never reads
 * systemEvent.
 */
using PCE2.Utility;
using PCE2.Define;
using PCE2PlatformUtil;
using GaltaRio;

namespace MisaRel
{
    public class SimpleAchievement : BaseAchievement
    {
        #region 送信関数
        //実績を送信
        public override bool SendAchievement(EventID eventID)
        {
            return false;
        }
        #endregion
    }
}
