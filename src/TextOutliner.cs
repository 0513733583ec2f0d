/*
 * Adds one Outline component to a Text for each colour in the UI settings, each outline wider than
 * the last, and the step between widths grows with the font size.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TextOutliner
{
	public static void AddOutline(Text text)
	{
		UISettingParam param = SingletonMonoBehaviour<Framework>.Instance.GetUISettingParam();

		// A missing setting or a non-positive size threshold skips the outlines, and the threshold
		// check also keeps the division below from dividing by zero.
		if (param == null || param._outlineArray == null || 0 >= param._outlineWidthChangeFontSize)
		{
			return;
		}

		int count = param._outlineArray.Length;
		if (count < 1)
		{
			return;
		}

		float widthIncrease = 1;
		widthIncrease += (float)text.fontSize / (float)param._outlineWidthChangeFontSize;

		foreach (int index in Enumerable.Range(0, count))
		{
			Outline outline = text.gameObject.AddComponent<Outline>();
			outline.effectColor = param._outlineArray[index]._color;
			// With font size 40 and a threshold of 20, the step is 1 + 40/20 = 3, so three colours
			// give widths 1, 4 and 7.
			float width = 1 + index * widthIncrease;
			outline.effectDistance = new Vector2(width, width);
			outline.useGraphicAlpha = true;
		}
	}
}
