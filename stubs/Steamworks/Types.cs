// Stand-in for the Steamworks.NET handles, ids, results and enums (the Steam client can't be had here): plain values as Steamworks.NET shapes them.
namespace Steamworks
{
    public enum ELeaderboardDataRequest
    {
        k_ELeaderboardDataRequestGlobal = 0,
        k_ELeaderboardDataRequestGlobalAroundUser = 1,
        k_ELeaderboardDataRequestFriends = 2,
    }

    /// <summary>
    /// Only KeepBest is defined here, while the Steamworks enum also has None (0) and ForceUpdate
    /// (2).
    /// </summary>
    public enum ELeaderboardUploadScoreMethod
    {
        k_ELeaderboardUploadScoreMethodKeepBest = 1,
    }

    public enum EUGCReadAction
    {
        k_EUGCRead_ContinueReadingUntilFinished = 0,
        k_EUGCRead_Close = 2,
    }

    public struct AccountID_t
    {
        public uint m_AccountID;
        public AccountID_t(uint value) { m_AccountID = value; }
    }

    public struct CSteamID
    {
        // An individual account in the public universe: the account id in the low 32 bits.
        const ulong k_Individual = 0x0110000100000000UL;
        public ulong m_SteamID;
        public CSteamID(ulong id) { m_SteamID = id; }
        public CSteamID(AccountID_t account) { m_SteamID = k_Individual | account.m_AccountID; }
        public AccountID_t GetAccountID() { return new AccountID_t((uint)(m_SteamID & 0xFFFFFFFFUL)); }
        public static bool operator ==(CSteamID a, CSteamID b) { return a.m_SteamID == b.m_SteamID; }
        public static bool operator !=(CSteamID a, CSteamID b) { return a.m_SteamID != b.m_SteamID; }
        public override bool Equals(object other) { return other is CSteamID && ((CSteamID)other).m_SteamID == m_SteamID; }
        public override int GetHashCode() { return m_SteamID.GetHashCode(); }
        public override string ToString() { return m_SteamID.ToString(); }
    }

    public struct SteamAPICall_t
    {
        public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0);
        public ulong m_SteamAPICall;
        public SteamAPICall_t(ulong value) { m_SteamAPICall = value; }
        public static bool operator ==(SteamAPICall_t a, SteamAPICall_t b) { return a.m_SteamAPICall == b.m_SteamAPICall; }
        public static bool operator !=(SteamAPICall_t a, SteamAPICall_t b) { return a.m_SteamAPICall != b.m_SteamAPICall; }
        public override bool Equals(object other) { return other is SteamAPICall_t && ((SteamAPICall_t)other).m_SteamAPICall == m_SteamAPICall; }
        public override int GetHashCode() { return m_SteamAPICall.GetHashCode(); }
    }

    public struct SteamLeaderboard_t
    {
        public ulong m_SteamLeaderboard;
        public SteamLeaderboard_t(ulong value) { m_SteamLeaderboard = value; }
    }

    public struct SteamLeaderboardEntries_t
    {
        public ulong m_SteamLeaderboardEntries;
        public SteamLeaderboardEntries_t(ulong value) { m_SteamLeaderboardEntries = value; }
    }

    public struct UGCHandle_t
    {
        public static readonly UGCHandle_t Invalid = new UGCHandle_t(ulong.MaxValue);
        public ulong m_UGCHandle;
        public UGCHandle_t(ulong value) { m_UGCHandle = value; }
    }

    /// <summary>
    /// The Steamworks struct also carries m_cDetails, the count of details stored for the entry,
    /// between m_nScore and m_hUGC; this stub leaves it out.
    /// </summary>
    public struct LeaderboardEntry_t
    {
        public CSteamID m_steamIDUser;
        public int m_nGlobalRank;
        public int m_nScore;
        public UGCHandle_t m_hUGC;
    }

    public struct LeaderboardFindResult_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bLeaderboardFound;
    }

    /// <summary>
    /// The Steamworks struct also has m_bSuccess, m_nScore and m_nGlobalRankPrevious, which this
    /// stub does not have.
    /// </summary>
    public struct LeaderboardScoreUploaded_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bScoreChanged;
        public int m_nGlobalRankNew;
    }

    public struct LeaderboardScoresDownloaded_t
    {
        public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
        public int m_cEntryCount;
    }

    public struct LeaderboardUGCSet_t { }

    public struct RemoteStorageFileWriteAsyncComplete_t { }

    public struct RemoteStorageFileShareResult_t
    {
        public UGCHandle_t m_hFile;
    }

    public struct RemoteStorageDownloadUGCResult_t
    {
        public int m_nSizeInBytes;
    }
}
