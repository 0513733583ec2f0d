// Stand-in for Steamworks.NET's SteamUserStats (the Steam client can't be had here): leaderboards and achievements kept in files under persistentDataPath/steam/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Steamworks
{
    public static class SteamUserStats
    {
        class Entry
        {
            public ulong User;
            public int Score;
            public ulong UGC = UGCHandle_t.Invalid.m_UGCHandle;
            public int[] Details = new int[0];
            public string Name;
        }

        // Entries in rank order: higher score first, an older entry before a newer one of the same score.
        class Board
        {
            public string Name;
            public List<Entry> Entries = new List<Entry>();
        }

        class Downloaded
        {
            public LeaderboardEntry_t Entry;
            public int[] Details;
        }

        // A board's handle is its index here plus one.
        static readonly List<Board> s_boards = new List<Board>();
        static readonly Dictionary<ulong, Downloaded[]> s_downloads = new Dictionary<ulong, Downloaded[]>();
        static ulong s_nextDownload = 1;
        static HashSet<string> s_achievements;

        static string BoardFolder { get { return Path.Combine(SteamLocal.Root, "leaderboards"); } }
        static string AchievementFile { get { return Path.Combine(SteamLocal.UserFolder, "achievements.txt"); } }

        // Boards are created when first asked for.
        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            return SteamLocal.Call(() => {
                int index = s_boards.FindIndex(b => b.Name == pchLeaderboardName);
                if (index < 0)
                {
                    index = s_boards.Count;
                    s_boards.Add(LoadBoard(pchLeaderboardName));
                }
                // Every name gives found = 1 here and a new board is made if needed; Steam's
                // FindLeaderboard reports found = 0 for a board that does not exist, and only
                // FindOrCreateLeaderboard creates one.
                return new LeaderboardFindResult_t { m_hSteamLeaderboard = new SteamLeaderboard_t((ulong)index + 1), m_bLeaderboardFound = 1 };
            });
        }

        public static int GetLeaderboardEntryCount(SteamLeaderboard_t hSteamLeaderboard)
        {
            Board board = GetBoard(hSteamLeaderboard);
            return board == null ? 0 : board.Entries.Count;
        }

        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            return SteamLocal.Call(() => {
                var result = new LeaderboardScoreUploaded_t { m_hSteamLeaderboard = hSteamLeaderboard };
                Board board = GetBoard(hSteamLeaderboard);
                if (board == null)
                {
                    return result;
                }
                int previous = board.Entries.FindIndex(e => e.User == SteamLocal.User.m_SteamID);
                result.m_nGlobalRankNew = previous + 1;
                Entry entry = previous < 0 ? new Entry { User = SteamLocal.User.m_SteamID } : board.Entries[previous];
                bool keep = previous >= 0 && (entry.Score == nScore
                    || (eLeaderboardUploadScoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest && entry.Score > nScore));
                if (keep)
                {
                    return result;
                }
                if (previous >= 0)
                {
                    board.Entries.RemoveAt(previous);
                }
                entry.Score = nScore;
                // Details are not capped here, while Steam takes at most 64 per entry
                // (k_cLeaderboardDetailsMax).
                entry.Details = (pScoreDetails ?? new int[0]).Take(Math.Max(0, cScoreDetailsCount)).ToArray();
                entry.Name = SteamLocal.PersonaName;
                int rank = board.Entries.FindIndex(e => e.Score < nScore);
                rank = rank < 0 ? board.Entries.Count : rank;
                board.Entries.Insert(rank, entry);
                SaveBoard(board);
                result.m_bScoreChanged = 1;
                result.m_nGlobalRankNew = rank + 1;
                return result;
            });
        }

        // Ranks are 1-based. Global: ranks nRangeStart..nRangeEnd; GlobalAroundUser: the user's rank plus
        // nRangeStart..nRangeEnd (nothing if the user has no entry); Friends: the local user has no friends
        // here, so only the user's own entry.
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            return SteamLocal.Call(() => {
                var picked = new List<Downloaded>();
                Board board = GetBoard(hSteamLeaderboard);
                if (board != null)
                {
                    int own = board.Entries.FindIndex(e => e.User == SteamLocal.User.m_SteamID) + 1;
                    int first = own, last = own;
                    if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal)
                    {
                        first = nRangeStart;
                        last = nRangeEnd;
                    }
                    else if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser && own > 0)
                    {
                        first = own + nRangeStart;
                        last = own + nRangeEnd;
                    }
                    for (int rank = Math.Max(first, 1); rank <= Math.Min(last, board.Entries.Count); ++rank)
                    {
                        Entry e = board.Entries[rank - 1];
                        picked.Add(new Downloaded {
                            Entry = new LeaderboardEntry_t { m_steamIDUser = new CSteamID(e.User), m_nGlobalRank = rank, m_nScore = e.Score, m_hUGC = new UGCHandle_t(e.UGC) },
                            Details = (int[])e.Details.Clone(),
                        });
                    }
                }
                ulong id = s_nextDownload++;
                s_downloads[id] = picked.ToArray();
                return new LeaderboardScoresDownloaded_t { m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(id), m_cEntryCount = picked.Count };
            });
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            Downloaded[] set;
            pLeaderboardEntry = new LeaderboardEntry_t();
            if (!s_downloads.TryGetValue(hSteamLeaderboardEntries.m_SteamLeaderboardEntries, out set) || index < 0 || index >= set.Length)
            {
                return false;
            }
            pLeaderboardEntry = set[index].Entry;
            if (pDetails != null)
            {
                Array.Copy(set[index].Details, pDetails, Math.Max(0, Math.Min(cDetailsMax, Math.Min(pDetails.Length, set[index].Details.Length))));
            }
            return true;
        }

        // Attaches to the local user's entry, which must exist.
        public static SteamAPICall_t AttachLeaderboardUGC(SteamLeaderboard_t hSteamLeaderboard, UGCHandle_t hUGC)
        {
            return SteamLocal.Call(() => {
                var result = new LeaderboardUGCSet_t();
                Board board = GetBoard(hSteamLeaderboard);
                Entry own = board == null ? null : board.Entries.Find(e => e.User == SteamLocal.User.m_SteamID);
                if (own != null)
                {
                    own.UGC = hUGC.m_UGCHandle;
                    SaveBoard(board);
                }
                return result;
            });
        }

        public static bool SetAchievement(string pchName)
        {
            if (!SteamLocal.Initialized)
            {
                return false;
            }
            Achievements().Add(pchName);
            return true;
        }

        public static bool StoreStats()
        {
            if (!SteamLocal.Initialized)
            {
                return false;
            }
            // The stats are written at once to a local file before returning, where Steam's
            // StoreStats sends them to its servers and reports later through a UserStatsStored_t
            // callback.
            Directory.CreateDirectory(SteamLocal.UserFolder);
            File.WriteAllLines(AchievementFile, Achievements().OrderBy(a => a).ToArray());
            return true;
        }

        static HashSet<string> Achievements()
        {
            if (s_achievements == null)
            {
                s_achievements = new HashSet<string>(File.Exists(AchievementFile) ? File.ReadAllLines(AchievementFile) : new string[0]);
            }
            return s_achievements;
        }

        static Board GetBoard(SteamLeaderboard_t handle)
        {
            ulong index = handle.m_SteamLeaderboard - 1;
            return index < (ulong)s_boards.Count ? s_boards[(int)index] : null;
        }

        // A board file: one entry a line, in rank order: steam id, score, UGC handle, details (comma-separated), persona name; tab-separated.
        static Board LoadBoard(string name)
        {
            var board = new Board { Name = name };
            string path = Path.Combine(BoardFolder, name + ".txt");
            if (!File.Exists(path))
            {
                return board;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                string[] f = line.Split('\t');
                if (f.Length < 5)
                {
                    continue;
                }
                var entry = new Entry {
                    User = ulong.Parse(f[0]), Score = int.Parse(f[1]), UGC = ulong.Parse(f[2]), Name = f[4],
                    Details = f[3].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray(),
                };
                board.Entries.Add(entry);
                SteamLocal.Names[entry.User] = entry.Name;
            }
            return board;
        }

        static void SaveBoard(Board board)
        {
            Directory.CreateDirectory(BoardFolder);
            File.WriteAllLines(Path.Combine(BoardFolder, board.Name + ".txt"),
                board.Entries.Select(e => string.Join("\t", e.User, e.Score, e.UGC, string.Join(",", e.Details), e.Name)).ToArray());
        }
    }
}
