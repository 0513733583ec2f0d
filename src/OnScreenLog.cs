using System.Collections.Generic;

/// <summary>
/// 画面表示用ログ: the latest lines, for a debug screen to show.
/// </summary>
public static class OnScreenLog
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
}
