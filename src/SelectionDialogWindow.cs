/*
 * Provides a dialog base that tracks whether its window is the foreground dialog and runs mapped
 * handlers for repeated system input, plus a list-selection dialog built on that base. The base
 * _Update calls _Active or _InActive when foreground status changes, and otherwise runs the first
 * handler in mInputProcMap whose label repeats. SelectionDialogWindow's _Initialize caches five
 * hidden choice texts and maps OK, UP and DOWN; InitializeSelection then fills the texts, sizes
 * the window and may also map CANCEL. After the fade-out, the selected index goes to
 * OnDestroyEvent.
 */
using DORLABEX;
using static Pce2Input;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PCE2DialogWindowBase : DLDialogWindowBase
{
	/// <summary>
	/// Maps each system input label to the handler to run while that label repeats; subclasses fill
	/// it during initialization, and only the first match in enumeration order runs per frame.
	/// </summary>
	protected Dictionary<HumanInput.SystemInputLabel, Action> mInputProcMap = new Dictionary<HumanInput.SystemInputLabel, Action>();

	/// <summary>
	/// Compares this window's ID with the foreground dialog every frame. On a change it calls
	/// _Active or _InActive before updating Active, so the hooks still see the old value; input is
	/// read only on frames where foreground status did not change.
	/// </summary>
	protected override void _Update()
	{
		bool is_active = MonoBehaviourSingleton<DLDialog>.Instance.GetForegroundDialog().ID == ID;
		if (Active != is_active)
		{
			if (is_active)
			{
				_Active();
			}
			else
			{
				_InActive();
			}
			Active = is_active;
		}
		else if (Active)
		{
			// 入力を取得
			GaUserInput<HumanInput.SystemInputLabel> input = Pce2Input.SystemInput;
			foreach (KeyValuePair<HumanInput.SystemInputLabel, Action> pair in mInputProcMap)
			{
				// A positive repeat count counts as a press, and the break keeps it to at most one
				// handler per frame.
				if (input.GetRepeat(pair.Key) > 0)
				{
					pair.Value();
					break;
				}
			}
		}
	}

	// 登場演出
	protected override IEnumerator _Appear()
	{
		DLGUI gui = this.GetGUI();
		// Starts fully transparent and fades in only after a ModeDialog mode exists and is active.
		gui.SetAlpha(0.0f);

		UI.ModeDialog mode = SingletonMonoBehaviour<ModeManager>.Instance.GetMode<UI.ModeDialog>();
		if (mode == null)
		{
			mode = SingletonMonoBehaviour<ModeManager>.Instance.CreateDialog();
		}
		else if (mode.IsEnd())
		{
			// Waits at least one frame and then until no ModeDialog is left, so the new one is not
			// created while the ending one still exists.
			do { yield return 0; } while (SingletonMonoBehaviour<ModeManager>.Instance.IsExistMode<UI.ModeDialog>());
			mode = SingletonMonoBehaviour<ModeManager>.Instance.CreateDialog();
		}
		while (!mode.IsModeActive()) yield return 0;

		// Active is set directly here, so the first _Update sees no change and reads input at once
		// if this window is foreground, or calls _InActive if it is not.
		Active = true;
		_Active();

		UI.ModeDialog mode_dialog = SingletonMonoBehaviour<ModeManager>.Instance.GetMode<UI.ModeDialog>();
		if (mode_dialog == null)
		{
			Debug.LogError("ModeDialog Failure");
		}

		while (!mode_dialog.IsModeActive()) yield return 0;

		{
			DLGUI background = this.GetGUI("Background");
			if (background.IsValid)
			{
				background.Active = MonoBehaviourSingleton<DLDialog>.Instance.GetDialogVal() > 1; // 現状IDアサイン順に重ねているので、本ダイアログが初期値＝ID1ならアサインが一つでもあるとみなしている。
			}
		}

		// アニメーション
		gui.AnimFade(1f, new DLGUI.AnimationInfoArg(0.15f));
		// Fades to full opacity over 0.15 seconds and returns only when the animation ends.
		yield return StartCoroutine(gui.WaitAnim());
	}

	// 退場演出
	protected override IEnumerator _Disappear()
	{
		DLGUI gui = this.GetGUI();
		gui.AnimFade(0.0f, new DLGUI.AnimationInfoArg(0.15f));
		yield return StartCoroutine(gui.WaitAnim());
	}


	#region protected method

	/// <summary>
	/// Overridable hooks run on foreground changes; _Active also runs once from _Appear.
	/// </summary>
	virtual protected void _Active() { }
	virtual protected void _InActive() { }

	protected UI.ButtonDisplay _GetButtonDisplay()
	{
		// Finds the shared button hint bar by its scene path on every call instead of caching it.
		return GameObject.Find("DialogCanvas/ButtonDisplayGroup").GetComponent<UI.ButtonDisplay>();
	}

	#endregion


	#region property

	/// <summary>
	/// Only _Update and _Appear change this value.
	/// </summary>
	public bool Active { get; private set; }

	#endregion
}

