/*
 * Holds the settings that PCE2DialogWindow reads to build a dialog: title, message, choices,
 * button hint texts, spacing, cancel behaviour and callbacks. The Layout methods fill a common
 * preset, either a plain message with OK or a YES/NO choice with OK and an optional Back. They
 * reset the choices and hints and leave other fields such as spacing unchanged.
 */
using System;
using System.Collections.Generic;

namespace UI
{
	public class PCE2DialogParam
	{
		public string Title;
		public string Message;
		public int InitSelectIndex = 0;
		public bool CancelAbleFlg;
		public List<SelectInfo> SelectList = new List<SelectInfo>();
		public DisplayButtonInfo ButtonInfo = new DisplayButtonInfo();
		public uint Priority = 200;
		public float SpacingMessage = 50f;
		public float SpacingSelect = 50f;
		public float SpacingSelectItem = 30f;
		public float MinWindowWidth = 0f;
		/// <summary>
		/// -1 makes cancel close the dialog directly; any other index makes a cancel first move the
		/// cursor to that choice.
		/// </summary>
		public int CancelSelectIndex = -1;
		public ButtonDisplayPosition DecideBlinkPosition = ButtonDisplayPosition.BOTTOM_RIGHT;
		public bool TitleFontPacStarFlg = false;
		/// <summary>
		/// Called on decide with the selected index; returning false keeps the dialog open.
		/// </summary>
		public Func<int, bool> OnClickSelectEvent;
		/// <summary>
		/// Receives the decided index, or -1 when the dialog closes without a decision.
		/// </summary>
		public Action<int> OnDestroyEvent;

		/// <summary>
		/// With the choice list empty the window shows no choice group; only an OK hint is set, at
		/// the right, and CancelAbleFlg is left as it was.
		/// </summary>
		public void LayoutMessage(string iTitle, string iMessage)
		{
			Title = iTitle;
			Message = iMessage;
			InitSelectIndex = 0;

			SelectList.Clear();

			ButtonInfo.Clear();
			ButtonInfo.Right = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance.GetText("Button_OK");
		}

		/// <summary>
		/// YES is index 0 and NO index 1, so the default initial index preselects NO; Back is shown
		/// only when cancel is allowed.
		/// </summary>
		public void LayoutYesNoSelectTitle(string iTitle, bool iCancelFlg = false, int iInitSelectIndex = 1)
		{
			Title = iTitle;
			Message = string.Empty;
			InitSelectIndex = iInitSelectIndex;

			SelectList.Clear();
			MultiLanguageTextManager multi_text = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;
			SelectList.Add(new SelectInfo() { Enable = true, Text = multi_text.GetText("Dialog_YES") });
			SelectList.Add(new SelectInfo() { Enable = true, Text = multi_text.GetText("Dialog_NO") });

			ButtonInfo.Clear();
			CancelAbleFlg = iCancelFlg;
			if (iCancelFlg)
			{
				ButtonInfo.Left = multi_text.GetText("Button_Back");
			}
			ButtonInfo.Right = multi_text.GetText("Button_OK");
		}

		/// <summary>
		/// The same as LayoutYesNoSelectTitle, except that the text goes into the message area and
		/// the title is cleared.
		/// </summary>
		public void LayoutYesNoSelectMessage(string iMessage, bool iCancelFlg = false, int iInitSelectIndex = 1)
		{
			Title = string.Empty;
			Message = iMessage;
			InitSelectIndex = iInitSelectIndex;

			SelectList.Clear();
			MultiLanguageTextManager multi_text = SingletonMonoBehaviour<MultiLanguageTextManager>.Instance;
			SelectList.Add(new SelectInfo() { Enable = true, Text = multi_text.GetText("Dialog_YES") });
			SelectList.Add(new SelectInfo() { Enable = true, Text = multi_text.GetText("Dialog_NO") });

			ButtonInfo.Clear();
			CancelAbleFlg = iCancelFlg;
			if (iCancelFlg)
			{
				ButtonInfo.Left = multi_text.GetText("Button_Back");
			}
			ButtonInfo.Right = multi_text.GetText("Button_OK");
		}

		public class SelectInfo
		{
			public string Text;
			/// <summary>
			/// Disabled choices are drawn in grayscale and cannot be decided.
			/// </summary>
			public bool Enable = true;
			/// <summary>
			/// Makes the window use the item's TextEx object instead of Text for this choice.
			/// </summary>
			public bool IsForceNorthRiver = false;
		}

		public class DisplayButtonInfo
		{
			public string Left = string.Empty;
			public string LeftCenter = string.Empty;
			public string Center = string.Empty;
			public string RightCenter = string.Empty;
			public string Right = string.Empty;

			/// <summary>
			/// Empty strings leave the matching hint slots blank when the window writes all five
			/// slots.
			/// </summary>
			public void Clear()
			{
				Left = LeftCenter = Center = RightCenter = Right = string.Empty;
			}
		}
	}
}
