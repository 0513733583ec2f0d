using UnityEngine;

namespace PCE2.Define
{
	/// <summary>
	/// 描画に関する定数の定義
	/// </summary>
	public struct RenderConstants
	{
		/// <summary>
		/// These are mutable statics, not constants, so any code can change them at runtime.
		/// </summary>
		public static int SCREEN_WIDTH = 1920;	//スクリーンサイズ(X)
		public static int SCREEN_HEIGHT = 1080;//スクリーンサイズ(Y)
		
		private static Color _colorZero = new Color( 0f, 0f, 0f, 0f );
		/// <summary>
		///	色ゼロ
		/// </summary>
		/// <value>
		/// The color of the zero.
		/// </value>
		public static Color ColorZero
		{
			// Color is a struct, so callers get a copy and cannot change the stored zero color.
			get{ return _colorZero; }
		}
	}
}
