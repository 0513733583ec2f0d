// Stand-in for Steamworks.NET's CallResult<T> (the Steam client can't be had here): receives the result of the call whose handle it is set on, from SteamAPI.RunCallbacks.
namespace Steamworks
{
    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        APIDispatchDelegate m_Func;
        SteamAPICall_t m_hAPICall = SteamAPICall_t.Invalid;

        public CallResult(APIDispatchDelegate func = null)
        {
            m_Func = func;
        }

        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            return new CallResult<T>(func);
        }

        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null)
            {
                m_Func = func;
            }
            if (m_hAPICall != SteamAPICall_t.Invalid)
            {
                SteamLocal.Forget(m_hAPICall);
            }
            m_hAPICall = hAPICall;
            if (hAPICall == SteamAPICall_t.Invalid)
            {
                return;
            }
            SteamLocal.Listen(hAPICall, result => {
                m_hAPICall = SteamAPICall_t.Invalid;
                if (m_Func != null)
                {
                    m_Func((T)result, false);
                }
            });
        }
    }
}
