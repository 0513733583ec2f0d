using UnityEngine;
using PCE2;

/// <summary>
/// ボスの終了ステート
/// </summary>
public class StateBossGameEnd : StateBossBase
{
	/*!
	 * @brief コンストラクタ
	 */
	public StateBossGameEnd()
	{
		_modeCnt.Reset( false );
	}

	/*!
	 * @brief 初期化
	 */
	public override void Init()
	{
		// This state does nothing after the timer reset.
		_modeCnt.Reset( true );
	}

	/*!
	 * @brief 更新
	 */
	public override void Update()
	{
	}

	/*!
	 * @brief 終了処理
	 */
	public override void Term()
	{
	}
}
