/*
 * Queues dialog windows by priority and reveals them, keeping shown and waiting windows apart.
 * ShowDialog gives a window's component an increasing ID, parents and deactivates it, and adds it
 * to the waiting list. Each LateUpdate activates every waiting window of the highest waiting
 * priority, in ID order, when the foreground window's priority is no higher. HiddenDialog either
 * plays a shown window's disappear coroutine, which removes it from the shown list before the
 * object is destroyed, or destroys a waiting window at once. DLDialogWindowBase holds the status,
 * ID and priority and calls the overridable hooks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

namespace DORLABEX
{

	public class DLDialog : MonoBehaviourSingleton<DLDialog>
	{

		public GameObject DialogParentObject;

		/// <summary>
		/// Incremented after each registration, so IDs follow registration order and break ties
		/// between windows of equal priority.
		/// </summary>
		private uint mNextWindowID = 0;

		/// <summary>
		/// Windows in the order they were shown; the last entry is the foreground window.
		/// </summary>
		private List<DLDialogWindowBase> mShowDialogList = new List<DLDialogWindowBase>();

		private List<DLDialogWindowBase> mStockDialogList = new List<DLDialogWindowBase>();

		public void Initialize()
		{

		}

		/// <summary>
		/// Returns null and registers nothing when the object has no DLDialogWindowBase; otherwise
		/// the object stays inactive until LateUpdate shows it.
		/// </summary>
		public DLDialogWindowBase ShowDialog(GameObject iDialogObject, uint iPriority = 100)
		{
			DLDialogWindowBase dialog = iDialogObject.GetComponent<DLDialogWindowBase>();
			if(dialog == null) 
			{
				return null;
			}

			dialog.Initialize(mNextWindowID, iPriority);

			iDialogObject.SetParent(DialogParentObject, false);
			iDialogObject.SetActive(false);

			mNextWindowID++;

			mStockDialogList.Add(dialog);

			return dialog;
		}

		public void HiddenDialog(uint iDialogID)
		{
			// Shown windows are searched first, and their removal from the list waits for the
			// disappear animation to finish.
			DLDialogWindowBase dialogWindow = mShowDialogList.Find(delegate(DLDialogWindowBase iDialog) { return iDialog.ID == iDialogID; });
			if(dialogWindow != null)
			{
				StartCoroutine(dialogWindow.Disappear(delegate(){

					mShowDialogList.Remove(dialogWindow);

				}));

				return ;
			}

			// A waiting window was never activated, so it is destroyed without any animation.
			dialogWindow = mStockDialogList.Find(delegate(DLDialogWindowBase iDialog) { return iDialog.ID == iDialogID; });
			if(dialogWindow != null)
			{
				mStockDialogList.Remove(dialogWindow);

				DestroyObject(dialogWindow.gameObject);

				return ;
			}
		}

		public int GetDialogVal()
		{
			return mShowDialogList.Count + mStockDialogList.Count;
		}

		public DLDialogWindowBase GetDialog(uint iDialogID)
		{
			return mShowDialogList.Find(delegate(DLDialogWindowBase iDialog) { return iDialog.ID == iDialogID; });
		}

		public IEnumerator WaitHiddenDialog(uint iDialogID)
		{
			// Ends only once the ID is in neither list; an unknown ID ends it on the first check.
			while(GetDialog(iDialogID) != null || mStockDialogList.Find( delegate(DLDialogWindowBase iDialog) { return iDialog.ID == iDialogID; } ) != null)
			{
				yield return 0;
			}
		}

		public DLDialogWindowBase GetForegroundDialog()
		{
			return mShowDialogList.Count == 0 ? null : mShowDialogList[mShowDialogList.Count-1];
		}

		public DLDialogWindowBase[] GetShowDialogList()
		{
			return mShowDialogList.ToArray();
		}

		public void DeleteAll()
		{
			// Clearing first means HiddenDialog below only finds shown windows.
			mStockDialogList.Clear();

			foreach(DLDialogWindowBase dialog in mShowDialogList)
			{
				UI.PCE2DialogWindow pce2 = dialog as UI.PCE2DialogWindow;
				if(pce2 != null)
				{
					pce2.Parameter.OnClickSelectEvent = null;
					pce2.Parameter.OnDestroyEvent = null;
				}

				// Removal from mShowDialogList happens later in the disappear callback, so this
				// loop does not change the list it walks.
				HiddenDialog(dialog.ID);
			}
		}

		private void LateUpdate()
		{
			if(mStockDialogList.Count > 0)
			{
				uint max_priority = 0;
				foreach(DLDialogWindowBase dialog in mStockDialogList)
				{
					if( max_priority < dialog.Priority ) 
					{
						max_priority = dialog.Priority;
					}				
				}

				DLDialogWindowBase foreground_dialog = GetForegroundDialog();
				// Example: waiting priorities 100 and 200 with a foreground of 150 gives a max of
				// 200, so the 200 windows show now and the 100 one waits; a foreground of 300
				// holds both back.
				if( foreground_dialog == null || foreground_dialog.Priority <= max_priority )
				{
					// The filtered copy is walked so that removing entries from mStockDialogList
					// inside the loop is allowed.
					var show_list = mStockDialogList.Where(delegate(DLDialogWindowBase iDialog) {
						return iDialog.Priority == max_priority;
					}).OrderBy( delegate(DLDialogWindowBase iDialog){
						return iDialog.ID;
					}).ToList();

					foreach(DLDialogWindowBase show_dialog in show_list)
					{
						show_dialog.gameObject.SetActive(true);
						StartCoroutine(show_dialog.Appear());
						
						// 外部から操作できるように表示中ダイアログリストに追加
						mShowDialogList.Add(show_dialog);

						// 表示待機リストから削除
						mStockDialogList.Remove(show_dialog);
					}

				}

			}		
		}
	
	}


	public class DLDialogWindowBase : MonoBehaviour
	{
		/*!
		 *	@brief	状態
		 */
		public enum DialogStatus
		{
			STATUS_WAIT,
			STATUS_APPEAR,
			STATUS_SHOW,
			STATUS_DISSAPPER,
		}

		public DialogStatus Status { get; private set; }

		public uint ID { get; private set; }

		public uint Priority { get; private set; }

		public void Initialize(uint iDialogID, uint iPriority)
		{
			Status = DialogStatus.STATUS_WAIT;
			ID = iDialogID;
			Priority = iPriority;
			gameObject.name = string.Format("Window{0}", iDialogID);

			_Initialize();
		}

		private void Update()
		{
			// Subclass per-frame logic runs only between the end of _Appear and the start of
			// Disappear.
			if(Status != DialogStatus.STATUS_SHOW) return ;

			_Update();
		}

		/*!
		 *	@brief	出現開始
		 */
		public IEnumerator Appear()
		{
			Status = DialogStatus.STATUS_APPEAR;

			yield return StartCoroutine(_Appear());

			Status = DialogStatus.STATUS_SHOW;
		}

		/*!
		 *	@brief	消滅開始
		 *	@param	消滅終了時のイベント *_*	削除前に呼ばれます
		 */
		public IEnumerator Disappear(Action iEndDisappearEvent)
		{
			Status = DialogStatus.STATUS_DISSAPPER;

			yield return StartCoroutine(_Disappear());

			if(iEndDisappearEvent != null) 
			{
				iEndDisappearEvent();
			}
			
			DestroyObject(gameObject);
		}

		public IEnumerator WaitHidden()
		{
			int check_int = (int)DialogStatus.STATUS_SHOW;
			// Relies on the enum order: waits while the status is WAIT or APPEAR, then waits until
			// the manager drops the ID.
			while((int)Status < check_int)
			{
				yield return 0;
			}

			yield return StartCoroutine(DLDialog.Instance.WaitHiddenDialog(ID));
		}

		protected virtual void _Initialize()
		{
			
		}

		protected virtual IEnumerator _Appear()
		{
			// The default hooks yield one frame, so Appear and Disappear take at least one frame.
			yield return 0;
		}

		protected virtual void _Update()
		{

		}

		protected virtual IEnumerator _Disappear()
		{
			yield return 0;
		}
	}

}
