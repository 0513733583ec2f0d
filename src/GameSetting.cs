/// <summary>
/// ゲーム設定
/// </summary>
public class GameSetting
{
	/// <summary>
	/// Player slots, one per controller slot of GaUserInputStatic: four pads, then the keyboard at
	/// ControllerManagerBase.KEYBOARD_INDEX.
	/// </summary>
	public enum PlayerId
	{
		PLAYER_1 = 0,
		PLAYER_2,
		PLAYER_3,
		PLAYER_4,
		PLAYER_KEYBOARD = ControllerManagerBase.KEYBOARD_INDEX,
		PLAYER_MAX,
	}
}
