/*
 * Declares four abstract send operations that a concrete subclass must implement, each returning a
 * bool, with no state held here.
 */
using PCE2.Utility;
using PCE2.Define;
using PCE2PlatformUtil;
using GaltaRio;

namespace MisaRel
{
    public abstract class BaseHeroStats
    {
        #region 送信関数
        public abstract bool SendCombo30();
        public abstract bool SendEatFruit();
        public abstract bool SendEatGhost(uint n);
        public abstract bool SendGameProgress(float val);
        #endregion
    }
}
