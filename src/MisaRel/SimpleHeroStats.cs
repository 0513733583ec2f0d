/*
 * Implements all four BaseHeroStats send operations as no-ops that ignore their arguments and
 * always return false, with no side effects.
 */
using PCE2.Utility;
using PCE2.Define;
using PCE2PlatformUtil;
using GaltaRio;

namespace MisaRel
{
    public class SimpleHeroStats : BaseHeroStats
    {
        #region 送信関数
        public override bool SendCombo30(){ return false; }
        public override bool SendEatFruit(){ return false; }
        public override bool SendEatGhost(uint n){ return false; }
        public override bool SendGameProgress(float val){ return false; }
        #endregion
    }
}
