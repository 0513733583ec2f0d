/*
 * Drives a retry step through its states once per frame: at Active it asks ModeManager to create a
 * ModeGame, and at TermWait it asks ModeManager to destroy this mode.
 */
using UnityEngine;

public class ModeScoreAttackRetry : ModeBase
{
	public ModeScoreAttackRetry()
	{
	}

	void Start()
	{
	}
	
	void Update()
	{
		switch (_state)
		{
			case StateType.InitBegin:
				++_state;
				break;
			case StateType.InitWait:
				++_state;
				break;
			case StateType.Active:
				SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeGame>();
				++_state;
				break;
			case StateType.TermBegin:
				++_state;
				break;
			case StateType.TermWait:
				SingletonMonoBehaviour<ModeManager>.Instance.DestroyMode(this);
				++_state;
				break;
		}
	}
}
