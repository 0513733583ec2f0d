/*
 * Maps a step index 0..DivideVal onto the X position of a Switch child across its parent's width,
 * and reports each change through ChangeSliderIndex. Initialize must run first, because it creates
 * the Switch GUI that Next and Prev move.
 */
using UnityEngine;
using DORLABEX;
using UnityEngine.Events;

namespace UI{
    public class SettingSlider : MonoBehaviour {

        /// <summary>
        /// スライダーの値が変わった際のイベントを登録するクラス
        /// </summary>
        [System.Serializable]
        public class ChangeSliderIndexEvent : UnityEvent<int> { };

        /// <summary>
        /// インスペクター上で登録できるように修正
        /// StartでEventに登録していると、スクリプトがさほど変わっていないのにいちいちイベントを登録しなければならない
        /// </summary>
        public ChangeSliderIndexEvent ChangeSliderIndex;

		private DLGUI mSwitchGUI;

		//スライダーの分割数
		public int DivideVal;

		private int mInitSelectIndex = 0;
        public int InitSelectIndex
        {
            get { return mInitSelectIndex; }
            private set { mInitSelectIndex = value; }
        }

        public int SelectIndex;
		
		public void Initialize(int iDivideVal, int iInitDivideIndex)
		{
			DivideVal = iDivideVal;
			// InitSelectIndex keeps the starting step so that IsChanged can tell whether the user
			// has moved away from it.
			InitSelectIndex = iInitDivideIndex;
            SelectIndex = iInitDivideIndex;

			//サイズの調整、横幅の設定等に使います
			mSwitchGUI = new DLGUI(this.gameObject, "SwitchGroup/Switch");
			
			_ChagneSliderIndex(SelectIndex);
		}

		public void Next()
		{
			// Clamping to 0..DivideVal gives DivideVal+1 stops; at either end the index does not
			// change and no event fires.
			int next_index = Mathf.Clamp(SelectIndex + 1, 0, DivideVal);

			if(SelectIndex != next_index)
			{
				_ChagneSliderIndex(next_index);
			}
		}

		public void Prev()
		{
			int prev_index = Mathf.Clamp(SelectIndex - 1, 0, DivideVal);

			if(SelectIndex != prev_index)
			{
				_ChagneSliderIndex(prev_index);
			}
		}

		public bool IsChanged()
		{
			return InitSelectIndex != SelectIndex;
		}

		private void _ChagneSliderIndex(int iIndex)
		{
			float total_width = mSwitchGUI.GetParent().GetWidth();

			if(DivideVal > 0)
			{
				// Example: parent width 300, DivideVal 4 and index 1 give X 75. With DivideVal 0
				// the position is left alone, but the event still fires.
				float size = total_width * ((float)iIndex / (float)DivideVal);
				mSwitchGUI.SetPositionX(size);
			}

			//見た目に影響を与えるイベント
            ChangeSliderIndex.Invoke(iIndex);

			//結果
			SelectIndex = iIndex;
		}
	}

}
