/// <summary>
/// ゲーム設定
/// </summary>
public class GameSetting
{
	// Player slots, one per controller slot of GaUserInputStatic; the keyboard is the last.
	public enum PlayerId
	{
		PLAYER_KEYBOARD = ControllerManagerBase.KEYBOARD_INDEX,
		PLAYER_MAX,
	}
}
