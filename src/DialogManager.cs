/*
 * Opens dialog windows: the first one creates dialog mode through ModeManager, then each
 * instantiates the prefab and hands it to DLDialog at the parameter's priority; IsShowDialog
 * reports whether a ModeDialog exists.
 */
using UnityEngine;
using UI;
using Message;

/// <summary>
/// ダイアログ管理クラス
/// </summary>
public class DialogManager : SingletonMonoBehaviour<DialogManager>
{
	//ダイアログのプレハブ
	public GameObject PCE2DialogWindowPrefab;

	/// <summary>
	/// ダイアログ表示
	/// </summary>
	/// <returns>ダイアログウィンドウ</returns>
	public PCE2DialogWindow ShowDialog(PCE2DialogParam iDialogParam)
	{
		//現在表示中でなければ、ダイアログモードを作る
		if (IsShowDialog() == false)
		{
			// Later dialogs skip this call while a ModeDialog exists.
			ModeManager.Instance.CreateDialog();
		}
		//ダイアログのインスタンス作成
		GameObject obj = GameObject.Instantiate(PCE2DialogWindowPrefab);
		//プレハブから、ダイアログウィンドウ出す
		PCE2DialogWindow window = DORLABEX.MonoBehaviourSingleton<DORLABEX.DLDialog>.Instance.ShowDialog(obj, iDialogParam.Priority) as PCE2DialogWindow;
		//パラメーター反映
		if(window != null)
		{
			window.Parameter = iDialogParam;
		}

		// Callers get null when the shown window is not a PCE2DialogWindow, with no parameter
		// applied.
		return window;
	}

	/// <summary>
	/// ダイアログ表示中かどうか
	/// </summary>
	/// <returns>trueなら表示中</returns>
	public bool IsShowDialog()
	{
		return ModeManager.Instance.IsExistMode<ModeDialog>();
	}

}
