/*
 * Runs a dialog mode built on ModeDLBase. Initialization finds the UI camera's UIFilter and the
 * dialog's ButtonDisplay. Each update ends the mode when DLDialog reports a value of 0. Ending
 * notifies ModeManager that focus is lost, waits until the filter rate reaches exactly zero and
 * then resets the button display. On sign-out, all dialogs are deleted.
 */
using UnityEngine;
using System.Collections;
using ArcadeHistory;

namespace UI
{

	public class ModeDialog : ModeDLBase
	{
		//==================================================================================
		//データメンバ

		UIFilter mFilter;

		//==================================================================================
		//メソッド
		protected override IEnumerator _Initialize () 
		{
			mFilter = SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera (BellaZaSet.CameraLabel.UI).GetComponent<UIFilter> ();

			//ButtonDisplayのシングルトンの初期化
			mButtonDisplay = GameObject.Find ("DialogCanvas/ButtonDisplayGroup").GetComponent<ButtonDisplay>();

			yield return 0;
		}

		//------------------------------------------------------------------------
		protected override void _Update () 
		{
			if (DORLABEX.MonoBehaviourSingleton<DORLABEX.DLDialog>.Instance.GetDialogVal() == 0)
			{
				End(false);
			}
		}

		//-------------------------------------------------------
		protected override IEnumerator _EndScene()
		{
			SingletonMonoBehaviour<ModeManager>.Instance.NotifyLostFocus (this);

			// Waits at least one frame, then keeps yielding until FilterRate equals 0.0f exactly,
			// before the reset below.
			do {
				yield return 0;
			} while (mFilter.FilterRate != 0.0f);

			//消える物をリセット
			mButtonDisplay.Reset();

		}


		//------------------------------------------------------------------------
		//このモードの外部でサインアウトが行われる時に呼び出されるメソッド
		public override void NotifySignedOut()
		{
			DORLABEX.MonoBehaviourSingleton<DORLABEX.DLDialog>.Instance.DeleteAll();
		}

	}
}
