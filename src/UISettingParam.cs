/*
 * Holds UI tuning values as a Settings asset: outline colours with a font-size threshold, and the
 * frame timings and jump height for cookie and ghost score popups.
 */
using UnityEngine;

[System.Serializable]
public class OutlineParam
{
	public Color _color;
}

[CreateAssetMenu(menuName = "Settings/UISettingParam", fileName = "UISettingParam")]
public class UISettingParam : ScriptableObject
{
	public OutlineParam[] _outlineArray;
	public int _outlineWidthChangeFontSize = 60;

	public int _cookieScoreLifeFrame = 60;
	public int _cookieScoreDelayDrawFrame = 10;
	public int _cookieScoreStartFadeFrame = 30;
	public int _cookieScoreMoveFrame = 20;
	public float _cookieScoreJumpHeight = 1f;

	public int _ghostScoreLifeFrame = 60;
	public int _ghostScoreDelayDrawFrame = 10;
	public int _ghostScoreStartFadeFrame = 30;
}
