/*
 * Supplies a ranking backend that does nothing: every SimpleRanking request returns false and both
 * counts are 0, so none of its events is ever raised. SimpleNetworkMessage carries an exception
 * and dispatches itself to a SimpleNetworkMessageAcceptable visitor.
 */
using System;
using UnityEngine;

using Steamworks;

namespace MisaRel
{
	public class SimpleNetworkMessage : NetworkMessage
	{
		/// <summary>
		/// Public so that error handlers can read the failure behind the message.
		/// </summary>
		public Exception exception;

		public SimpleNetworkMessage (Exception exc) {
			exception = exc;
		}

		public override void AcceptSome (GaltaRio.MessageAcceptable acceptable)
		{
			// The as-cast gives null for any other acceptable type, and the following call then
			// throws.
			SimpleNetworkMessageAcceptable sAcceptable = acceptable as SimpleNetworkMessageAcceptable;
			sAcceptable.AcceptSimpleetworkMessage (this);
		}
	}

	public class SimpleRanking : BaseRanking {

		public SimpleRanking () {
		}

		public override bool RequestUserGameData (int courseID, NetworkUserInfo userInfo)
		{
			return false;
		}

		public override bool SendGameDataByCourseID (int courseID, ulong score, byte[] data)
		{
			return false;
		}

		public override bool RequestRankingList (int courseID, int firstIndex, int count)
		{
			return false;
		}

        public override bool RequestFriendRankingList(int courseID, int firstIndex, int count) {
            return false;
        }

        public override bool RequestOwnRankFriendRankingList(int courseUD) {
            return false;
        }

        public override bool RequestGetOwnRank(int courseID){
			return false;
		}

        public override int GetFriendTotalRankCount()
        {
            return 0;
        }

        public override int GetTotalRankCount()
        {
            return 0;
        }

        public override bool ShowFriendProfile (NetworkUserInfo friendInfo, EndOfShowProfile callBack)
		{
			return false;
		}

	}
}
