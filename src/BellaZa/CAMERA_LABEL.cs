namespace BellaZa
{
	/// <summary>
	/// 動作させたいカメラのラベルを定義しています。
	/// </summary>
	public enum CAMERA_LABEL
	{
		/// <summary>
		/// kNone is explicitly -1, so kGameStart is 0 and kGameNormal is 1; keep that order if the
		/// values are used as indices.
		/// </summary>
		kNone = -1, ///< 全オフ。
		kGameStart, ///< ゲーム開始時に使うカメラ(全景カメラ)
		kGameNormal ///< ゲーム中で主に使われるカメラ
	}
}
