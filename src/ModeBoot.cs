/*
 * Boot mode that waits until FontManager reports its fonts loaded, then assigns one font to
 * fourteen Text objects under the UI canvas and under the dialog canvas's button display group,
 * and ends itself. On termination it creates the load mode and then the logo mode.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using PCE2;
using PCE2.Global.Languages;
using UI;
using DORLABEX;


public class ModeBoot : ModeDLBase
{
	protected override IEnumerator _Initialize()
	{
		// Polls once per frame end; nothing below runs until the fonts are loaded.
		while (!Singleton<FontManager>.Instance.IsLoaded())
		{
			yield return new WaitForEndOfFrame();
		}

		GameObject lModeCanvas = GameObject.Find("UICanvas");
		GameObject lDialogGroup = GameObject.Find("DialogCanvas");
		GameObject lButtonDisplayGroup = lDialogGroup.FindObject("ButtonDisplayGroup");

		// The same seven names are looked up under both parents, giving fourteen objects.
		GameObject[] lObjectList = { lModeCanvas.FindDeep("Up"),
									 lModeCanvas.FindDeep("Down"),
									 lModeCanvas.FindDeep("LeftSide"),
									 lModeCanvas.FindDeep("LeftCenter"),
									 lModeCanvas.FindDeep("Center"),
									 lModeCanvas.FindDeep("RightCenter"),
									 lModeCanvas.FindDeep("RightSide"),
									 lButtonDisplayGroup.FindDeep("Up"),
									 lButtonDisplayGroup.FindDeep("Down"),
									 lButtonDisplayGroup.FindDeep("LeftSide"),
									 lButtonDisplayGroup.FindDeep("LeftCenter"),
									 lButtonDisplayGroup.FindDeep("Center"),
									 lButtonDisplayGroup.FindDeep("RightCenter"),
									 lButtonDisplayGroup.FindDeep("RightSide"),
									};

		{
			UnityEngine.Font lFont = Singleton<FontManager>.Instance.GetFont(PCE2.Font.FontList.NorthRiver);
			foreach (UnityEngine.UI.Text lText in lObjectList.Select(iObject => iObject.GetComponent<UnityEngine.UI.Text>()))
			{
				lText.font = lFont;
			}
		}

		yield return 0;

		// Ends the mode one frame after the fonts are assigned.
		End(false);
	}

	protected override IEnumerator _Terminate()
	{
		yield return 0;

		SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeLoad>(null);
		SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeLogo>(null);
	}
}
