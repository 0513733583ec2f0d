/*
 * Wraps the Steamworks API in one persistent Unity component that starts Steam once, runs its
 * callbacks every frame and turns asynchronous Steam calls into coroutines. Awake initializes
 * Steam, reads the user's identity and starts a scan that caches stage leaderboard handles by
 * name. The public Request and Upload methods first look up a board, from the cache or else from
 * Steam, and then start a second coroutine for the request itself. Each request coroutine
 * registers a CallResult for the returned handle and checks a local flag every frame; the callback
 * calls the caller's dispatch and then clears the flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MisaRel;

using Steamworks;

namespace GaltaRio
{
    /// <summary>
    /// SteamAPIのラッパ。初期化の保証やフレーム単位でのコールバック実行を行う
    /// </summary>
    public class SteamService : MonoBehaviour
    {
        /// <summary>
        /// The single live instance. Awake sets it and OnDestroy clears it, so a second component
        /// destroys its own GameObject rather than replacing this one.
        /// </summary>
        private static SteamService s_instance = null;

        public static SteamService Instance
        {
            get
            {
                // When no instance exists, AddComponent runs Awake immediately, and Awake
                // registers the new component in s_instance, so the caller gets a working instance
                // in one step.
                return s_instance ?? new GameObject("SteamService").AddComponent<SteamService>();
            }
        }

        /// <summary>
        /// Static, so it outlives the instance. It turns true only after a successful
        /// SteamAPI.Init, and any later Awake of a fresh instance in the same session then throws
        /// instead of initializing Steam again.
        /// </summary>
        private static bool s_EverInialized = false;
        private bool m_bInitialized = false;

        /// <summary>
        /// Reads through Instance, so asking for this property creates the service, and tries to
        /// initialize Steam, if no instance exists yet.
        /// </summary>
        public static bool Initialized
        {
            get
            {
                return Instance.m_bInitialized;
            }
        }

        /// <summary>
        /// Stays Guest, and the two IDs stay zero, when Steam fails to initialize, because Awake
        /// then skips the user lookup.
        /// </summary>
        private string accountName = "Guest";
        private uint accountID;
        private ulong steamid;

        /// <summary>
        /// Caches leaderboard handles under names such as Stage01. FindBoardsCoroutine and
        /// findHandle fill it, and findHandle and GetTotalRankCount read it.
        /// </summary>
        Dictionary<string, SteamLeaderboard_t> leaderBoardTable = new Dictionary<string, SteamLeaderboard_t>();

        void Awake()
        {
            // A duplicate component removes its whole GameObject and returns before it touches
            // Steam or the static flags.
            if (s_instance != null)
            {
                Destroy(gameObject);
                return;
            }
            s_instance = this;

            if (s_EverInialized)
            {
                throw new System.Exception("Tried to Initialize the SteamAPI twice in one session!");
            }

            // 破棄されないゲームオブジェクトにする
            DontDestroyOnLoad(gameObject);

            // Steam初期化
            m_bInitialized = SteamAPI.Init();
            // On failure the component stays alive but uninitialized: Update runs no callbacks,
            // FindHandle returns false and the board scan never starts.
            if (!m_bInitialized)
            {
                return;
            }

            s_EverInialized = true;

            // ユーザー情報取得
            {
                CSteamID user = SteamUser.GetSteamID();
                this.accountName = SteamFriends.GetFriendPersonaName(user);
                // accountID is the 32-bit account part of the 64-bit steamid, and
                // FindBoardsCoroutine hands it to the file manager.
                this.accountID = user.GetAccountID().m_AccountID;
                this.steamid = SteamUser.GetSteamID().m_SteamID;
            }

            // Started by its string name, so Unity looks up the FindBoardsCoroutine method below
            // and runs it.
            StartCoroutine("FindBoardsCoroutine");
        }

        /// <summary>
        /// Returns false without calling Steam when initialization failed.
        /// </summary>
        public bool isCloudStorageEnable()
        {
            return (m_bInitialized)
            ? SteamRemoteStorage.IsCloudEnabledForAccount()
            : false;
        }

        void OnDestroy()
        {
            if (s_instance != this)
            {
                return; // early return
            }
            s_instance = null;

            // Shutdown only ever follows a successful Init, so a failed or duplicate instance
            // leaves Steam alone.
            if (!m_bInitialized)
            {
                return; // early return
            }

            // Steamシャットダウン
            SteamAPI.Shutdown();
        }

        /// <summary>
        /// Every CallResult in this class is delivered from this RunCallbacks call, so each waiting
        /// coroutine resumes on a later frame and on the main thread.
        /// </summary>
        void Update()
        {
            if (!m_bInitialized)
            {
                return; // early return
            }

            // Steamコールバック実行
            SteamAPI.RunCallbacks();
        }

        /* Leaderboardをすべて問い合わせする */
        System.Collections.IEnumerator FindBoardsCoroutine()
        {
            // Passes the account ID to the file manager before the scan. The coroutine only starts
            // after a successful Init, so the ID has been filled in by then.
            X64ASyncFileManager.Instance.setUserID(accountID);
            // Looks up one board at a time: i from 0 to 29 gives Stage01 to Stage30, the same
            // names findHandle builds for boardID 1 to 30.
            for (int i = 0; i < 30; ++i) {
                string boardName = string.Format("Stage{0:D2}", i + 1);
                // Skips a name that findHandle already cached while this scan was waiting on an
                // earlier board.
                if (this.leaderBoardTable.ContainsKey(boardName)) {
                    continue; // early continue
                }

                bool wait = true;
                var 結果 = CallResult<LeaderboardFindResult_t>.Create(delegate (LeaderboardFindResult_t param, bool failure) {
                    // Caches a name only when Steam found the board and reported no failure;
                    // otherwise the scan moves on without it.
                    if (param.m_bLeaderboardFound != 0)
                    {
                        if (! failure)
                        {
                            this.leaderBoardTable[boardName] = param.m_hSteamLeaderboard;
                        }
                    }

                    // Cleared on every outcome, so the loop below stops waiting once the result
                    // has been delivered.
                    wait = false;
                });

                SteamAPICall_t handle = SteamUserStats.FindLeaderboard(boardName);
                if (handle == SteamAPICall_t.Invalid)
                {
                    // An invalid handle means no callback will come, so the board is skipped
                    // without waiting.
                    continue;
                }

                // onFindBoardが呼ばれるまで待つ
                結果.Set(handle);
                while (wait)
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Receives the board handle, or null when the lookup could not be made or failed.
        /// </summary>
        public delegate void FindDispatch(SteamLeaderboard_t? board);

        /* ボードを探す "Coroutine" */
        IEnumerator findHandle(int boardID, FindDispatch dispatch)
        {
            // Uses the board number as it is, so boardID 3 looks up Stage03, and numbers above 99
            // keep all their digits, as in Stage100.
            string boardName = string.Format("Stage{0:D2}", boardID);
            // On a cache hit, dispatch runs during StartCoroutine's first step, before FindHandle
            // returns.
            if (this.leaderBoardTable.ContainsKey(boardName))
            {
                SteamLeaderboard_t board = this.leaderBoardTable[boardName];
                dispatch(board);
                yield break; // early exit
            }

            bool wait = true;
            var 結果 = CallResult<LeaderboardFindResult_t>.Create(delegate (LeaderboardFindResult_t param, bool failure) {
                // On failure dispatch gets null; on success the handle is cached and then passed
                // to dispatch.
                if (!failure)
                {
                    // The indexer overwrites a duplicate key, which can happen if FindBoardsCoroutine
                    // caches the same name while this lookup is pending.
                    this.leaderBoardTable[boardName] = param.m_hSteamLeaderboard;
                    dispatch(param.m_hSteamLeaderboard);
                }
                else
                {
                    dispatch(null);
                }
                wait = false;
            });

            SteamAPICall_t handle = SteamUserStats.FindLeaderboard(boardName);
            if (handle != SteamAPICall_t.Invalid)
            {
                // onFindBoardが呼ばれるまで待つ
                結果.Set(handle);
                while (wait)
                {
                    yield return null;
                }
            }
            else
            {
                // No callback will come for an invalid handle, so the caller is told here with
                // null.
                dispatch(null);
                yield break; // early exit
            }
        }

        /// <summary>
        /// Returns false when Steam isn't initialized, and dispatch is then never called. True only
        /// means the lookup was started.
        /// </summary>
        bool FindHandle(int boardID, FindDispatch dispatch)
        {
            if (m_bInitialized)
            {
                StartCoroutine(findHandle(boardID, dispatch));
                return true;
            }
            return false;
        }

        /* スコアていしゅつ */
        static readonly LeaderboardScoreUploaded_t failedUpload = new LeaderboardScoreUploaded_t(); // スコアを送れなかった場合の値

        /* ボードを探してからスコアを送信する "Coroutine" */
        public System.Collections.IEnumerator uploadScore(SteamLeaderboard_t leaderboardHandle, ulong scorePoint, byte[] nullable_replaydata, CallResult<LeaderboardScoreUploaded_t>.APIDispatchDelegate dispatch)
        {
            // Sends no extra detail values, so the detail count passed below is 0.
            int[] scoreDetail = new int[] { };
            bool wait = true;

            var scoreUpload = CallResult<LeaderboardScoreUploaded_t>.Create(delegate (LeaderboardScoreUploaded_t param, bool faiture) {
                dispatch(param, faiture);
                wait = false;
            });

            // KeepBest tells Steam to keep the user's better score by the board's sort order. The
            // unchecked cast to int keeps the low 32 bits, so 4294967297 would arrive as 1.
            SteamAPICall_t handle = SteamUserStats.UploadLeaderboardScore(leaderboardHandle, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, (int)scorePoint, scoreDetail, 0);
            if (handle != SteamAPICall_t.Invalid)
            {
                // オンセットが呼ばれるまで待つ
                scoreUpload.Set(handle);
                while (wait)
                {
                    yield return null;
                }
            }
            else
            {
                // When the call can't be issued, callers get the shared empty result with failure
                // set to true.
                dispatch(failedUpload, true);
                yield break;
            }
        }


        /* ゲームボードにスコアを送信する
         * nullable_dataは同梱データ。使わない場合はnull
         */
        public bool UploadScore(int boardID, ulong score, byte[] nullable_data, CallResult<LeaderboardScoreUploaded_t>.APIDispatchDelegate dispatch)
        {
            // Runs in two stages, finding the board and then uploading. The return value only says
            // whether the lookup started; dispatch later gets either the upload result or
            // failedUpload.
            var mr = FindHandle(boardID, delegate (SteamLeaderboard_t? nullable_handle) {
                if (nullable_handle != null)
                {
                    StartCoroutine(uploadScore((SteamLeaderboard_t)nullable_handle, score, nullable_data, dispatch));
                }
                else
                {
                    dispatch(failedUpload, true);
                }
            });

            return mr;
        }


        /* ゲームボードランキング取得 */
        static readonly LeaderboardScoresDownloaded_t failedDownloadRequest = new LeaderboardScoresDownloaded_t();

        /// <summary>
        /// Passes firstIndex and lastIndex to Steam unchanged; what they mean depends on reqtype.
        /// </summary>
        System.Collections.IEnumerator requestRanking(
            SteamLeaderboard_t leaderboardHandle,
            ELeaderboardDataRequest reqtype,
            int firstIndex,
            int lastIndex,
            CallResult<LeaderboardScoresDownloaded_t>.APIDispatchDelegate dispatch)
        {
            bool wait = true;
            var result = CallResult<LeaderboardScoresDownloaded_t>.Create(delegate (LeaderboardScoresDownloaded_t param, bool failure) {
                dispatch(param, failure);
                wait = false;
            });

            SteamAPICall_t handle = SteamUserStats.DownloadLeaderboardEntries(leaderboardHandle, reqtype, firstIndex, lastIndex);
            if (handle != SteamAPICall_t.Invalid)
            {
                result.Set(handle);
                while (wait)
                {
                    yield return null;
                }
            }
            else
            {
                dispatch(failedDownloadRequest, true);
                yield break;
            }
        }

        /* ランキング表示 */
        public bool RequestRanking(int boardID, int firstIndex, int count, CallResult<LeaderboardScoresDownloaded_t>.APIDispatchDelegate dispatch)
        {
            var mr = FindHandle(boardID, delegate (SteamLeaderboard_t? nullable_handle) {
                if (nullable_handle != null)
                {
                    // Turns a count into an inclusive range: firstIndex 1 with count 10 requests
                    // ranks 1 through 10.
                    StartCoroutine(requestRanking(
                        (SteamLeaderboard_t)nullable_handle,
                        ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal,
                        firstIndex, firstIndex + count - 1,
                        dispatch));
                }
                else
                {
                    dispatch(failedDownloadRequest, true);
                }
            });

            return mr;
        }

        /* 自分のスコア表示 */
        public bool RequestOwnRanking(int boardID, CallResult<LeaderboardScoresDownloaded_t>.APIDispatchDelegate dispatch)
        {
            var mr = FindHandle(boardID, delegate (SteamLeaderboard_t? nullable_handle) {
                if (nullable_handle != null)
                {
                    // For GlobalAroundUser the range is relative to the user, so 0 to 0 asks for
                    // the user's own entry only.
                    StartCoroutine(requestRanking(
                        (SteamLeaderboard_t)nullable_handle,
                        ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser,
                        0, 0,
                        dispatch));
                }
                else
                {
                    dispatch(failedDownloadRequest, true);
                }
            });

            return mr;
        }

        /* 友達のスコア表示 */
        public bool RequestFriendRanking(int boardID, CallResult<LeaderboardScoresDownloaded_t>.APIDispatchDelegate dispatch)
        {
            var mr = FindHandle(boardID, delegate (SteamLeaderboard_t? nullable_handle) {
                if(nullable_handle != null)
                {
                    // Steamworks ignores the range for Friends requests, so the zeros have no
                    // effect.
                    StartCoroutine(requestRanking(
                        (SteamLeaderboard_t)nullable_handle,
                        ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends,
                        0, 0,
                        dispatch));
                }
                else
                {
                    dispatch(failedDownloadRequest, true);
                }
            });

            return mr;
        }

        /* タスクを投げる */
        public delegate void Task();

        /// <summary>
        /// Waits one frame first, so the task runs on a later frame than the RequestTask call,
        /// inside the coroutine on the main thread.
        /// </summary>
        System.Collections.IEnumerator Coroutine(Task task)
        {
            yield return null;
            task();
        }

        /// <summary>
        /// Returns true whether or not Steam is initialized.
        /// </summary>
        public bool RequestTask(Task task)
        {
            StartCoroutine(Coroutine(task));
            return true;
        }

        /// <summary>
        /// Reads only the cache. It returns -1 until the scan or a lookup has found the board, and
        /// after that the entry count Steam holds for it.
        /// </summary>
        public int GetTotalRankCount(int boardID)
        {
            string boardName = string.Format("Stage{0:D2}", boardID);
            if (this.leaderBoardTable.ContainsKey(boardName))
            {
                SteamLeaderboard_t board = this.leaderBoardTable[boardName];
                return SteamUserStats.GetLeaderboardEntryCount(board);
            }
            return -1;
        }

        public delegate void SaveCompleteDispatch(RemoteStorageFileWriteAsyncComplete_t param, bool failure);
        static readonly RemoteStorageFileWriteAsyncComplete_t writeAsyncFailed = new RemoteStorageFileWriteAsyncComplete_t();

        /// <summary>
        /// Sends the file name and the data to remote storage, with data.Length as the byte count.
        /// </summary>
        System.Collections.IEnumerator requestFileSave(string stagename, byte[] data, SaveCompleteDispatch dispatch)
        {
            bool wait = true;
            var result = CallResult<RemoteStorageFileWriteAsyncComplete_t>.Create(delegate (RemoteStorageFileWriteAsyncComplete_t param, bool failure) {
                dispatch(param, failure);
                wait = false;
            });

            SteamAPICall_t handle = SteamRemoteStorage.FileWriteAsync(stagename, data, (uint)data.Length);
            if (handle != SteamAPICall_t.Invalid)
            {
                result.Set(handle);
                while (wait)
                {
                    yield return null;
                }
            }
            else
            {
                dispatch(writeAsyncFailed, true);
                yield break;
            }
        }

        /* ローカルに保存する */
        public bool RequestFileSave(int boardID, byte[] data, SaveCompleteDispatch dispatch)
        {
            // Board 5 writes Replay/Stage05.dat. RequestFileShare builds the same name, so it
            // shares the file this method wrote.
            string stagename = string.Format("Replay/Stage{0:D2}.dat", boardID);
            StartCoroutine(requestFileSave(stagename, data, dispatch));
            return true;
        }

        public delegate void FileSharedDispatch(RemoteStorageFileShareResult_t param, bool failure);
        static readonly RemoteStorageFileShareResult_t fileShareFailed = new RemoteStorageFileShareResult_t();

        System.Collections.IEnumerator requestFileShare(string stagename, FileSharedDispatch dispatch)
        {
            bool wait = true;
            var result = CallResult<RemoteStorageFileShareResult_t>.Create(delegate (RemoteStorageFileShareResult_t param, bool failure) {
                dispatch(param, failure);
                wait = false;
            });

            SteamAPICall_t handle = SteamRemoteStorage.FileShare(stagename);
            if (handle != SteamAPICall_t.Invalid)
            {
                result.Set(handle);
                while (wait)
                {
                    yield return null;
                }
            }
            else
            {
                dispatch(fileShareFailed, true);
                yield break;
            }
        }

        /* SteamUGCに保存ファイルを置く
         * 投稿するファイルは、ローカルに保存されている必要あり */
        public bool RequestFileShare(int boardID, FileSharedDispatch dispatch)
        {
            string stagename = string.Format("Replay/Stage{0:D2}.dat", boardID);
            StartCoroutine(requestFileShare(stagename, dispatch));
            return true;
        }

        public delegate void AttachUGC(LeaderboardUGCSet_t param, bool failure);
        static readonly LeaderboardUGCSet_t attachFailed = new LeaderboardUGCSet_t();

        // アップロードしたファイル(ugcHandle)をスコアに紐づける
        System.Collections.IEnumerator requestAttachLeaerboard(SteamLeaderboard_t board, UGCHandle_t ugcHandle, AttachUGC dispatch)
        {
            bool wait = true;
            var result = CallResult<LeaderboardUGCSet_t>.Create(delegate (LeaderboardUGCSet_t param, bool failure) {
                dispatch(param, failure);
                wait = false;
            });

            // Links the uploaded file to the user's entry on that board; dispatch gets Steam's
            // result.
            SteamAPICall_t handle = SteamUserStats.AttachLeaderboardUGC(board, ugcHandle);
            if (handle != SteamAPICall_t.Invalid)
            {
                result.Set(handle);
                while (wait)
                {
                    yield return null;
                }
            }
            else
            {
                dispatch(attachFailed, true);
                yield break;
            }
        }

        /* スコアにUGCを紐づける */
        public bool RequestAttachLeaerboard(SteamLeaderboard_t board, UGCHandle_t ugcHandle, AttachUGC dispatch)
        {
            // Returns true as soon as the coroutine starts, whatever the outcome turns out to be.
            StartCoroutine(requestAttachLeaerboard(board, ugcHandle, dispatch));
            return true;
        }


        public delegate void DownloadFile(byte[] data, bool failure);

        // UGCをダウンロードし、読み込んだデータを返す
        System.Collections.IEnumerator requestDownload(UGCHandle_t ugcHandle, uint priority, DownloadFile dispatch) 
        {
            bool wait = true;
            // On success the whole file is read in one call: the buffer is sized from
            // m_nSizeInBytes, the read starts at offset 0, and the Close action ends it.
            var result = CallResult<RemoteStorageDownloadUGCResult_t>.Create(delegate (RemoteStorageDownloadUGCResult_t param, bool failure) {
                if (failure)
                {
                    dispatch(null, true);
                }
                else
                {
                    var data = new byte[param.m_nSizeInBytes];
                    SteamRemoteStorage.UGCRead(ugcHandle, data, data.Length, 0, EUGCReadAction.k_EUGCRead_Close);
                    dispatch(data, false);
                }
                wait = false;
            });

            SteamAPICall_t handle = SteamRemoteStorage.UGCDownload(ugcHandle, priority);
            if (handle != SteamAPICall_t.Invalid)
            {
                result.Set(handle);
                while (wait)
                {
                    yield return null;
                }
            }
            else
            {
                // No callback will come for an invalid handle, so the failure is reported here
                // with null data.
                dispatch(null, true);
            }
        }

        public bool RequestUserGameData(int boardID, NetworkUserInfo userInfo, DownloadFile dispatch)
        {
            // A download starts only when userInfo.under50 is set and userInfo.boardID matches,
            // and it uses priority 0. In every other case the method returns false and never calls
            // dispatch.
            if (!userInfo.under50)
            {
                return false;
            }
            if (userInfo.boardID == boardID)
            {
                /* データを読み込みに問い合わせ */
                StartCoroutine(requestDownload(userInfo.handle, 0, dispatch));
                return true;
            }
            else
            {
                return false;
            }
        }

        public void OnApplicationFocus(bool focusStatus)
        {
            // Gaining focus fires ENTER on the platform system event, and losing it fires EXIT.
            PlatformManageObject.systemEvent.fireSystemEvent(focusStatus ? SystemEventType.ENTER : SystemEventType.EXIT);
        }
    }
}
