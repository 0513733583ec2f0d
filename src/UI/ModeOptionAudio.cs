/*
 * Runs the audio options screen and its detail sub-screen. Every change is previewed on
 * SoundManager while it is edited, and the profile's AudioOption is written only on confirmation.
 * ModeOptionAudio has two slider rows, sound effects and music, plus a third confirm row; OK on
 * that row saves both sliders and the three detail values, runs ModeSaveData, then ends after a
 * dialog. From the sound-effect row, the detail mode opens as a child that shares the detail array
 * and hands it back when it closes. Cancel compares every value against the stored option and, if
 * any differs, restores the stored volumes after a yes/no dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using DORLABEX;

using CommonSETag = CommonSETagEnum.CommonSETag;
using BGMTag = BGMTagEnum.BGMTag;

namespace UI {
    /// <summary>
    /// オプション 音量設定モード
    /// </summary>
	public class ModeOptionAudio : ModeDLBase {
		protected override string PrefabName { get { return "ModeOptionAudio"; } }
		protected override string PrefabPath { get { return "Option/Prefabs/ModeOptionAudio"; } }

		/// <summary>
		/// Index 0 is the sound-effect slider and index 1 the music slider, matching menu rows 0
		/// and 1; row 2 has none.
		/// </summary>
		private List<OptionParamSlider> mParamSliderList = new List<OptionParamSlider>();

		// 詳細音量（ゴースト捕食・クッキー・イジケ）
		private int[] mDetailsVolumeList = new int[3];

		private SelectMenu				mSelectMenu;
		/// <summary>
		/// Handle of the volume-check sound, kept so it can be stopped when the row changes or the
		/// screen ends.
		/// </summary>
		private SoundManager.SEHandle	mSEHandle;

		/// <summary>
		/// Grays the button area in GameObjectList[2]; _ChangeMainMenu keeps it gray while a slider
		/// row is selected and clears it on the confirm row.
		/// </summary>
		private Grayscaler				mButtonGrayscaler;

		//--------------------------------------------------------------
		protected override IEnumerator _Initialize() {
			yield return 0;

			// ButtonDisplay部分のグレースケール
			mButtonGrayscaler = new Grayscaler();
			mButtonGrayscaler.Initialize(mModeDef.GameObjectList[2], mModeDef.MaterialList[0]);

			// The same AudioOption object is captured by the SaveEvent lambdas below, so Save
			// writes straight into the profile's records.
			var option = Framework.Instance.currentUserProfile.saveProperty.GetOptionRecords().AudioOption;

			// This order fixes which GameObjectList entry belongs to which value: entry 0 starts
			// at SEVolume and entry 1 at MusicVolume.
			var init_list = new[] {
				option.SEVolume, option.MusicVolume
			};
			foreach(int iIndex in Enumerable.Range(0, init_list.Length)) {
				var param_slider   = new OptionParamSlider();
				var group_obj      = mModeDef.GameObjectList[iIndex];
				var slider         = group_obj.FindObject("SettingSlider").GetComponent<SettingSlider>();
				slider.Initialize(12, init_list[iIndex]);
				param_slider.Initialize(mModeDef.GameObjectList[iIndex], slider, mModeDef.MaterialList[0]);
				// All sliders start inactive; _ChangeMainMenu activates only the one for the
				// selected row.
				param_slider.SetActive(false);

				mParamSliderList.Add(param_slider);
			}
			mParamSliderList[0].ChangeParamEvent = _ChangeSEVolue;
			// SaveEvent runs only from _OnClickOK, so moving a slider changes what is heard but
			// leaves SEVolume untouched until confirmation.
			mParamSliderList[0].SaveEvent = (int iSelectIndex) => {
				option.SEVolume = iSelectIndex;
			};

			mParamSliderList[1].ChangeParamEvent = _ChangeBGMVolue;
			mParamSliderList[1].SaveEvent = (int iSelectIndex) => {
				option.MusicVolume = iSelectIndex;
			};

			// 詳細設定 初期化
			{
				// Working copies of the detail values; the stored option fields stay as they were,
				// which lets _OnClickCancel detect edits by comparison.
				mDetailsVolumeList[0] = option.EatGhostVolume;
				mDetailsVolumeList[1] = option.EatCookieVolume;
				mDetailsVolumeList[2] = option.EscapeGhostVolume;
			}

			mSelectMenu = mBaseGUI.FindObject("SelectGroup").GetComponent<SelectMenu>();
			mSelectMenu.OnChangeSelect.AddListener(_ChangeMainMenu);
			// Called with a null menu to select row 0 without the menu sound and without
			// deactivating a previous slider.
			_ChangeMainMenu(0, null);

			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.UP    , () => { mSelectMenu.Prev(); });
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.DOWN  , () => { mSelectMenu.Next(); });
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.LEFT  , () => { _ParamPrev(); });
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.RIGHT , () => { _ParamNext(); });
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.OK    , () => { _OnClickOK();     });
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.CANCEL, () => { _OnClickCancel(); });

			// RU opens the detail screen, which _SettingDetails allows only from row 0.
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.RU    , () => { _SettingDetails();});
		}

		protected override IEnumerator _BeginScene() {
			yield return 0;

			mBaseGUI.SetAlpha(1);

			mButtonDisplay.BlickText(ButtonDisplayPosition.BOTTOM_RIGHT, 0.7f);
			// Stops all playing sound, so only the previews started by row changes are heard on
			// this screen.
			SoundManager.Instance.Stop();
		}

		protected override IEnumerator _EndScene() {
			if(mSEHandle != null) {
				SoundManager.Instance.Stop(ref mSEHandle);
				mSEHandle = null;
			}

			SoundManager.Instance.Stop();
			yield return 0;
		}

		protected override IEnumerator _Terminate() {
			yield return 0;
			// On leaving, the main option mode is created and the Entrance BGM is started again,
			// since this screen stopped all sound.
			ModeManager.Instance.CreateMode<ModeOptionMain>();
			SoundManager.Instance.Play(BGMTag.Entrance, true);
		}

		//--------------------------------------------------------------
		void _ChangeMainMenu(int iSelectIndex, SelectMenu iMenu) {
			// iMenu is null on direct calls from this class; those calls skip the menu sound and
			// the button display changes.
			if(iMenu != null) {
				SoundManager.Instance.Play(CommonSETag.menu_wa);

				// iMenu.SelectIndex is treated as the row being left; only rows 0 and 1 own a
				// slider, and -1 means nothing was selected.
				if( iMenu.SelectIndex != -1 &&
					iMenu.SelectIndex < 2) {
						mParamSliderList[iMenu.SelectIndex].SetActive(false);
				}

				if(iSelectIndex == 0) {
					mButtonDisplay.ResetGrayscaleText(ButtonDisplayPosition.BOTTOM_RIGHT);
					mButtonDisplay.BlickText(ButtonDisplayPosition.BOTTOM_RIGHT, 0.7f);
				} else {
					mButtonDisplay.GrayscaleText(ButtonDisplayPosition.BOTTOM_RIGHT,  0.30f);
					mButtonDisplay.StopBlinkText(ButtonDisplayPosition.BOTTOM_RIGHT);
				}
			}

			// 再生中の音を停止
			if(mSEHandle != null) {
				SoundManager.Instance.Stop(ref mSEHandle);
				mSEHandle = null;
			}
			SoundManager.Instance.Stop();

			// Row 0 previews with the volume-check sound and row 1 with the Round_1min BGM; row 2
			// plays nothing. For example, moving from row 0 to row 1 deactivates slider 0, stops
			// the check sound, starts the BGM, activates slider 1 and grays the button area at
			// 0.4.
			if(iSelectIndex == 0) {
				mSEHandle = SoundManager.Instance.Play(CommonSETag.VolumeCheck);
			} else if(iSelectIndex == 1) {
				SoundManager.Instance.Play(BGMTag.Round_1min, true);
			}

			bool bIsDetail = (iSelectIndex == 2);
			if(bIsDetail) {
				mButtonGrayscaler.Reset();
			}
			else {
				mParamSliderList[iSelectIndex].SetActive(true);
				mButtonGrayscaler.Grayscale(0.4f);
			}
		}

		void _ChangeSEVolue(int iSelectIndex) {
			// The slider position is used as an index into VolumeTable.SETable, so every value the
			// slider can produce must be a valid index in that table.
			SoundManager.Instance.AllSEVolume = VolumeTable.SETable[iSelectIndex];
		}

		void _ChangeBGMVolue(int iSelectIndex) {
			SoundManager.Instance.AllBGMVolume = VolumeTable.BGMTable[iSelectIndex];
		}

		//--------------------------------------------------------------
		void _OnClickOK() {
			// 決定項目以外は無視
			if(mSelectMenu.SelectIndex != 2)  return;

			// Reached only on row 2, because the check above returns on any other row.
			SoundManager.Instance.Play(CommonSETag.Credit);

			// Each slider's SaveEvent copies its current position into the profile's AudioOption.
			mParamSliderList.ForEach(iParam => { iParam.Save(); });

			var option = Framework.Instance.currentUserProfile.saveProperty.GetOptionRecords().AudioOption;

			// 詳細設定をオプションへ格納
			option.EatGhostVolume   = mDetailsVolumeList[0];
			option.EatCookieVolume  = mDetailsVolumeList[1];
			option.EscapeGhostVolume= mDetailsVolumeList[2];

			// セーブ
			CreateChildMode<ModeSaveData>((ModeSaveData iMode) => {
				// When IsSuccess is false, this callback opens no dialog and does not end the
				// mode; the option fields keep the values written above.
				if(iMode.IsSuccess) {
					var param = new PCE2DialogParam();
					param.LayoutMessage(
						null,
						MultiLanguageTextManager.Instance.GetText("Dialog_OptionSave")	// 設定値を保存します
					);
					param.OnDestroyEvent = (int iIndex) => {
						// The mode ends only after the player closes the confirmation dialog.
						End(false); 
					};

					DialogManager.Instance.ShowDialog(param);
				}
			});
		}

		void _OnClickCancel() {
			SoundManager.Instance.Play(CommonSETag.menu_ka);

			var option = Framework.Instance.currentUserProfile.saveProperty.GetOptionRecords().AudioOption;

			// 一度でも変更したかどうかをチェック
			bool bIsChanged =
					mParamSliderList.Exists(iParam => iParam.Slider.IsChanged()) ||
					mDetailsVolumeList[0] != option.EatGhostVolume ||
					mDetailsVolumeList[1] != option.EatCookieVolume||
					mDetailsVolumeList[2] != option.EscapeGhostVolume;

			// Any slider reporting a change, or any detail value differing from the stored option,
			// counts as an edit. For example, raising the cookie volume from 6 to 8 on the detail
			// screen leaves mDetailsVolumeList[1] at 8 while EatCookieVolume still holds 6.
			if(bIsChanged) {
				var param = new PCE2DialogParam();
				var strErrorMsg	  =  MultiLanguageTextManager.Instance.GetText("Dialog_OptionCancel");	///< 変更は破棄されますよろしいですか
				param.LayoutYesNoSelectMessage(strErrorMsg, true);
				param.OnDestroyEvent = (int iSelectIndex) => {
					// Index 0 is the confirming choice; any other choice closes the dialog and
					// keeps the screen open with the edits.
					if(iSelectIndex == 0) {
						// 開始時の音量に復元する
						var soundMgr = SoundManager.Instance;
						// Nothing was saved, so the stored option still holds the start values;
						// they are looked up again through the tables to undo all five previews.
						soundMgr.AllSEVolume = VolumeTable.SETable[option.SEVolume];
						soundMgr.AllBGMVolume= VolumeTable.BGMTable[option.MusicVolume];
						soundMgr.GhostEatVolume = VolumeTable.EatGhostTable[option.EatGhostVolume];
						soundMgr.WakaVolume = VolumeTable.WakaTable[option.EatCookieVolume];
						soundMgr.IjikeVolume= VolumeTable.IjikeTable[option.EscapeGhostVolume];

						End(false);
					}
				};

				DialogManager.Instance.ShowDialog(param);
			}
			else {
				mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_LEFT);
				// With no edits, the screen closes at once without a dialog.
				End(false);
			}
		}

		void _SettingDetails() {
			// SE音量項目の選択時のみ
			if(mSelectMenu.SelectIndex != 0)  return;

			if(mSEHandle != null) {
				SoundManager.Instance.Stop(ref mSEHandle);
				mSEHandle = null;
			}

			// The main GUI is hidden while the detail child is on screen and made visible again in
			// the callback.
			mBaseGUI.SetAlpha(0);
			// オプション画面 オーディオセッティング
			var childMode = CreateChildMode<ModeOptionAudioDetails>((ModeOptionAudioDetails iChildMode) => {
				// The child's array becomes this screen's working copy; because the same array was
				// handed over below, its edits are already in place.
				mDetailsVolumeList = iChildMode.DetailsVolumeList;

				mBaseGUI.SetAlpha(1);
				_ReplaceButtonDisplayText();
				mButtonDisplay.BlickText(ButtonDisplayPosition.BOTTOM_RIGHT, 0.7f);
				// Reselects row 0, which replays the check sound and activates the sound-effect
				// slider.
				_ChangeMainMenu(0, null);
			});
			// Arrays are references, so the child edits this screen's array directly rather than a
			// copy.
			childMode.DetailsVolumeList = mDetailsVolumeList;
		}

		void _ParamPrev() {
			// The confirm row has no slider, so left and right do nothing there.
			if(mSelectMenu.SelectIndex == 2) return;

			mParamSliderList[mSelectMenu.SelectIndex].Slider.Prev();
		}

		void _ParamNext() {
			if(mSelectMenu.SelectIndex == 2) return;

			mParamSliderList[mSelectMenu.SelectIndex].Slider.Next();
		}
	}

    /// <summary>
    /// オプション 音量詳細設定モード
    /// </summary>
	public class ModeOptionAudioDetails : ModeDLBase {
		protected override string PrefabName { get { return "ModeOptionAudioDetails"; } }
		protected override string PrefabPath { get { return "Option/Prefabs/ModeOptionAudioDetails"; } }

		/// <summary>
		/// 詳細音量データリスト
		/// </summary>
		public int[] DetailsVolumeList { get { return mDetailsVolumeList; } set { mDetailsVolumeList = value; } }

		/// <summary>
		/// Default array, replaced by the parent through DetailsVolumeList after creation.
		/// </summary>
		private int[] mDetailsVolumeList = new int[3];

		private SelectMenu				mSelectMenu;
		private SoundManager.SEHandle	mSEHandle;

		/// <summary>
		/// Preview sound per row, in the same order as the detail array: ghost eat, cookie, escape
		/// ghost.
		/// </summary>
		private readonly CommonSETag[] SETagList = {
			CommonSETag.GhostEat,	// ゴースト捕食
			CommonSETag.WaKa,		// クッキー
			CommonSETag.Ijike		// イジケ
		};

		private List<OptionParamSlider> mParamSliderList = new List<OptionParamSlider>();

		//--------------------------------------------------------------
		protected override IEnumerator _Initialize() {
			// One slider per detail value, so the GameObjectList entries must follow the detail
			// array order.
			foreach(int iIndex in Enumerable.Range(0, mDetailsVolumeList.Length)) {
				var param_slider   = new OptionParamSlider();
				var group_obj      = mModeDef.GameObjectList[iIndex];
				var slider         = group_obj.FindObject("SettingSlider").GetComponent<SettingSlider>();
				slider.Initialize(12, mDetailsVolumeList[iIndex]);
				param_slider.Initialize(mModeDef.GameObjectList[iIndex], slider, mModeDef.MaterialList[0]);
				param_slider.SetActive(false);

				mParamSliderList.Add(param_slider);
			}
			// Each slider is bound to its own array slot; the index inside each lambda is fixed
			// and does not follow the menu selection.
			mParamSliderList[0].ChangeParamEvent = (iSelectIndex) => _ChangeVolume(iSelectIndex, 0);
			mParamSliderList[1].ChangeParamEvent = (iSelectIndex) => _ChangeVolume(iSelectIndex, 1);
			mParamSliderList[2].ChangeParamEvent = (iSelectIndex) => _ChangeVolume(iSelectIndex, 2);

			mSelectMenu = mBaseGUI.FindObject("SelectGroup").GetComponent<SelectMenu>();
			mSelectMenu.OnChangeSelect.AddListener(_ChangeMainMenu);
			_ChangeMainMenu(0, null);

			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.UP    , () => { mSelectMenu.Prev(); });
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.DOWN  , () => { mSelectMenu.Next(); });
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.LEFT  , () => { _ParamPrev(); });
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.RIGHT , () => { _ParamNext(); });

			// Cancel is the only way out; it ends with true and leaves the edited array for the
			// parent's callback.
			mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.CANCEL, () => { mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_LEFT); End(true); });
			yield return 0;
		}

		protected override IEnumerator _EndScene() {
			if(mSEHandle != null) {
				SoundManager.Instance.Stop(ref mSEHandle);
				mSEHandle = null;
			}
			yield return 0;
		}

		//--------------------------------------------------------------
		void _ChangeMainMenu(int iSelectIndex, SelectMenu iMenu) {
			if(iMenu != null) {
				// SelectIndex is still the row being left here; every row has a slider, so any
				// value other than -1 is deactivated.
				int nLastSelectIndex = iMenu.SelectIndex;
				if(nLastSelectIndex != -1) {
					mParamSliderList[nLastSelectIndex].SetActive(false);
				}
			}

			// Each row change stops the previous preview and plays the new row's sound from
			// SETagList before activating that row's slider.
			if(mSEHandle != null) {
				SoundManager.Instance.Stop(ref mSEHandle);
				mSEHandle = null;
			}

			// 音量確認再生
			mSEHandle = SoundManager.Instance.Play(SETagList[iSelectIndex]);

			mParamSliderList[iSelectIndex].SetActive(true);
		}

		void _ChangeVolume(int iSelectIndex, int iVolumeIndex) {
			// The working value is stored before the volume is applied, so the array always
			// matches what is heard. For example, moving slider 1 to 5 sets mDetailsVolumeList[1]
			// to 5 and WakaVolume to WakaTable[5].
			mDetailsVolumeList[iVolumeIndex] = iSelectIndex;

			var soundMgr = SoundManager.Instance;

			switch (iVolumeIndex) {
			case 0 :
				soundMgr.GhostEatVolume = VolumeTable.EatGhostTable[iSelectIndex];
				break;
			case 1 :
				soundMgr.WakaVolume = VolumeTable.WakaTable[iSelectIndex];
				break;
			case 2 :
				soundMgr.IjikeVolume= VolumeTable.IjikeTable[iSelectIndex];
				break;
			}
		}

		void _ParamPrev() {
			// No row guard is needed, since every row of this screen owns a slider.
			mParamSliderList[mSelectMenu.SelectIndex].Slider.Prev();
		}

		void _ParamNext() {
			mParamSliderList[mSelectMenu.SelectIndex].Slider.Next();
		}
	}
}
