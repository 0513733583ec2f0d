using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 画面表示用ログ: the latest lines, shown on screen by the OnScreenLog object of a debug scene.
/// </summary>
public class OnScreenLog : MonoBehaviour
{
	const int LINE_MAX = 20;

	static readonly List<string> _lines = new List<string>();

	public static void Add(string str)
	{
		_lines.Add(str);
		if (_lines.Count > LINE_MAX)
		{
			_lines.RemoveAt(0);
		}
	}

	void OnGUI()
	{
		foreach (string line in _lines)
		{
			GUILayout.Label(line);
		}
	}
}
