/*
 * Queue of script events. Notify appends an event with a value, Update sends the queued events to
 * the given VM in arrival order and empties the queue, and ResetNotify discards them.
 */
using System.Collections.Generic;
using XMLScript;

/// <summary>
/// ゲーム動作に伴うミッション通知用クラス
/// </summary>
class QuestNotify {
	private class NotifyParam {
		public XMLScript.Event _event;
		public int _value;
		
		public NotifyParam(XMLScript.Event evt, int value) {
			_event = evt;
			_value = value;
		}
	}
	
	private List<NotifyParam> _notifyList;
	
	public QuestNotify() {
		_notifyList = new List<NotifyParam>();
	}

	/// <summary>
	/// ゲーム更新毎のパズル通知処理.
	/// </summary>
	public void Update(XMLScript.ScriptVM vm) {	
		for (var i = 0; i < _notifyList.Count; i++) {
			// Only the event is sent; the stored value is not passed to the VM.
			vm.sendEvent(_notifyList[i]._event);
		}
		
		_notifyList.Clear();
	}
	
	/// <summary>
	/// 指定したパズルの通知を追加する.
	/// value...TAG_SCORE_500 の場合に500点をスコアに追加するため「100」を指定するケース
	/// </summary>
	public void Notify(XMLScript.Event evt, int value = 0) {
		NotifyParam param = new NotifyParam(evt, value);
		_notifyList.Add(param);
	}

	public void ResetNotify() {
		_notifyList.Clear();
	}
}
