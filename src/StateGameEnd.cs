/*
 * Marks the game as ended on the parent controller when entered; does nothing per frame or on
 * exit.
 */
using UnityEngine;

public class StateGameEnd : StateGameBase
{
	public StateGameEnd()
	{
	}

	~StateGameEnd()
	{
	}

	public override void Init()
	{
		((GameStateController)_parentController).SetGameEnd(true);
	}
	
	public override void Update()
	{
	}

	public override void Term()
	{
	}
};
