/*
 * Shows the startup logo and notice screens while ModeLoad keeps loading in the background.
 * _BeginScene first waits for ModeLoad's heavy-load flag. It then plays the screens in a fixed
 * order: a rights notice for the JP region only, three logos and a caution window. Pressing OK
 * cuts short the waits of the later screens, and mSkipFlg carries a press from the first logo over
 * to the second. _Terminate waits until ModeLoad is gone, then starts the skybox and creates
 * ModeEngage.
 */
using System.Collections;
using System.Linq;
using DORLABEX;
using PCE2;
using UnityEngine;

namespace UI
{
	public class ModeLogo : ModeDLBase
	{
		/// <summary>
		/// Set only when OK cut short the first logo; the second logo reads this flag and clears
		/// it.
		/// </summary>
		private bool	mSkipFlg			= false;

		protected override string PrefabPath { get { return "Title/Prefabs/ModeLogo"; } }
		protected override string PrefabName { get { return "ModeLogo"; } }

		private DORLABEX.DLGUI	mFilterGUI	= null;

		public ModeLogo()
		{
		}

		protected override IEnumerator _Initialize()
		{
			mFilterGUI = mBaseGUI.GetGUI("Filter");

			yield return new WaitForSeconds(0.8f);
		}

		protected override IEnumerator _BeginScene()
		{
			{
				ModeLoad modeLoad = SingletonMonoBehaviour<ModeManager>.Instance.GetMode<ModeLoad>();

				// Without a ModeLoad the screens start at once.
				if(modeLoad != null)
				{
					while(!modeLoad.IsEndHeavyLoad())
					{
						yield return null;
					}
				}
			}

			SingletonMonoBehaviour<UIUtility>.Instance.SetShowWait(false);

			mFadeOutFlg = true;
			mBaseGUI.SetAlpha(1f);

			yield return StartCoroutine(_FadeInFilter(0f));

			// The JP region gets the rights notice screen before the logos.
			if (Singleton<Property>.Instance.SystemSetting.GetRegion() == Property.SystemSettingParamBase.Region.JP)
			{
				yield return StartCoroutine(_ShowRight());
			}

			yield return	StartCoroutine( _ShowBNELogo() );
			yield return	StartCoroutine( _ShowBNSLogo() );
			yield return	StartCoroutine( _ShowCriwareLogo() );
			yield return	StartCoroutine( _ShowCaution() );

			End(false);
		}

		protected override IEnumerator _Terminate()
		{
			// ModeLoadの終了を待つ
			while(SingletonMonoBehaviour<ModeManager>.Instance.IsExistMode<ModeLoad>())
			{
				yield return 0;
			}
			// The loop above polls once per frame until ModeLoad no longer exists; when ModeLoad
			// ran, its skybox step had already waited for GetSkyboxController to return non-null.
			SingletonMonoBehaviour<Framework>.Instance.GetSkyboxController().Play(true);

			// モード生成
			SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeEngage>(null, null);
		}
		
		private IEnumerator _ShowRight()
		{
			DORLABEX.DLGUI	logo	= mBaseGUI.GetGUI("Right");
			logo.Active	= true;
			logo.SetAlpha(0f);
			
			logo.AnimFade(1f, new DORLABEX.DLGUI.AnimationInfoArg(
				0.5f,									// 時間
				0f										// 開始の遅延時間
				));
			yield return	StartCoroutine( logo.WaitAnim() );

			// The rights notice can't be skipped: with two 0.5 s fades, a 3 s hold and a 0.3 s gap
			// it lasts at least 4.3 s.
			yield return new WaitForSeconds(3f);

			logo.AnimFade(0f, new DORLABEX.DLGUI.AnimationInfoArg(
				0.5f,									// 時間
				0f										// 開始の遅延時間
				));
			yield return	StartCoroutine( logo.WaitAnim() );
			yield return new WaitForSeconds(0.3f);
		}
	
		private IEnumerator _ShowBNELogo()
		{
			mSkipFlg	= false;

			DORLABEX.DLGUI	logo	= mBaseGUI.GetGUI("BNE");
			logo.Active	= true;
			logo.SetAlpha(0f);
			
			logo.AnimFade(1f, new DORLABEX.DLGUI.AnimationInfoArg(
				0.5f,									// 時間
				0f										// 開始の遅延時間
				));
			yield return	StartCoroutine( logo.WaitAnim() );

			yield return new WaitForSeconds(1.0f);

			// The fade-out is started but not awaited; the logo is hidden after 0.5 s or at an OK
			// press, whichever comes first.
			logo.AnimFade(0f, new DORLABEX.DLGUI.AnimationInfoArg(
				0.5f,									// 時間
				0f										// 開始の遅延時間
				));

			float	time	= 0.5f;

			while(time > 0f) {
				// Input is checked before the first yield, so a press in the first frame of the
				// fade-out already counts; at 60 fps the window lasts about 30 frames.
				if(IsTrig(HumanInput.SystemInputLabel.OK)) {
					mSkipFlg	= true;
					break;
				}

				yield return 0;
				time -= Time.deltaTime;
			}

			logo.Active	= false;
		}


