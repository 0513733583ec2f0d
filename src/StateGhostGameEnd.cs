/**
 *	状態クラス: ゲームの最後.
 */
using UnityEngine;

/// <summary>
/// Idle ghost state for the end of the game: it changes nothing about the ghost and only keeps its
/// counter running.
/// </summary>
public class StateGhostGameEnd : StateGhostBase
{
	//-----------------------------------------------.
	//	コンストラクタ.
	//-----------------------------------------------.
	public StateGhostGameEnd()
	{
		_modeCnt.Reset();
	}
	
	//-----------------------------------------------.
	//	初期化処理.
	//-----------------------------------------------.
	public override void Init()
	{
		// The counter restarts on entry, so elapsed time is measured from the game end.
		_modeCnt.Reset( TimeScaleMove: true );
	}

	//-----------------------------------------------.
	//	更新処理.
	//-----------------------------------------------.
	public override void Update()
	{
		// 経過時間更新.
		_modeCnt.Update();
	}
	
	//-----------------------------------------------.
	//	状態クラス終了時の処理.
	//-----------------------------------------------.
	public override void Term()
	{
	}
}
