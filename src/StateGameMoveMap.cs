/*
 * Waits a fixed time after entry, then tells the game framework that the map move is complete.
 */
using UnityEngine;

public class StateGameMoveMap : StateGameBase
{
	private enum Phase
	{
		INIT = 0,
		WAIT,
		END
	}

	private Phase _phase;
	private float _startTime;

	public StateGameMoveMap()
	{
	}

	~StateGameMoveMap()
	{
	}

	public override void Init()
	{
		_startTime = Singleton<GlobalTimer>.Instance.GetNowTimeSec();
		_phase = Phase.WAIT;
		Debug.Log("moving map");
	}

	public override void Update()
	{
		switch(_phase)
		{
		case Phase.INIT:
			break;
		case Phase.WAIT:
			float now = Singleton<GlobalTimer>.Instance.GetNowTimeSec();
			// More than 5 seconds must pass after Init; the notification is sent once, after which
			// END does nothing.
			if(now - _startTime > 5.0f){
				Debug.Log("moving map end");
				((GameStateController)_parentController).GetGameFramework().Notify(GameFramework.NotifyLabel.MOVE_MAP_COMPLETE);
				_phase = Phase.END;
			}
			break;
		case Phase.END:
			break;
		}
	}
	
	public override void Term()
	{
	}
};
