/*
 * Flies a ghost from its current position to its landing position on an arc: Z follows the shared
 * jump curve, X moves linearly, and Y adds a parabola that peaks at the midpoint. Ghosts in a
 * train take their time from the train's shared fly counter and finish one tick later per train
 * index, which staggers them. When the time runs out, the ghost snaps to the landing point and
 * enters the normal state; Term also snaps it there.
 */
using UnityEngine;
using PCE2;
using PCE2.Define;

//--------------------------------------------------------------------------------.
/// <summary>
/// ゴーストが「通常状態(=スタート位置」から空いている場所を探して空いていると思われる場所に瞬間移動する
/// とまり木から飛翔して登場するため、着地点まで移動させる.
/// </summary>
//--------------------------------------------------------------------------------.
public class StateGhostGetOutNestFly : StateGhostBase
{
	private float _height;
	private AnimationCurve _animCurve;
	private Vector3 _beginPos = new Vector3();
	private Vector3 _endPos = new Vector3();

	//-----------------------------------------------.
	//	コンストラクタ.
	//-----------------------------------------------.
	public StateGhostGetOutNestFly()
	{
	}
	
	//-----------------------------------------------.
	//	初期化処理.
	//-----------------------------------------------.
	public override void Init()
	{
		CharaObj.SetModelMode3D();
		
		// モードの開始.
		_modeCnt.Reset( TimeScaleMove: true );
		
		// 座標.
		_beginPos = CharaObj.Pos;
		_endPos = CharaObj.GetLandingPos();
		
		// アニメーション設定値.
		_height = AnimSetting._AngryJumpGhostHeight;
		_animCurve = AnimSetting._AngryJumpGhostCurve;

		//空きポジが開始位置と一緒の場合は縦貫通してしまうので横にずらす
		if(Mathf.Abs(_beginPos.x - _endPos.x) <= 0.01f)
		{
			// This also keeps the X change nonzero, which the Y parabola below divides by.
			_beginPos.x += 0.03f;
		}
		
		_flyIndex = 0;
		_flyNum = 1;
		TrainObject train = CharaObj.GetParentTrainObject();
		if(train !=null)
		{
			_flyIndex = CharaObj.GetTrainIndex();
			_flyNum = Mathf.Max(1, train.GetTrainController().GetGameObjectNum());
		}
		
		CharaObj.ModelQuat = Quaternion.identity;
	}
	
	private int _flyIndex = 0;
	private int _flyNum = 1;
	//-----------------------------------------------.
	//	更新処理.
	//-----------------------------------------------.
	public override void Update()
	{
		// While frozen the state returns early, so its own counter does not advance.
		if(CharaObj.FreezeCnt.IsRunning())
		{
			return;
		}
		// 経過時間.
		int timeCnt = _modeCnt.GetTime();
		
		// トレインに属する場合はトレイン側の経過時間を使う.
		TrainObject train = CharaObj.GetParentTrainObject();
		if(train !=null)
		{
			timeCnt = train.GetOutFlyCnt.GetTime();
		}

		// Base duration in ticks; a ghost at train index 3 finishes at 73.
		int animTime = 70;
		// 移動とかの時間を計算
		int eAnimTime = animTime+_flyIndex*1;
		//ゴーストの高さごとにずらしていく
		float time01 = Mathf.Clamp01( (float)(timeCnt) / (float)(eAnimTime) );
		// 座標変化.
		float change_x =(_endPos.x - _beginPos.x);
		float change_y =(_endPos.y - _beginPos.y);
		float change_z =(_endPos.z - _beginPos.z);
		
		// 座標移動値を計算.
		float curveValue = _animCurve.Evaluate(time01);
		// Z座標.
		CharaObj.PosZ = (-_height*curveValue) + change_z*time01+_beginPos.z;
		// パラボラ軌道で登場してくれるようにする
		CharaObj.CurrDir = time01<0.5f?Direction.DIR.UP:Direction.DIR.DOWN;
		
		// X座標.
		CharaObj.PosX = _beginPos.x + change_x*time01;
		float helf =15f;	// 半分の0.5のためにその２倍の値
		float helf_x = Mathf.Abs(change_x)/helf;
		// Works out to 15 - 60*(0.5 - t)^2 for any nonzero X change: 0 at t = 0 and t = 1, with a
		// peak of 15 at t = 0.5.
		float speedAddY = Mathf.Abs(change_x/helf_x) + ((change_x<0f)?1f:-1f)*((change_x)*((0.5f - (time01))))*((change_x)*((0.5f - (time01))))/(helf_x*change_x/4f);
		// Y座標.
		CharaObj.PosY = _beginPos.y + change_y*time01 + speedAddY;
		
		// 時間経過.
		if( timeCnt >= eAnimTime )
		{			
			// 一端座標をセットしてからモードを切り替える.
			CharaObj.Pos = _endPos;
			
			// 通常状態に移行.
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
		// Leaves the ghost on the landing point even if the state ends before the arc completes.
		CharaObj.Pos = _endPos;
	}
	
}