public class SelectionDialogWindow : PCE2DialogWindowBase
{
    public GameObject SelectionItemPrefab;

	/// <summary>
	/// Settings read by InitializeSelection; a TitleFontSize of -1 keeps the font size already on
	/// the title text.
	/// </summary>
	public class SelectionDialogSettingInfo
	{
		public string TitleText = string.Empty;
		public int TitleFontSize = 40;
		public int InitSelectIndex = 0;
		public string[] SelectionList;
		public bool CancelableFlg;

		public void SettingTitleText(MultiLanguageTextManager.TextID iTextID)
		{
			TitleText = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(iTextID);
		}

		public void SettingTitleText(string iTextID)
		{
			TitleText = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText(iTextID);
		}

		public void SettingSelectionTextIDList(MultiLanguageTextManager.TextID[] iTextIDList)
		{
			MultiLanguageTextManager multiLanguageTextManager = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;

			SelectionList = new string[iTextIDList.Length];
			foreach (int index in Enumerable.Range(0, SelectionList.Length))
			{
				SelectionList[index] = multiLanguageTextManager.GetText(iTextIDList[index]);
			}
		}

		/// <summary>
		/// YES is index 0 and NO index 1, and NO is preselected.
		/// </summary>
		public void SettingYesNo()
		{
			SettingSelectionTextIDList(new MultiLanguageTextManager.TextID[] { MultiLanguageTextManager.TextID.Dialog_YES, MultiLanguageTextManager.TextID.Dialog_NO });
			InitSelectIndex = 1;
		}
	}

	/// <summary>
	/// Must run after _Initialize, because it indexes the cached choice texts; an empty
	/// SelectionList returns before anything changes.
	/// </summary>
	public void InitializeSelection(SelectionDialogSettingInfo iSettingInfo)
	{
		int selection_num = iSettingInfo.SelectionList.Length;

		if (selection_num == 0)
		{
			return;
		}

		// The window is first made very wide so the texts lay out without wrapping while their
		// preferred widths are measured.
		this.GetGUI().SetWidth(3000f);

		// Set Text
		DLGUI title_text_gui = this.GetGUI("Window/TitleText");
		if (iSettingInfo.TitleFontSize != -1)
		{
			title_text_gui.Components.Text.fontSize = iSettingInfo.TitleFontSize;
		}
		title_text_gui.SetText(iSettingInfo.TitleText);

		foreach (int index in Enumerable.Range(0, selection_num))
		{
			DLGUI text_gui = mSelectTextGUIList[index];
			text_gui.Active = true;
			text_gui.Components.Text.SetText(iSettingInfo.SelectionList[index]);
		}

		// 幅を取得
		float preferred_width = title_text_gui.Components.Text.preferredWidth;
		foreach (int index in Enumerable.Range(0, selection_num))
		{
			float preferred_select_width = mSelectTextGUIList[index].Components.Text.preferredWidth;
			if (preferred_width < preferred_select_width)
			{
				preferred_width = preferred_select_width;
			}
		}

		// Width becomes the widest text plus 128: a title of 400 with choices of 300 and 520 gives
		// 648.
		this.GetGUI().SetWidth(preferred_width + 128);

		// Set Position
		title_text_gui.SetText(iSettingInfo.TitleText);
		foreach (int index in Enumerable.Range(0, selection_num))
		{
			mSelectTextGUIList[index].Components.Text.SetText(iSettingInfo.SelectionList[index]);
		}
		title_text_gui.SetHeight(title_text_gui.Components.Text.preferredHeight);


		DLGUI select_group_gui = this.GetGUI("Window/SelectGroup");
		// Places the choice group 70 units below the bottom of the title.
		select_group_gui.SetPositionY(title_text_gui.GetPositionY() - title_text_gui.Components.Text.preferredHeight - 70.0f);

		// Set Select
		mSelectMenu.MenuVal = iSettingInfo.SelectionList.Length;

		// Index 0 is the menu's starting selection, so ChangeSelect is only called for other
		// indices.
		if (iSettingInfo.InitSelectIndex != 0)
		{
			mSelectMenu.ChangeSelect(iSettingInfo.InitSelectIndex);
		}

		int text_size = mSelectTextGUIList[0].Components.Text.fontSize;
		// The gap runs from the bottom of the first text (its Y minus the font size) to the top of
		// the second and is negative when items step down. With font size 40 and items at 0 and
		// -60 it is -20, so three items give a height of 120 + 40 = 160.
		float item_gap = mSelectTextGUIList[1].GetPositionY() - (mSelectTextGUIList[0].GetPositionY() - text_size);
		float group_height = (text_size * selection_num) - item_gap * (selection_num - 1);

		select_group_gui.SetHeight(group_height);

		// The group's Y is negative, so negating it and adding the group height and a 90 margin
		// gives the total window height.
		this.GetGUI().SetHeight(-select_group_gui.GetPositionY() + group_height + 90.0f);

		if (iSettingInfo.CancelableFlg)
		{
			// CANCEL is mapped only for cancelable dialogs; _Active checks for this key to decide
			// whether to show the Back hint.
			mInputProcMap.Add(HumanInput.SystemInputLabel.CANCEL, () => { _OnClickBack(); });
		}
	}

