/*
 * Runs the settings screen: a vibration row, a gamma row and a decide button, which are SelectMenu
 * rows 0, 1 and 2. Initial slider positions come from the profile's saved settings. Each slider
 * change takes effect at once through ChangeParamEvent, but values are written into the option
 * record only by SaveEvent when OK is pressed, and a ModeSaveData child mode follows. If anything
 * changed, cancel asks for confirmation and reapplies the saved values. The option-menu effect
 * camera is turned on in _Initialize and off in _Terminate, which returns to ModeOptionMain.
 */
using DORLABEX;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace UI {

    public class ModeOptionSettings : ModeDLBase {

        #region private class

        private SelectMenu mSelectMenu;
        private Grayscaler mButtonGrayscaler;
        private List<OptionParamSlider> mParamSliderList = new List<OptionParamSlider>();
        private Camera _effectCamera;

        #endregion private class

        #region override function

        protected override string PrefabPath
        {
            get
            {
                return "Option/Prefabs/ModeOptionSettings";
            }
        }

        protected override string PrefabName
        {
            get
            {
                return "ModeOptionSettings";
            }
        }

        protected override IEnumerator _Initialize()
        {
            // The effect camera renders into a texture, and that texture is shown in the gamma
            // group's RawImage.
            SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.OPTION_MENU_EFFECT, true);

            GameObject effect_image = mBaseGUI.FindObject("SelectGroup/GammaGroup/OptionMenuEffectImage");
            RawImage image = effect_image.GetComponent<RawImage>();
            _effectCamera = SingletonMonoBehaviour<BellaZaSet>.Instance.FindCamera(BellaZaSet.CameraLabel.OPTION_MENU_EFFECT);
            image.texture = _effectCamera.targetTexture;

            mButtonGrayscaler = new Grayscaler();
            // GameObjectList[2] is grayscaled while a slider row is selected and restored when row
            // 2 is selected.
            mButtonGrayscaler.Initialize(mModeDef.GameObjectList[2], mModeDef.MaterialList[0]);

            // The SaveEvent closures below capture this option variable and write into it when
            // Save runs.
            OptionRecords.Settings option = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveProperty.GetOptionRecords().SettingsOption;

            // The vibration slider has two positions: 0 means on and 1 means off, which is why the
            // initial value inverts option.Vibration. Gamma positions are later divided by 31, so
            // position 31 gives a rate of 1.0.
            int[] div_list = {		1, 31};
            int[] init_list = {	option.Vibration ? 0 : 1,	option.Gamma};

            // List index equals menu row: GameObjectList[0] is vibration and [1] is gamma. Every
            // slider starts inactive, and _ChangeMainMenu activates the selected one.
            foreach(int iIndex in Enumerable.Range(0, div_list.Length))
            {
                OptionParamSlider param_slider = new OptionParamSlider();
                GameObject group_obj = mModeDef.GameObjectList[iIndex];
                SettingSlider slider = group_obj.FindObject("SettingSlider").GetComponent<SettingSlider>();
                slider.Initialize(div_list[iIndex], init_list[iIndex]);
                param_slider.Initialize(mModeDef.GameObjectList[iIndex], slider, mModeDef.MaterialList[0]);
                param_slider.SetActive(false);

                mParamSliderList.Add(param_slider);
            }

            mParamSliderList[0].ChangeParamEvent = _ChangeVibration;
            // Runs only when OK is pressed on the decide row, so browsing alone never changes the
            // stored option.
            mParamSliderList[0].SaveEvent = (int iSelectIndex) => { option.Vibration = (iSelectIndex == 0); };
            DLGUI onoff_group = new DLGUI(mModeDef.GameObjectList[0], "OnOffGroup");
            onoff_group.GetGUI("OnGroup/Background").Active = option.Vibration;
            onoff_group.GetGUI("OffGroup/Background").Active = !option.Vibration;

            mParamSliderList[1].ChangeParamEvent = _ChangeGamma;
            mParamSliderList[1].SaveEvent = (int iSelectIndex) => { option.Gamma = iSelectIndex; };

            mSelectMenu = mBaseGUI.FindObject("SelectGroup").GetComponent<SelectMenu>();
            mSelectMenu.OnChangeSelect.AddListener(_ChangeMainMenu);
            // Passing a null menu skips the sound and the deactivation step, and simply activates
            // row 0.
            _ChangeMainMenu(0, null);

            mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.UP, 	() => { mSelectMenu.Prev(); });
            mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.DOWN, 	() => { mSelectMenu.Next(); });
            mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.LEFT, 	() => { _ParamPrev(); });
            mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.RIGHT, 	() => { _ParamNext(); });
            mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.OK, 	() => { _OnClickOK(); });
            mRepeatInputProcMap.Add(HumanInput.SystemInputLabel.CANCEL, () => { _OnClickCancel(); });

            yield return 0;
        }

        protected override IEnumerator _BeginScene()
        {
            yield return 0;

            mBaseGUI.SetAlpha(1.0f);
        }

        protected override IEnumerator _EndScene()
        {
            Singleton<EffectGenerator>.Instance.StopEffect(Effect.EffectID.MENU_FRUIT_APPEAR, null, true);
            yield return 0;
        }

        protected override IEnumerator _Terminate()
        {
            yield return 0;
            SingletonMonoBehaviour<BellaZaSet>.Instance.SetCameraActive(BellaZaSet.CameraLabel.OPTION_MENU_EFFECT, false);
            SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeOptionMain>();
        }
        #endregion override function

        #region private function
        private void _ChangeMainMenu(int iSelectIndex, SelectMenu iMenu)
        {
            // 変更時はサウンド再生
            if(iMenu != null)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.menu_wa);

                // 非アクティブ
                int prev_index = iMenu.SelectIndex;
                // The menu's SelectIndex is treated as the row being left. Only rows 0 and 1 have
                // sliders to deactivate.
                if(prev_index != -1 && prev_index < 2)
                {
                    mParamSliderList[prev_index].SetActive(false);
                }
            }

            // ゲームに出現している果物を取得して、ランダムな果物だけ表示させるようにする
            if(iSelectIndex == 1)
            {
                // The fruit effect is shown only while the gamma row is selected. _EndScene also
                // stops it when the screen closes.
                Singleton<EffectGenerator>.Instance.CreateOptionMenuEffect(Effect.EffectID.MENU_FRUIT_APPEAR, true);
            }
            else
            {
                Singleton<EffectGenerator>.Instance.StopEffect(Effect.EffectID.MENU_FRUIT_APPEAR, null, true);
            }

            // 決定ボタンの場合は、アクティブにしない
            bool is_decide = (iSelectIndex == 2);
            // Row 2 has no slider, so indexing mParamSliderList there would go out of range. It
            // only restores the button's color.
            if(is_decide)
            {
                mButtonGrayscaler.Reset();
            }
            else
            {
                mParamSliderList[iSelectIndex].SetActive(true);
                mButtonGrayscaler.Grayscale();
            }
        }

        private void _ChangeVibration(int iSelectIndex)
        {
            // 変更時はサウンド再生
            SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.menu_wa);

            // Position 0 means on. A test vibration plays only when switching to on.
            bool is_vibrate = iSelectIndex == 0;
            if(is_vibrate)
            {
                // 選択したときのみ振動。オプション専用
                Pce2Input.SetVibrate(Pce2Input.VibrateType.OPTION);
            }

            SingletonMonoBehaviour<Framework>.Instance.GetControllerManager().SetEnableVibration(is_vibrate);
            DLGUI onoff_group = new DLGUI(mModeDef.GameObjectList[0], "OnOffGroup");
            onoff_group.GetGUI("OnGroup/Background").Active = is_vibrate;
            onoff_group.GetGUI("OffGroup/Background").Active = !is_vibrate;
        }

        private void _ChangeGamma(int iSelectIndex)
        {
            // 変更時はサウンド再生
            SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.menu_wa);

            // Applied live. Position 15 gives about 0.48, and 31 gives 1.0.
            PostEffect.BrightnessAdjustRate = (float)iSelectIndex / 31.0f;
        }

        private void _OnClickOK()
        {
            // 決定ボタン選択時のみ決定処理を実行する
            if(mSelectMenu.SelectIndex != 2)
            {
                return;
            }

            // サウンド再生
            SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);

            // 保存
            mParamSliderList.ForEach((OptionParamSlider iParam) => { iParam.Save(); });
            CreateChildMode<ModeSaveData>(iMode => {

                // 成功したら、ダイアログ表示
                if(iMode.IsSuccess)
                {
                    PCE2DialogParam param = new PCE2DialogParam();
                    param.LayoutMessage(null, SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("Dialog_OptionSave"));
                    param.OnDestroyEvent = (int iIndex) => { End(); };
                    SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(param);
                }
            });
        }

        private void _OnClickCancel()
        {
            // サウンド再生
            SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.menu_ka);

            // どれか変更されていると終了ダイアログを表示
            if(mParamSliderList.Exists((OptionParamSlider iParam) => iParam.Slider.IsChanged()))
            {
                PCE2DialogParam param = new PCE2DialogParam();
                string text = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("Dialog_OptionCancel");
                param.LayoutYesNoSelectMessage(text, true, 1);
                param.OnDestroyEvent = (int iSelectIndex) =>
                {
                    // Choice 0 discards the changes. Any other choice leaves the screen open.
                    if(iSelectIndex == 0)
                    {
                        /// 保存されていた値に戻す
                        OptionRecords.Settings option = SingletonMonoBehaviour<Framework>.Instance.currentUserProfile.saveProperty.GetOptionRecords().SettingsOption;
                        SingletonMonoBehaviour<Framework>.Instance.GetControllerManager().SetEnableVibration(option.Vibration);
                        PostEffect.BrightnessAdjustRate = (float)option.Gamma / 31.0f;
                        End();
                    }
                };
                SingletonMonoBehaviour<DialogManager>.Instance.ShowDialog(param);
            }
            else
            {
                mButtonDisplay.Decide(ButtonDisplayPosition.BOTTOM_LEFT);
                End();
            }
        }

        private void _ParamPrev()
        {
            // ボタン選択中は、処理をしない
            if(mSelectMenu.SelectIndex == 2)
            {
                return;
            }

            // Left and right move the slider of the current row. The check above keeps row 2 from
            // indexing past the list.
            mParamSliderList[mSelectMenu.SelectIndex].Slider.Prev();
        }

        private void _ParamNext()
        {
            // ボタン選択中は、処理をしない
            if(mSelectMenu.SelectIndex == 2)
            {
                return;
            }

            // Mirrors _ParamPrev in the other direction.
            mParamSliderList[mSelectMenu.SelectIndex].Slider.Next();
        }
        #endregion private function
    }
}
