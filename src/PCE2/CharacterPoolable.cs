using UnityEngine;

namespace PCE2 {
	/// <summary>
	/// キャラクターのプールで、管理するに実装されるインターフェース
	/// </summary>
	public interface CharacterPoolable {

		/// <summary>
		/// 初期化(ロード直後に呼ばれます)
		/// </summary>
		void Initialize();

		/// <summary>
		/// 生成時の設定
		/// (プールから生成直後に呼ばれます)
		/// </summary>
		void CreateSetup();

		/// <summary>
		/// 破棄時の設定
		/// (プールに戻る直前に呼ばれます)
		/// </summary>
		void DestroySetup();
	}
}
