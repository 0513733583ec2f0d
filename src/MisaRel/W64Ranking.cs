/*
 * Serves leaderboard requests through SteamService. Each public request maps a course ID to a
 * board ID and returns false at once when Steam is not initialized. Otherwise it returns the
 * service's own result and answers later through the base class fire callbacks. Global results are
 * turned into RankInfo arrays and their board is remembered for GetTotalRankCount. Friend results
 * are cached together with their board ID, so later friend queries on the same board are answered
 * from the cache through RequestTask instead of a new download.
 */
using System;
using GaltaRio;
using Steamworks;

namespace MisaRel {
    /// <summary>
    /// SteamAPI版のBaseRanking.
    /// </summary>
    public class W64Ranking:BaseRanking {

        /// <summary>SteamAPIのサービスクラスのインスタンス.</summary>
        private SteamService service;

        /// <summary>
        /// Board of the last successful global or own-rank request; -1 means none. Every friend
        /// request resets it, so GetTotalRankCount returns -1 afterwards.
        /// </summary>
        private int lastRequestRankBoardID = -1;
        /// <summary>
        /// Cached friend board entries for currentBoardID; null before any load and also after a
        /// load that returned no entries.
        /// </summary>
        private RankInfo[] friendRanks;
        private RankInfo friendOwnRank;
        /// <summary>
        /// Board whose friend entries are held in friendRanks; -1 until the first successful friend
        /// download.
        /// </summary>
        private int currentBoardID = -1;

        public W64Ranking():base() {
            service = SteamService.Instance;
        }

        /// <summary>IDからBoardIDを得る.</summary>
        /// <returns>BoardID.</returns>
        /// <param name="courseID">ID.</param>
        private int GetBoardIDByCourseID(int courseID) {
            // Course 0xffff always maps to board 0, and every other course ID goes through
            // Framework.GetIndexOfCourseID.
            switch (courseID) {
                default:
                    return Framework.GetIndexOfCourseID(courseID);
                case 0xffff:
                    return 0;
            }
        }


        /// <summary>指定コースのランキングにプレイデータを送信.</summary>
        /// <returns>送信成功したらtrue</returns>
        /// <param name="courseID">コースのID.</param>
        /// <param name="score">得点.</param>
        /// <param name="data">プレイデータ.</param>
        public override bool SendGameDataByCourseID(int courseID,ulong score,byte[] data) {
            if(!SteamService.Initialized) {
                return false;
            }
            int boardID = GetBoardIDByCourseID(courseID);
            return service.UploadScore(boardID,score,data,(param,failure) => {
                if(failure) {
                    fireSendDataError(new W64NetworkMessage());
                    return;
                }
                // A nonzero m_bScoreChanged means the upload changed the stored score.
                bool changed = !(param.m_bScoreChanged==0);
                // Play data is attached only for a changed score whose new global rank is 50 or
                // better. For example, rank 12 with a changed score saves, shares and attaches the
                // data, while rank 51 just reports success with the changed flag.
                if(param.m_nGlobalRankNew<=50 && changed) {
                    if(service.RequestFileSave(boardID,data,(param2,failure2) => {
                        if(failure2) {
                        }
                        else {
                            service.RequestFileShare(boardID,(param3,failure3) => {
                                if(failure3) {
                                }
                                else {
                                    service.RequestAttachLeaerboard(param.m_hSteamLeaderboard,param3.m_hFile,(param4,failure4) => {
                                    });
                                }
                            });
                        }
                        // Success(true) is fired once the file save answers, whether that save
                        // failed or not, right after the share step is started and without regard
                        // to the share or attach results. If RequestFileSave itself returns false,
                        // no success or error is fired for this upload.
                        fireSendDataSuccess(true);
                    }
                    )
                        ) {
                    }
                }
                else {
                    fireSendDataSuccess(changed);
                }
            }
            );
        }

        /// <summary>ユーザーのプレイデータをリクエスト.</summary>
        /// <returns>リクエスト成功したらtrue</returns>
        /// <param name="courseID">コースのID.</param>
        /// <param name="userInfo">ユーザーの情報.</param>
        public override bool RequestUserGameData(int courseID,NetworkUserInfo userInfo) {
            if(!SteamService.Initialized) {
                return false;
            }
            int boardID = GetBoardIDByCourseID(courseID);
            return service.RequestUserGameData(boardID,userInfo,(param,failure) => {
                if(failure) {
                    fireGetUserGameDataError(new W64NetworkMessage());
                }
                else {
                    // The same userInfo that was passed in is fired back together with the
                    // downloaded result.
                    fireGotUserGameData(userInfo,param);
                }
            }
            );
        }

