/*
 * Reports achievements to Steam: each EventID becomes the name Achievement_ plus its numeric
 * value, so value 7 gives Achievement_7. That achievement is set and then stored. The method
 * returns false when Steam isn't initialized, for the Dummy event, or when either Steam call
 * fails.
 */
using Steamworks;
using GaltaRio;
using UnityEngine;

namespace MisaRel
{
    public class W64Achievement : BaseAchievement
    {
        private string getLabel(EventID eventID)
        {
            return "Achievement_" + (int)eventID;
        }

        private int getIndexByEventID(EventID eventID)
        {
            return (int)eventID;
        }

        public override bool SendAchievement(EventID eventID)
        {
            if (!SteamService.Initialized)
            {
                return false;
            }

            if (eventID == EventID.Dummy)
            {
                return false;
            }

            string key = getLabel(eventID);
            if (key == null)
            {
                return false;
            }

            // StoreStats runs only after SetAchievement succeeds, because && short-circuits.
            if (SteamUserStats.SetAchievement(key)
            && SteamUserStats.StoreStats())
            {
                return true;
            }

            return false;
        }
    }
}
