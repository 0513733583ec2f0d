/**
 *	状態クラス: ゴースト戻り時の道探し.
 */
using UnityEngine;
using PCE2;
using PCE2.Define;

/// <summary>
/// Ghost state that finds an open landing block near its current block and moves there axis by axis
/// at ghost speed, then resumes normal play. If there is no such block, it passes through walls
/// instead.
/// </summary>
public class StateGhostFindRoad : StateGhostBase
{
	/// <summary>
	/// The target landing position, filled in by FindSpace in Init.
	/// </summary>
	private Vector3 _spacePos;

	//-----------------------------------------------.
	//	コンストラクタ.
	//-----------------------------------------------.
	public StateGhostFindRoad()
	{
		_modeCnt.Reset();
	}
	
	//-----------------------------------------------.
	//	初期化処理.
	//-----------------------------------------------.
	public override void Init()
	{
		CharaObj.SetModelMode2D();
		
		// モードの開始.
		_modeCnt.Reset( TimeScaleMove: true );
		
		bool findSpace = false;
		MapObject map = GameFw.GetCurrentMapObj();

		if( null != map )
		{
			// 空いているブロックを探す.
			findSpace = map.FindSpace(	ref _spacePos, map.GetPos( map.GetBlockPos( CharaObj.Pos ) ), 
			                          CharaObj.CurrDir, MapParam.Attr.kGhostCanLanding );
		}
		// Also reached when there is no map, since findSpace then stays false.
		if(!findSpace)
		{
			// 空いているブロックが見つからないのでこのまま壁抜け.
			CharaObj.StateCtrl.SetNextState( GhostState.kEyePassWall );
		}
	}
	
	
	//-----------------------------------------------.
	//	更新処理.
	//-----------------------------------------------.
	public override void Update()
	{
		
		// Speed is reread every frame, so changes take effect at once.
		CharaObj.Speed = PlayInfo.GetGhostSpeed();
		// 横方向移動.
		if(Mathf.Abs(CharaObj.PosX - _spacePos.x)<CharaObj.Speed)
		{
			// Within one step the axis snaps onto the target, which lets the exact equality test
			// below succeed.
			CharaObj.PosX = _spacePos.x;
		}
		else if(CharaObj.PosX < _spacePos.x)
		{
			CharaObj.CurrDir = Direction.DIR.RIGHT;
			CharaObj.PosX += CharaObj.Speed;
		}
		else
		{
			CharaObj.CurrDir = Direction.DIR.LEFT;
			CharaObj.PosX -= CharaObj.Speed;
		}
		
		// 縦方向移動.
		if(Mathf.Abs(CharaObj.PosY - _spacePos.y)<CharaObj.Speed)
		{
			CharaObj.PosY = _spacePos.y;
		}
		else if(CharaObj.PosY < _spacePos.y)
		{
			// The Y axis sets CurrDir after X, so while both axes move, the ghost faces the
			// vertical direction.
			CharaObj.CurrDir = Direction.DIR.UP;
			CharaObj.PosY += CharaObj.Speed;
		}
		else
		{
			CharaObj.CurrDir = Direction.DIR.DOWN;
			CharaObj.PosY -= CharaObj.Speed;
		}

		// 終了.
		if(CharaObj.PosX ==  _spacePos.x
		   && CharaObj.PosY ==  _spacePos.y)
		{
			//状態遷移
			CharaObj.StateCtrl.SetNextState( GhostState.kNormal );
		}
		
		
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