		private	IEnumerator	_ShowBNSLogo()
		{
			DORLABEX.DLGUI	logo	= mBaseGUI.GetGUI("BNS");
			logo.Active	= true;

			// After a skip the logo keeps its current alpha instead of being reset to 0 and faded
			// in.
			if(!mSkipFlg) {
				logo.SetAlpha(0f);
			
				logo.AnimFade(1f, new DORLABEX.DLGUI.AnimationInfoArg(
					0.5f,									// 時間
					0f										// 開始の遅延時間
					));
				yield return	StartCoroutine( logo.WaitAnim() );
			}

			// Cleared so the skip affects only this logo's fade-in.
			mSkipFlg	= false;

			yield return new WaitForSeconds(1.0f);

			logo.AnimFade(0f, new DORLABEX.DLGUI.AnimationInfoArg(
				0.5f,									// 時間
				0f										// 開始の遅延時間
				));

			float	time	= 0.5f;

			while(time > 0f) {
				// A press here ends the fade-out window early but sets no flag.
				if(IsTrig(HumanInput.SystemInputLabel.OK)) {
					break;
				}

				yield return 0;
				time -= Time.deltaTime;
			}

			logo.Active	= false;
		}

		private IEnumerator _ShowCriwareLogo()
		{
			DORLABEX.DLGUI logo = mBaseGUI.GetGUI("Criware");
			logo.Active = true;

			// ロゴ間隔
			yield return new WaitForSeconds(0.1f);

			float wait_time = 0f;
			// No fades here: the logo shows for 0.1 s, then up to 1.5 s more unless OK is pressed.
			while(wait_time < 1.5f) {
				if(IsTrig(HumanInput.SystemInputLabel.OK)) {
					break;
				}

				yield return 0;
				wait_time += Time.deltaTime;
			}

			logo.Active = false;
		}

		private IEnumerator _ShowCaution()
		{
			// The ReplaceText entries are read below, so this waits until the text manager is
			// initialized.
			while (!SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.Initialized)
			{
				yield return 0;
			}

			DORLABEX.DLGUI window = mBaseGUI.GetGUI("CautionWindow");
			// Each matching child first has its font refreshed, when a FontSelector is present,
			// and then gets its Text from its ReplaceText.
			var obj_list = window.GameObject.GetChildren(true, true).Where(iObject => iObject.HasComponent<ReplaceText>());
			foreach (var iReplaceObject in obj_list)
			{
				var selector = iReplaceObject.GetComponent<FontSelector>();
				if (selector != null)
				{
					selector.Refresh();
				}

				var text = iReplaceObject.gameObject.GetComponent<UnityEngine.UI.Text>();
				text.SetText(iReplaceObject.GetComponent<ReplaceText>().GetText(), false, true);
			}

			// Both icons are initialized and shown before the window fades in.
			LoadingIcon save_icon = window.FindObject("IconGroup/Save").GetComponent<LoadingIcon>();
			save_icon.Initialize();
			save_icon.Show();

			LoadingIcon load_icon = window.FindObject("IconGroup/Wait").GetComponent<LoadingIcon>();
			load_icon.Initialize();
			load_icon.Show();

			window.Active = true;
			window.SetAlpha(0f);
			
			window.AnimFade(1f, new DORLABEX.DLGUI.AnimationInfoArg(
				0.4f,									// 時間
				0f										// 開始の遅延時間
				));
			yield return StartCoroutine(window.WaitAnim());
			yield return new WaitForSeconds(1.0f);

			// 1秒から3秒の間で表示
			float wait_time = 0f;
			while (wait_time < 2.0f)
			{
				// This check uses IsRepeat, unlike the IsTrig checks of the logos.
				if (IsRepeat(HumanInput.SystemInputLabel.OK))
				{
					break;
				}

				yield return 0;
				wait_time += Time.deltaTime;
			}

			window.AnimFade(0f, new DORLABEX.DLGUI.AnimationInfoArg(0.4f, 0f));
			yield return StartCoroutine(window.WaitAnim());
			yield return new WaitForSeconds(0.3f);

		}
	}
}
