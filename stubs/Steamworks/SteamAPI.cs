// Stand-in for Steamworks.NET's SteamAPI (the Steam client can't be had here): a signed-in local user; every call's result is queued and RunCallbacks hands it to the CallResult set on it.
using System;
using System.Collections.Generic;
using System.IO;

namespace Steamworks
{
    public static class SteamAPI
    {
        public static bool Init()
        {
            SteamLocal.Initialized = true;
            return true;
        }

        public static void Shutdown()
        {
            SteamLocal.Initialized = false;
        }

        public static void RunCallbacks()
        {
            SteamLocal.RunCallbacks();
        }
    }

    // The local user and settings (STEAM_ACCOUNT_ID, STEAM_LANGUAGE, STEAM_CLOUD), the store under
    // persistentDataPath/steam/, and the queue of finished calls.
    internal static class SteamLocal
    {
        public static bool Initialized;
        public static CSteamID User { get { return new CSteamID(new AccountID_t(ReadAccountID())); } }
        public static string Language { get { return Environment.GetEnvironmentVariable("STEAM_LANGUAGE") ?? "english"; } }
        public static readonly bool CloudEnabled = !IsOff(Environment.GetEnvironmentVariable("STEAM_CLOUD"));
        // Persona names of other accounts, as their board entries keep them.
        public static readonly Dictionary<ulong, string> Names = new Dictionary<ulong, string>();

        static ulong s_nextCall = 1;
        static readonly List<KeyValuePair<ulong, object>> s_finished = new List<KeyValuePair<ulong, object>>();
        static readonly Dictionary<ulong, Action<object>> s_listeners = new Dictionary<ulong, Action<object>>();

        public static string Root { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "steam"); } }
        public static string UserFolder { get { return Path.Combine(Path.Combine(Root, "users"), User.GetAccountID().m_AccountID.ToString()); } }
        public static string PersonaName { get { return Environment.UserName; } }

        static uint ReadAccountID()
        {
            uint id;
            return uint.TryParse(Environment.GetEnvironmentVariable("STEAM_ACCOUNT_ID"), out id) ? id : 1;
        }

        static bool IsOff(string value)
        {
            return value != null && (value == "0" || value.Equals("off", StringComparison.OrdinalIgnoreCase) || value.Equals("false", StringComparison.OrdinalIgnoreCase));
        }

        // Does the work at once and queues its result; before Init (or after Shutdown) no call is made.
        public static SteamAPICall_t Call(Func<object> work)
        {
            if (!Initialized)
            {
                return SteamAPICall_t.Invalid;
            }
            var handle = new SteamAPICall_t(s_nextCall++);
            s_finished.Add(new KeyValuePair<ulong, object>(handle.m_SteamAPICall, work()));
            return handle;
        }

        public static void Listen(SteamAPICall_t call, Action<object> deliver)
        {
            s_listeners[call.m_SteamAPICall] = deliver;
        }

        public static void Forget(SteamAPICall_t call)
        {
            s_listeners.Remove(call.m_SteamAPICall);
        }

        // A result waits until a CallResult is set on its handle; calls made by a callback are delivered next time.
        public static void RunCallbacks()
        {
            foreach (var done in s_finished.ToArray())
            {
                Action<object> deliver;
                if (!s_listeners.TryGetValue(done.Key, out deliver))
                {
                    continue;
                }
                s_listeners.Remove(done.Key);
                s_finished.Remove(done);
                deliver(done.Value);
            }
        }
    }
}
