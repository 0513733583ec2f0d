/*
 * Identifies a player in leaderboard results by display name and Steam ID, along with a board
 * number, a Steam UGC handle and a flag, all set by the five-argument constructor.
 */
using UnityEngine;

using Steamworks;

namespace MisaRel {
	public class NetworkUserInfo{

		public string UserName;

		public CSteamID steamID;
		public int boardID;
		public UGCHandle_t handle;

		public bool under50;

		public NetworkUserInfo(){}

        public NetworkUserInfo(string _UserName) {
            UserName = _UserName;
        }

		public NetworkUserInfo (string personName, CSteamID _steamID, int _boardID, UGCHandle_t _handle, bool _under50) {
			UserName = personName;
			steamID = _steamID;
			boardID = _boardID;
			handle = _handle;
			under50 = _under50;
		}

		public override string ToString(){
			return UserName;
		}

        /// <summary>
        /// Reads the 32-bit account part of the Steam ID.
        /// </summary>
        public uint getAccountID()
        {
            return steamID.GetAccountID().m_AccountID;
        }
	}
}