        /// <summary>自分のランキングをリクエスト.</summary>
        /// <returns>リクエスト成功したらtrue</returns>
        /// <param name="courseID">コースのID.</param>
        public override bool RequestGetOwnRank(int courseID) {
            if(!SteamService.Initialized) {
                return false;
            }
            int boardID = GetBoardIDByCourseID(courseID);
            return service.RequestOwnRanking(boardID,(param,failure) => {
                if(!failure) {
                    // Only entry 0 is read. With no entries, null is fired and
                    // lastRequestRankBoardID keeps its previous value.
                    if(param.m_cEntryCount>0) {
                        LeaderboardEntry_t entry;
                        int[] details = new int[0];
                        // A zero-length details array with a maximum of 0 reads the entry without
                        // its detail values.
                        SteamUserStats.GetDownloadedLeaderboardEntry(param.m_hSteamLeaderboardEntries,0,out entry,details,0);
                        // The bool passed is true for a global rank of 50 or better, the same
                        // cutoff SendGameDataByCourseID uses to attach play data.
                        RankInfo rankInfo = new RankInfo(new NetworkUserInfo(SteamFriends.GetFriendPersonaName(entry.m_steamIDUser),entry.m_steamIDUser,boardID,entry.m_hUGC,entry.m_nGlobalRank <= 50),(ulong)entry.m_nScore,entry.m_nGlobalRank);
                        fireGotOwnRank(rankInfo);
                        lastRequestRankBoardID = boardID;
                    }
                    else {
                        fireGotOwnRank(null);
                    }
                }
                else {
                    // A failed request clears the remembered board, so GetTotalRankCount returns
                    // -1 until a later success.
                    lastRequestRankBoardID = -1;
                    fireGetOwnRankError(new W64NetworkMessage());
                }
            }
            );
        }

        /// <summary>ランキング表の取得.
        ///表示順位は上位から1始まりで、参加者数より大きい指定をするとcount=0が返る.</summary>
        /// <returns>リクエストの送信に成功したらtrue.</returns>
        /// <param name="count">指定したい順位.</param>
        public override bool RequestRankingList(int courseID,int firstIndex,int count = 30) {
            if(!SteamService.Initialized) {
                return false;
            }
            int boardID = GetBoardIDByCourseID(courseID);
            return service.RequestRanking(boardID,firstIndex,count,(param,failure) => {
                if(!failure) {
                    RankInfo[] result = null;
                    // No entries leaves result null rather than an empty array, yet the board is
                    // still remembered as successful.
                    if(param.m_cEntryCount>0) {
                        result = new RankInfo[param.m_cEntryCount];
                        for(int i = 0;i<param.m_cEntryCount;i++) {
                            LeaderboardEntry_t entry;
                            int[] details = new int[0];
                            SteamUserStats.GetDownloadedLeaderboardEntry(param.m_hSteamLeaderboardEntries,i,out entry,details,0);
                            result[i] = new RankInfo(new NetworkUserInfo(SteamFriends.GetFriendPersonaName(entry.m_steamIDUser),entry.m_steamIDUser,boardID,entry.m_hUGC,entry.m_nGlobalRank <= 50),(ulong)entry.m_nScore,entry.m_nGlobalRank);
                        }
                    }
                    lastRequestRankBoardID = boardID;
                    fireGotRankingList(result);
                }
                else {
                    lastRequestRankBoardID = -1;
                    fireGetRankingListError(new W64NetworkMessage());
                }
            }
            );
        }

        /// <summary>ランキング表で呼び出せるユーザー数.
        ///リクエストが失敗したり、未処理の場合は-1が返る.</summary>
        /// <returns>ランキングに表示できるユーザーの数.</returns>
        public override int GetTotalRankCount() {
            if(lastRequestRankBoardID<0) {
                return -1;
            }
            // The count comes from the service for the remembered board, not from the entries
            // fetched.
            return service.GetTotalRankCount(lastRequestRankBoardID);
        }

        private void CallBackFriendRanking(int firstIndex,int count_max) {
            if(friendRanks!=null) {
                // Clamps to the cached length. With 25 friends, firstIndex 20 and count_max 10,
                // indices 20 to 24 are copied; firstIndex 30 gives a count of -5 and fires null.
                // firstIndex must not be negative, since Array.Copy throws for a negative source
                // index.
                if(firstIndex+count_max>friendRanks.Length) {
                    count_max = friendRanks.Length-firstIndex;
                }
                if(count_max>0) {
                    RankInfo[] result = new RankInfo[count_max];
                    Array.Copy(friendRanks,firstIndex,result,0,result.Length);
                    fireGotFriendList(result);
                    return;
                }
            }
            fireGotFriendList(null);
        }

