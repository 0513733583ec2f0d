/*
 * Maps state enum values to state classes so characters can request states by enum, remembers the
 * last enum accepted, and forwards boss-demo calls to the current state. The constructor clears
 * the table and loads the common pairs. A character may then lay its own pairs over them before
 * requesting its first state.
 */
using UnityEngine;
using System.Collections.Generic;
using PCE2;

/// <summary>
/// パックマンのステート管理クラス
/// </summary>
public class PacmanStateController : StateController<StatePacmanBase>
{
	private CharacterObject								_pacmanCharacter;
	private Dictionary<PCE2.PacmanState, System.Type>	_stateTable;
	private PCE2.PacmanState							_currState;
	
	
	/// <summary>class の初期化。</summary>
	/// <param name="initState">初期ステートのクラス</param>
	public PacmanStateController( System.Type initState ) : base( initState )
	{
		SetupStateTable( PacmanStateBase.Table, true );
	}
	
	~PacmanStateController()
	{
	}

	public void SetPacmanCharacter( CharacterObject pacmanCharacter )
	{
		_pacmanCharacter = pacmanCharacter;
	}
	
	public CharacterObject GetPacmanCharacter()
	{
		return _pacmanCharacter;
	}

	public override void PreUpdate()
	{
	}

	public override void PostUpdate()
	{
	}

	public void SetupStateTable( PCE2.PacmanStatePair[] statePairTable, bool initialize = false )
	{
		if ( _stateTable == null )
		{
			_stateTable = new Dictionary<PCE2.PacmanState, System.Type>();
		}
		
		if ( initialize == true )
		{
			_stateTable.Clear();
		}
		
		foreach( PCE2.PacmanStatePair pair in statePairTable )
		{
			// A pair whose state is already present replaces the existing class, which is how a
			// character's table overrides common states.
			_stateTable[ pair.state ] = pair.stateType;
		}
	}

	public void SetNextState( PCE2.PacmanState state )
	{
		// An enum with no entry is ignored: no transition is requested and CurrState keeps its
		// previous value.
		if ( _stateTable.ContainsKey( state ) == true )
		{
			SetNextState( _stateTable[ state ] );
			_currState = state;
		}
	}
    
	public int NotifyBossDemo( PCE2.NotifyMessageBossAppear msg, int param = 0 )
	{
		StatePacmanBase state = GetCurState() as StatePacmanBase;
		if ( state != null )
		{
			return state.NotifyBossDemo( msg, param );
		}
		
		// int.MinValue separates "no current state" from a state's own reply, which is 0 by
		// default.
		return int.MinValue;
	}

	public int NotifyBossDemo( PCE2.NotifyMessageBossExit msg, int param = 0 )
	{
		StatePacmanBase state = GetCurState() as StatePacmanBase;
		if ( state != null )
		{
			return state.NotifyBossDemo( msg, param );
		}
		
		return int.MinValue;
	}
	
	public bool IsCompleteBossDemo()
	{
		StatePacmanBase state = GetCurState() as StatePacmanBase;
		if ( state != null )
		{
			return state.IsCompleteBossDemo();
		}
		
		// False when there is no current state.
		return false;
	}
	
	#region アクセサ
	public	PCE2.PacmanState				CurrState	{	get	{	return _currState;	}	}
	#endregion
}
