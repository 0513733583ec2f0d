/*
 * Meets the hero-stats contract without sending anything: every override ignores its arguments and
 * returns true.
 */
using Steamworks;
using UnityEngine;

using GaltaRio;

namespace MisaRel
{
    public class W64HeroStats : BaseHeroStats
    {
        public override bool SendCombo30()
        {
            return true;
        }

        public override bool SendEatFruit()
        {
            return true;
        }

        public override bool SendEatGhost(uint n)
        {
            return true;
        }

        public override bool SendGameProgress(float val)
        {
            return true;
        }
    }
}