        /// <summary>
        /// A null friendRanks, which happens when the board had no entries, is reported as no
        /// own rank.
        /// </summary>
        private void CallBackOwnFriendRanking() {
            CSteamID ownID = SteamUser.GetSteamID();
            // Linear search of the cache for the local user's Steam ID; the result is -1 when the
            // cache is null or the user is not in it.
            int index = friendRanks==null ? -1 : Array.FindIndex(friendRanks,(RankInfo e) => { return e.userInfo.steamID==ownID; }
            );
            if(index<0) {
                fireGotOwnFriendRank(null);
            }
            else {
                fireGotOwnFriendRank(friendRanks[index]);
            }
        }

        private void SetFriendRanking(int boardID,LeaderboardScoresDownloaded_t param) {
            RankInfo[] boardInfo = null;
            // No entries stores null. The next friend request then misses the cache and downloads
            // again, and GetFriendTotalRankCount returns -1.
            if(param.m_cEntryCount>0) {
                boardInfo = new RankInfo[param.m_cEntryCount];
                for(int i = 0;i<param.m_cEntryCount;i++) {
                    LeaderboardEntry_t entry;
                    int[] details = new int[0];
                    SteamUserStats.GetDownloadedLeaderboardEntry(param.m_hSteamLeaderboardEntries,i,out entry,details,0);
                    boardInfo[i] = new RankInfo(new NetworkUserInfo(SteamFriends.GetFriendPersonaName(entry.m_steamIDUser),entry.m_steamIDUser,boardID,entry.m_hUGC,entry.m_nGlobalRank <= 50),(ulong)entry.m_nScore,entry.m_nGlobalRank);
                }
            }
            currentBoardID = boardID;
            friendRanks = boardInfo;
        }

        /// <summary>フレンドのみのランキングの指定箇所から指定数のみ取得</summary>
        /// <returns>リクエストの送信に成功したら.</returns>
        /// <param name="courseID">コースのID.</param>
        /// <param name="firstIndex">ランキング表の開始箇所(ゼロから).</param>
        /// <param name="count_max">最大取得数.</param>
        public override bool RequestFriendRankingList(int courseID,int firstIndex,int count_max) {
            if(!SteamService.Initialized) {
                return false;
            }
            int boardID = GetBoardIDByCourseID(courseID);
            lastRequestRankBoardID = -1;
            // The cache is replaced only by a new friend download, which happens when the board
            // changes or the cache is null. A repeat request for the same board therefore sees no
            // newer friend scores.
            if(boardID==currentBoardID && friendRanks!=null) {
                return service.RequestTask(() => {
                    CallBackFriendRanking(firstIndex,count_max);
                });
            }
            return service.RequestFriendRanking(boardID,(param,failure) => {
                if(failure) {
                    // On failure, the previous cache and currentBoardID stay as they were.
                    fireGetFriendListError(new W64NetworkMessage()); 
                }
                else {
                    SetFriendRanking(boardID,param);
                    CallBackFriendRanking(firstIndex,count_max);
                }
            }
            );
        }

        /// <summary>フレンドのみのランキングから指定した順位を含む周辺ユーザーを最大取得数分を取得</summary>
        /// <returns>リクエストの送信に成功したら.</returns>
        /// <param name="courseID">コースのID.</param>
        public override bool RequestOwnRankFriendRankingList(int courseID) {
            if(!SteamService.Initialized) {
                return false;
            }
            int boardID = GetBoardIDByCourseID(courseID);
            lastRequestRankBoardID = -1;
            // Same cache rule as RequestFriendRankingList, answered through
            // CallBackOwnFriendRanking instead.
            if(boardID==currentBoardID && friendRanks!=null) {
                return service.RequestTask(() => {
                    CallBackOwnFriendRanking();
                });
            }
            return service.RequestFriendRanking(boardID,(param,failure) => {
                if(failure) {
                    fireGetOwnFriendRankError(new W64NetworkMessage()); 
                }
                else {
                    SetFriendRanking(boardID,param);
                    CallBackOwnFriendRanking();
                }
            }
            );
        }

        /// <summary>フレンドのみのランキングに呼び出せるユーザー数.リクエストが失敗したり、未処理の場合は-1が返る.</summary>
        /// <returns>フレンドのみのランキングに呼び出せるユーザー数.</returns>
        public override int GetFriendTotalRankCount() {
            if(friendRanks==null) {
                return -1;
            }
            // Returns the cached length for the board that was loaded last.
            return friendRanks.Length;
        }

        /// <summary>指定したフレンドの情報をプロフィールで表示</summary>
        /// <returns>プロフィールの表示に成功したらtrue.</returns>
        /// <param name="friendInfo">指定したフレンドの情報.</param>
        /// <param name="callBack">プロフィールを閉じてから実行する関数.</param>
        public override bool ShowFriendProfile(NetworkUserInfo friendInfo,EndOfShowProfile callBack) {
            // Always returns false and never calls callBack.
            return false;
        }
    }
}
