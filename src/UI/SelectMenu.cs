/*
 * Tracks one integer selection in 0..MenuVal-1, moved by Next, Prev or ChangeSelect.
 * OnChangeSelect fires before the new index is stored, so listeners can compare the argument with
 * the still-old SelectIndex.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using DORLABEX;

namespace UI{
    public class SelectMenu : MonoBehaviour
    {
        /// <summary>
        /// セレクトで変更があったときのイベントタイプ
        /// </summary>
        [System.Serializable]
        public class SelectMenuEvent : UnityEvent<int, SelectMenu> { }

        // 一個のシステムで複数のセレクトメニューを管理する場合にIDで識別する
        public int ID;

		public bool Loop = true;

		public int MenuVal;
		public int SelectIndex;

		public bool InvalidChange;

        public SelectMenuEvent OnChangeSelect;

		public void ChangeSelect(int iIndex)
		{
			if(true == InvalidChange)
				return;
			
			if(0 >= MenuVal)
				return;

			if(true == Loop)
				iIndex = iIndex.Loop(0, MenuVal-1, false);
			else
				iIndex = Mathf.Clamp(iIndex, 0, MenuVal-1);
			
			// With Loop off the index is clamped: for MenuVal 4, Next from 3 gives 3 again, which
			// equals SelectIndex, so no event fires.
			if(iIndex != SelectIndex)
			{
                OnChangeSelect.Invoke(iIndex, this);
				SelectIndex = iIndex;
			}
		}

		public void Next()
		{
			int next_index = SelectIndex + 1;
			ChangeSelect(next_index);
		}

		public void Prev()
		{
			int prev_index = SelectIndex - 1;
			ChangeSelect(prev_index);
		}

		public void Cancel()
		{
			if(false == InvalidChange)
				SelectIndex = -1;
		}

		public bool IsCancel()
		{
			return (-1) == SelectIndex;
		}
	}

}
