// Stand-in for Steamworks.NET's SteamUser, SteamFriends and SteamApps (the Steam client can't be had here): the local user, signed in under the OS user name.
namespace Steamworks
{
    public static class SteamUser
    {
        public static CSteamID GetSteamID()
        {
            return SteamLocal.User;
        }

        public static bool BLoggedOn()
        {
            return SteamLocal.Initialized;
        }
    }

    public static class SteamFriends
    {
        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            string name;
            if (steamIDFriend == SteamLocal.User)
            {
                return SteamLocal.PersonaName;
            }
            return SteamLocal.Names.TryGetValue(steamIDFriend.m_SteamID, out name) ? name : "[unknown]";
        }
    }

    public static class SteamApps
    {
        public static string GetCurrentGameLanguage()
        {
            return SteamLocal.Language;
        }
    }
}
