/*
 * A game state that does nothing on entry, per frame or on exit.
 */
using UnityEngine;

public class StateGameNone : StateGameBase
{
	public StateGameNone()
	{
	}

	~StateGameNone()
	{
	}

	public override void Init()
	{
	}
	
	public override void Update()
	{
	}

	public override void Term()
	{
	}
};
