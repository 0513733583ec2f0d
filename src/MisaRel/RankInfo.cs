using UnityEngine;

namespace MisaRel
{
	/// <summary>
	/// ランキング情報。ランキングリスト取得時に表示するもの。
	/// </summary>
	public class RankInfo{

		/// <summary>
		/// ユーザー情報
		/// </summary>
		public NetworkUserInfo userInfo;

		/// <summary>
		/// ユーザー名。
		/// </summary>
		public string UserName{
			// Throws NullReferenceException when userInfo is null, which is possible after the
			// private parameterless constructor or when a caller passes null.
			get{ return userInfo.ToString (); }
		}

		/// <summary>
		/// 得点
		/// </summary>
		public ulong ScorePoint;

		/// <summary>
		/// 順位
		/// </summary>
		public int Rank;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		private RankInfo(){}

		/// <summary>
		/// Rank and ScorePoint are stored exactly as given; nothing here checks order or range.
		/// </summary>
		public RankInfo(NetworkUserInfo _userInfo, ulong _ScorePoint, int _rank){

			userInfo = _userInfo;
			ScorePoint = _ScorePoint;
			Rank = _rank;
		}
	}
}
