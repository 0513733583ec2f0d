/*
 * Six out-of-game message kinds for hints, missions, pause and game end, valued 0 to 5.
 */
namespace UI
{
	public enum OutGameMessage
	{
		HIDDEN_HINT,
		APPEAR_MISSION,
		HIDDEN_MISSION,
		GAME_PAUSE_IN,
		GAME_PAUSE_OUT,
		GAME_END
	}
}
