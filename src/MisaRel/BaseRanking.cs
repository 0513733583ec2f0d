/*
 * Defines the contract for an online leaderboard backend: request methods that return a bool
 * saying whether a request went out, plus events through which results and errors come back. A
 * subclass overrides the abstract requests and, when a response or failure arrives, calls the
 * protected fire helpers. Each helper raises its matching event only if a handler is attached.
 * Callers therefore subscribe to the events before making a request and take results from the
 * handlers, not from return values.
 */
using UnityEngine;

namespace MisaRel
{
	public abstract class BaseRanking
	{
		/// <summary>
		/// ゲームデータを送信する
		/// </summary>
		/// <returns><c>true</c>, if game data by course Id was sent, <c>false</c> otherwise.</returns>
		/// <param name="score">Score.</param>
		/// <param name="data">Data.</param>
		public abstract bool SendGameDataByCourseID(int courseID, ulong score, byte[] data);

		/// <summary>
		/// 送信ゲームデータを要求する
		/// </summary>
		/// <returns><c>true</c>, if user game data was requested, <c>false</c> otherwise.</returns>
		/// <param name="courseID">Course I.</param>
		/// <param name="userInfo">User info.</param>
		public abstract bool RequestUserGameData (int courseID, NetworkUserInfo userInfo);

		/// <summary>
		/// 自身の順位を要求する
		/// </summary>
		/// <returns><c>true</c>, if get own rank was requested, <c>false</c> otherwise.</returns>
		/// <param name="courseID">Course I.</param>
		public abstract bool RequestGetOwnRank(int courseID);

		/// <summary>
		/// Asks for a page of entries starting at firstIndex; the count defaults to 30.
		/// </summary>
		public abstract bool RequestRankingList (int courseID, int firstIndex, int count_max30=30);
        /// <summary>
        /// Unlike the requests, the total counts are returned directly instead of through an event.
        /// </summary>
        public abstract int GetTotalRankCount();

        public abstract bool RequestFriendRankingList(int courseID, int firstIndex, int count_max);
        public abstract bool RequestOwnRankFriendRankingList(int courseUD);
        public abstract int GetFriendTotalRankCount();

        /// <summary>
        /// Completion is reported through the callBack delegate rather than through an event.
        /// </summary>
        public abstract bool ShowFriendProfile (NetworkUserInfo friendInfo, EndOfShowProfile callBack);

		/// <summary>
		/// Each delegate type is declared next to the event that uses it, so handlers for each
		/// event share one signature.
		/// </summary>
		public delegate void sendRankingError (NetworkMessage message);
		public event sendRankingError SendRankingError;

		public delegate void sentRanking (bool newrecord);
		public event sentRanking SentRanking;

		public delegate void gotRankingList (RankInfo[] info);
		/// <summary> 取得したランキングを返す
		public event gotRankingList GotRankingList;

		public delegate void getRankingListError (NetworkMessage message);
		/// <summary> ランキングを取得するのにエラーが発生した
		public event getRankingListError GetRankingListError;

		public delegate void gotOwnRank (RankInfo info);
		/// <summary> 取得した自身の順位を返す
		public event gotOwnRank GotOwnRank;

		public delegate void getOwnRankError (NetworkMessage message);
		/// <summary> 自身の順位を取得するのにエラーが発生した
		public event getOwnRankError GetOwnRankError;

        public delegate void gotFriendList(RankInfo[] info);
        /// <summary> 取得したランキングを返す
        public event gotFriendList GotFriendList;

        public delegate void getFriendRankingError(NetworkMessage message);
        /// <summary> ランキングを取得するのにエラーが発生した
        public event getFriendRankingError GetFriendListError;

        public delegate void gotOwnFriendRank(RankInfo info);
        /// <summary>
        /// Declared with the gotOwnRank delegate type, so handlers take one RankInfo, like
        /// GotOwnRank; likewise GetOwnFriendRankError uses getOwnRankError.
        /// </summary>
        public event gotOwnRank GotOwnFriendRank;

        public delegate void getOwnRankFriendError(NetworkMessage message);
        /// <summary> 自身の順位を取得するのにエラーが発生した
        public event getOwnRankError GetOwnFriendRankError;

        public delegate void gotUserGameData(NetworkUserInfo info, byte[] gameData);
		/// <summary> ゲームデータを取得した</summary>
		public event gotUserGameData GotUserGameData;

		public delegate void getUserGameDataError(NetworkMessage message);
		/// <summary> ゲームデータ取得のエラーが発生した</summary>
		public event getUserGameDataError GetUserGameDataError;

		public delegate void EndOfShowProfile (int info);

		protected int senddata_less_than_this_rank = 51;

		/// <summary>
		/// Each fire helper checks for null first, because raising an event with no subscribers
		/// would throw; handlers run synchronously on the thread that calls the helper.
		/// </summary>
		protected void fireSendDataError(NetworkMessage message) {
			if(SendRankingError != null)
				SendRankingError(message);
		}

		protected void fireSendDataSuccess(bool newrecord) {
			if(SentRanking != null)
				SentRanking(newrecord);
		}

		protected void fireGotRankingList(RankInfo[] info){
			if(GotRankingList != null)
				GotRankingList (info);
		}

		protected void fireGetRankingListError(NetworkMessage message){
			if (GetRankingListError != null) {
				GetRankingListError (message);
			}
		}

		protected void fireGotFriendList(RankInfo[] info)
        {
			if(GotFriendList != null)
				GotFriendList (info);
		}

		protected void fireGetFriendListError(NetworkMessage message)
        {
			if (GetFriendListError != null) {
				GetFriendListError (message);
			}
		}

		protected void fireGotUserGameData (NetworkUserInfo userInfo, byte[] data)
		{
			if (GotUserGameData != null) {
				GotUserGameData (userInfo, data);
			}
		}

		protected void fireGetUserGameDataError (NetworkMessage message){
			if (GetUserGameDataError != null) {
				GetUserGameDataError (message);
			}
		}

		protected void fireGotOwnRank(RankInfo info){
			if (GotOwnRank != null) {
				GotOwnRank (info);
			}
		}

		protected void fireGetOwnRankError(NetworkMessage message){
			if (GetOwnRankError != null) {
				GetOwnRankError (message);
			}
		}

		protected void fireGotOwnFriendRank(RankInfo info){
			if (GotOwnFriendRank != null) {
				GotOwnFriendRank (info);
			}
		}

		protected void fireGetOwnFriendRankError(NetworkMessage message){
			if (GetOwnFriendRankError != null) {
				GetOwnFriendRankError (message);
			}
		}
	}
}
