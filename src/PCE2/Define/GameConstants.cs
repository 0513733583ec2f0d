using UnityEngine;

namespace PCE2.Define
{
	/// <summary>
	/// ゲーム内に使用する各種定数群
	/// </summary>
	public struct GameConstants
	{
		/// <summary>
		/// フレームの上限
		/// </summary>
		public static int Framerate
		{
			// A fixed 60, so TimePerFrame is 1/60, about 0.0167 seconds.
			get
			{
				return 60;
			}
		}
		/// <summary>
		/// 1フレームあたりの秒数
		/// </summary>
		public static readonly float TimePerFrame = ( 1.0f / (float)Framerate );
	}
}
