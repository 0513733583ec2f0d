/*
 * Pairs each Pacman state enum value with the class that implements it, and holds the common table
 * of such pairs. PacmanStateController loads this table into a dictionary in its constructor. A
 * character can then lay its own pairs over it, as the minion does for kBossExit.
 */
namespace PCE2
{
	/// <summary>
	/// ステートとステートクラスの組
	/// </summary>
	public struct PacmanStatePair
	{
		public PacmanState		state;
		public System.Type		stateType;
		
		public PacmanStatePair( PacmanState s, System.Type t )
		{
			state		= s;
			stateType	= t;
		}
	}
	
	/// <summary>
	/// パックマン共通のステートテーブル
	/// </summary>
	public struct PacmanStateBase
	{
		/// <summary>
		/// Each entry maps one enum value to one state class. Order does not matter, because
		/// SetupStateTable writes the entries into a dictionary keyed by state. If a key appeared
		/// twice, the later entry would replace the earlier one.
		/// </summary>
		public static readonly PacmanStatePair[] Table = new PacmanStatePair[]
		{
			new PacmanStatePair( PacmanState.kNormal,			typeof( StatePacmanNormal ) ),
			new PacmanStatePair( PacmanState.kDead,				typeof( StatePacmanDead ) ),
			new PacmanStatePair( PacmanState.kResurrection,		typeof( StatePacmanResurrection ) ),
			new PacmanStatePair( PacmanState.kMoveSameMap,		typeof( StatePacmanMoveSameMap ) ),
			new PacmanStatePair( PacmanState.kMoveOtherMap,		typeof( StatePacmanMoveOtherMap ) ),
			new PacmanStatePair( PacmanState.kSerialEat2D,		typeof( StatePacmanSerialEat2D ) ),
			new PacmanStatePair( PacmanState.kSerialEat3D,		typeof( StatePacmanSerialEat3D ) ),
			new PacmanStatePair( PacmanState.kSerialEat3DSp,	typeof( StatePacmanSerialEat3DSp ) ),
			new PacmanStatePair( PacmanState.kBombJump,			typeof( StatePacmanBombJump ) ),
			new PacmanStatePair( PacmanState.kGimmickJump,		typeof( StatePacmanGimmickJump ) ),
			new PacmanStatePair( PacmanState.kDestruction,		typeof( StatePacmanBossDestruction ) ),
			new PacmanStatePair( PacmanState.kBossAppearance,	typeof( StatePacmanBossAppearance ) ),
			new PacmanStatePair( PacmanState.kBossExit,			typeof( StatePacmanBossExit ) ),
			new PacmanStatePair( PacmanState.kGameWait,			typeof( StatePacmanGameWait ) ),
			new PacmanStatePair( PacmanState.kGameEnd,			typeof( StatePacmanGameEnd ) ),
			new PacmanStatePair( PacmanState.kGameClear,		typeof( StatePacmanGameClear ) ),
		};
	}
}
