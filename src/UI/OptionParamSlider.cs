/*
 * Couples a SettingSlider with a Grayscaler for one option row. Initialize must run before the
 * other methods, because it creates the Grayscaler and subscribes to the slider's index changes.
 * Moving the knob forwards the index to ChangeParamEvent. SetActive greys the row out or restores
 * it, and Save reports the selected index only when the slider says it changed.
 */
using System;
using UnityEngine;
using DORLABEX;

namespace UI
{
	/// <summary>
	/// byグレースケール：セッター
	/// </summary>
	public class OptionParamSlider
	{
		private Grayscaler mGrayscaler;
		public Action<int> ChangeParamEvent{ get; set; }	// つまみ移動時のイベント
		public Action<int> SaveEvent {get;set;}				// 設定保存の時アクション
		private SettingSlider mSlider; 						// つまみのあるスライダー
		public SettingSlider Slider {get{return mSlider;}private set{mSlider = value;}}

		public OptionParamSlider() { }

		/// <summary>
		/// つまみ移動時のイベントを作成、初期化
		/// </summary>
		public void Initialize(GameObject iSliderObject, SettingSlider iSlider, Material iImageMaterial)
		{
			mGrayscaler = new Grayscaler();
			mGrayscaler.Initialize(iSliderObject, iImageMaterial);

			mSlider = iSlider;
			// From here on, every index change the slider raises is routed through
			// _OnChangeSliderParam.
			mSlider.ChangeSliderIndex.AddListener(_OnChangeSliderParam);
		}

		public void SetActive(bool iActiveFlg)
		{
			if (iActiveFlg)
			{
				mGrayscaler.Reset();
			}
			else
			{
				// The disabled look uses a fixed greyscale amount of 0.4; passing true clears it
				// again.
				mGrayscaler.Grayscale(0.4f);
			}
		}

		public void Save()
		{	
			if (Slider.IsChanged())
			{
				// SaveEvent is called with no null check, so it has to be assigned before Save
				// runs with a changed slider.
				SaveEvent(Slider.SelectIndex);
			}
		}

		/// <summary>
		/// つまみ移動させたとき----共通
		/// </summary>
		private void _OnChangeSliderParam(int iSelectIndex)
		{
			// ChangeParamEvent is optional; when nothing is subscribed, knob moves are simply
			// dropped.
			if (ChangeParamEvent != null)
			{
				ChangeParamEvent(iSelectIndex);	
			}
		}
	}
	// End of class
}
// End of namespace
