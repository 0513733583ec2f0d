/*
 * Mode that passes straight through: _Initialize waits two frames and then calls End, and
 * _Terminate waits one more frame and asks ModeManager to create the mode chosen by _nextMode. For
 * NONE no case matches, so no following mode is created.
 */
using System.Collections;
using System.Collections.Generic;
using PCE2;
using UnityEngine;
using UI;

/// <summary>
/// ローカルアカウントのピッカー
/// </summary>
public class ModeAccountSelect : ModeDLBase
{
	// 状態
	private Phase _phase;
	/// <summary>
	/// Starts at NONE, so _Terminate creates nothing unless this is set beforehand.
	/// </summary>
	private NextMode _nextMode;
	private AcPickerStat _acPickerStat;
	private bool _isCheckCancel;
	private CountTimer _cancelTimer = new CountTimer(true);

	private enum Phase
	{
		INIT = 0,
		ACCOUNT_PICKER,		// ローカルアカウントの選択、消去
		SET_ACCOUNT,		// ★妥当性確認して決定する　このピッカーで決まったアカウントを使う！
		WAIT_DIALOG,
		END,
	}

	private enum NextMode
	{
		NONE = 0,
		ENGAGE,
		ENTRANCE,
		TITLE,
	}

	// アカウントピッカーのステータス
	private enum AcPickerStat
	{
		CLOSED = 0,
		OPEN,
		SELECTED,
		CANCELED,
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public ModeAccountSelect() { }

	/// <summary>
	/// (非推奨)初期化
	/// </summary>
	/// <returns></returns>
	protected override IEnumerator _Initialize()
	{
		// 待ちフレームで一応インスタンス作成を待つ
		yield return 0;
		// The two waits give other instances frames to come into being before End is called.
		yield return 0;

		// すぐ終わる！
		End();
		yield break;
	}

	/// <summary>
	/// (非推奨)終了
	/// </summary>
	/// <returns></returns>
	protected override IEnumerator _Terminate()
	{
		yield return 0;

		// 次のモードへ移行処理
		switch (_nextMode)
		{
		// Each case creates the next mode through ModeManager, whose Instance finds or builds its
		// component.
		case NextMode.ENGAGE: SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeEngage>(); break;
		case NextMode.ENTRANCE: SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeEntrance>(); break;
		case NextMode.TITLE: SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeTitle>(); break;
		}
	}
}
