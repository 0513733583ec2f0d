using UnityEngine;

/// <summary>
/// Step that only creates a new ModeGame and then destroys itself. Each state advances once per
/// frame.
/// </summary>
public class ModeAdventureRetry : ModeBase
{
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		switch(_state) {
		case StateType.InitBegin:
			_state++;
			break;
		case StateType.InitWait:
			// 初期化待ち
			_state++;
			break;
		case StateType.Active:
			// ゲームモードを生成します.
			SingletonMonoBehaviour<ModeManager>.Instance.CreateMode<ModeGame>(null, null);
			_state++;
			break;
		case StateType.TermBegin:
			// 終了開始待ち.
			// アニメーションなど終了表現を入れる場合はここから.
			_state++;
			break;
		case StateType.TermWait:
			SingletonMonoBehaviour<ModeManager>.Instance.DestroyMode(this);
			// 終了待ち.
			// アニメーションなど終了表現を入れる場合はここで待ち.
			_state++;
			break;
		}
	}
}