	/// <summary>
	/// Hides SelectText1 to SelectText5 up front; InitializeSelection enables only as many as there
	/// are choices.
	/// </summary>
	protected override void _Initialize()
	{
		mFrameGUI = this.GetGUI("Window/SelectGroup/SelectFrame");

		mSelectMenu = this.FindObject("Window/SelectGroup/TextList").GetComponent<UI.SelectMenu>();
		mSelectMenu.OnChangeSelect.AddListener(_OnChangeSelectMenu);

		DLGUI select_list_gui = this.GetGUI("Window/SelectGroup/TextList");
		foreach (int index in Enumerable.Range(1, 5))
		{
			DLGUI select_gui = select_list_gui.GetGUI("SelectText{0}", index);
			select_gui.Active = false;

			mSelectTextGUIList.Add(select_gui);
		}

		mInputProcMap.Add(HumanInput.SystemInputLabel.OK, () => { _OnClickOK(); });
		mInputProcMap.Add(HumanInput.SystemInputLabel.UP, () => { mSelectMenu.Prev(); });
		mInputProcMap.Add(HumanInput.SystemInputLabel.DOWN, () => { mSelectMenu.Next(); });

	}

	protected override IEnumerator _Disappear()
	{
		// The index is reported only after the fade-out ends, and is read after any
		// mSelectMenu.Cancel call made by _OnClickBack.
		yield return StartCoroutine(base._Disappear());

		if (mOnDestroyEvent != null)
		{
			mOnDestroyEvent(mSelectMenu.SelectIndex);
		}
	}

	/// <summary>
	/// Rebuilds the hint bar each time this window comes to the foreground: Back at bottom left
	/// only when CANCEL is mapped, and OK at bottom right.
	/// </summary>
	protected override void _Active()
	{
		MultiLanguageTextManager text_manager = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;
		UI.ButtonDisplay button_display = _GetButtonDisplay();

		// リセット
		button_display.ResetText();

		if(mInputProcMap.ContainsKey(HumanInput.SystemInputLabel.CANCEL))
		{
			button_display.SetText(UI.ButtonDisplayPosition.BOTTOM_LEFT, text_manager.GetText(MultiLanguageTextManager.TextID.Button_Back));
		}
		button_display.SetText(UI.ButtonDisplayPosition.BOTTOM_RIGHT, text_manager.GetText(MultiLanguageTextManager.TextID.Button_OK));
	}

	#region private method

	private void _OnChangeSelectMenu(int iSelectIndex, UI.SelectMenu iMenu)
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.menu_wa);
		// Moves the selection frame to the Y of the newly selected text.
		mFrameGUI.SetPositionY(mSelectTextGUIList[iSelectIndex].GetPositionY());
	}

	private void _OnClickOK()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.Credit);
		// Only hides the window; the selection is reported later from _Disappear.
		MonoBehaviourSingleton<DLDialog>.Instance.HiddenDialog(ID);
	}

	private void _OnClickBack()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play(CommonSETagEnum.CommonSETag.menu_ka);
		mSelectMenu.Cancel();
		MonoBehaviourSingleton<DLDialog>.Instance.HiddenDialog(ID);
	}

	#endregion

	#region value

	[HideInInspector]
	public int SelectCursorIndex
	{
		get { return mSelectMenu.SelectIndex; }
		// Goes through ChangeSelect, so the change listener also moves the frame and plays the
		// sound.
		set { mSelectMenu.ChangeSelect(value); }
	}

	private Action<int> mOnDestroyEvent;
	[HideInInspector]
	public Action<int> OnDestroyEvent
	{
		get { return mOnDestroyEvent; }
		set { mOnDestroyEvent = value; }
	}

	private UI.SelectMenu mSelectMenu;
	private DLGUI mFrameGUI;
	private List<DLGUI> mSelectTextGUIList = new List<DLGUI>();

	#endregion
}
