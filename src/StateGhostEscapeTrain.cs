/**
 *	状態クラス: 逃げトレインのゴースト.
 */
using UnityEngine;
using static Effect;
using PCE2;
using PCE2.Define;

/// <summary>
/// Ghost state for an escaping train: the head drives straight while sinking in Z, and followers
/// chase the car ahead. After the escape time, non-leaders are deleted, while a leader waits and
/// then rises back up at home.
/// </summary>
public class StateGhostEscapeTrain : StateGhostBase
{
	private Vector3 _beginPos;
	private float _flyTime;
	/// <summary>
	/// Negative, so the head's Z goes from _beginPos.z to 100 below it over _flyTime.
	/// </summary>
	private float _flyHeight = -100f;

	private float _appearTime;
	private AnimationCurve _appearAnimCurve;
	private Vector3 _appearBeginPos = new Vector3();
	private Vector3 _appearEndPos = new Vector3();
	private float _appearHeight = -100f;

	private Vector3 _dirVec;

	//-----------------------------------------------.
	//	コンストラクタ.
	//-----------------------------------------------.
	public StateGhostEscapeTrain()
	{
		_modeCnt.Reset();
	}

	//-----------------------------------------------.
	//	初期化処理.
	//-----------------------------------------------.
	public override void Init()
	{
		_modeCnt.Reset( TimeScaleMove: true );
		
		// Escape duration in counter ticks; every branch in Update compares GetTime against it.
		_flyTime = 120f;

		// Only the leader type prepares the reappear animation, because only it survives past the
		// escape time.
		if (CharaObj.GetObjType() == ObjType.GhostLeader)
		{
			InitReappear ();
		}
	}
	

	//-----------------------------------------------.
	//	更新処理.
	//-----------------------------------------------.
	public override void Update()
	{
		if (CharaObj == null)
		{
			return;
		}

		// 逃げ切り後.
		if(_modeCnt.GetTime() > _flyTime)
		{
			if (CharaObj.GetObjType() == ObjType.GhostLeader)
			{
				// Ticks past the end of the escape plus the reappear delay, negative while still
				// waiting; for example, _flyTime 120, delay 30 and GetTime 140 give -10, so the
				// ghost stays parked at home.
				int timeCnt = _modeCnt.GetTime() - (int)(_flyTime + Tuning._escapeTrainReappearTime);
				if (0f <= timeCnt)
				{
					if (UpdateReappear (timeCnt)) 
					{
						// The reappear has finished, so the leader returns to the nest loop.
						CharaObj.StateCtrl.SetNextState( GhostState.kNestLoop );
					}
				}
				else
				{
					// While waiting, the leader is held at home with Z at the _flyHeight offset
					// from _beginPos.z.
					CharaObj.Pos = CharaObj.GetHomePos();
					CharaObj.PosZ = _beginPos.z+_flyHeight;
				}
			}
			else
			{
				CharaObj.RequestDelete();
			}
		}
		// リーダーはまっすぐ前進.
		else if (CharaObj.IsTrainHead())
		{
			PacmanCharacter pacman =  GameFw.GetCurrentPacmanChara();
			
			// デフォルトは1.0
			float trainSpeedRate = 1f;
			if (pacman != null)
			{
				// 先頭のゴーストは複数のゴーストの速度を足しているため一体分としてどのぐらいの速度か割り戻し.
				trainSpeedRate = PlayInfo.GetGhostIjikeSpeedLinkedToPacman(TuningGhost.GetIjikeTrainSpeedRate(PlayInfo.ScoreMng.TrainCombo))*0.250f;
			}
			
			// 0.0f ~ 1.0f.
			float time = Mathf.Clamp01( _modeCnt.GetTime() / _flyTime );
			
			// 移動するベクトル.
			_dirVec = Direction.GetVectorDirection(CharaObj.CurrDir);
			CharaObj.PosX = CharaObj.PosX +(_dirVec.x*trainSpeedRate);
			CharaObj.PosY = CharaObj.PosY +(_dirVec.y*trainSpeedRate);
			// Z sinks linearly with progress, while X and Y move a fixed step each frame.
			CharaObj.PosZ = _beginPos.z + _flyHeight*time;
			
			// 逃げ切り完了.
			if(time >= 1f)
			{
				// ゴースト逃げ切る
				QuestController.NotifyIndigatorTimeout();
			}
		}
		// それ以外は前の車両を追う.
		else
		{
			// 前のゴーストを追う.
			TrainObject trainObj = CharaObj.GetParentTrainObject();
			if (trainObj!=null)
			{
				// The following gap widens or shrinks with the train's stretch rate.
				float tgtDist = TuningGhost._trainBetweenGhostDistance*trainObj.GetStretchRate();

				Aim( CharaObj.GetTrainTargetPos(), trainObj.GetTrainSpeed(), tgtDist);
			}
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

	/// <summary>
	/// Moves the ghost straight toward pos, ignoring the maze, speeding up when it is too far
	/// behind and slowing down when it is close.
	/// </summary>
	private void Aim( Vector3 pos, float v, float tgtDist )
	{
		// A stopped train leaves the follower where it is.
		if( v == 0f )
		{
			return;
		}
		
		Vector3 rvPos = CharaObj.Pos;

		Vector3 vOrg = pos - rvPos;
		
		_dirVec = vOrg.normalized;
		float dist = vOrg.magnitude;
		
		if(dist > tgtDist)
		{
			// Adds half the excess gap: v 2, target gap 10 and distance 16 give 2 + 3 = 5.
			v = v + (dist - tgtDist)/2.0f;
		}
		else
		{
			// 目標に近いとき
			v = Mathf.Min(dist*0.8f, v * 0.5f);
		}
		
		CharaObj.Pos = _dirVec * v + rvPos;
	}
	
	/// 登場するアニメーションを初期化.
	private void InitReappear()
	{
		// ジュエルのように地底から湧き出る演出.
		AnimationSettingParam param =  SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();
		
		// 座標.
		_appearBeginPos = CharaObj.GetHomePos();
		// Begin and end are both the home position, so the reappear changes only Z.
		_appearEndPos = CharaObj.GetHomePos();
		
		_appearHeight = param._sameStageTransRevAnimHeightEnter;
		_appearTime = param._sameStageTransRevAnimTimeEnterMin;
		_appearAnimCurve = param._sameStageTransRevAnimCurveEnter;
	}

	/// 登場アニメーションの動作.
	private bool UpdateReappear(int timeCnt)
	{
		// Returns true once the reappear duration has elapsed; timeCnt counts from the end of the
		// waiting delay.
		if(timeCnt >= _appearTime)
		{
			return true;
		}

		float time = Mathf.Clamp01( timeCnt / (_appearTime) );
		float curveValue = _appearAnimCurve.Evaluate(time);
		
		// 座標変化.
		float changeX =(_appearEndPos.x - _appearBeginPos.x);
		float changeY =(_appearEndPos.y - _appearBeginPos.y);
		float changeZ = _appearHeight;

		
		CharaObj.PosX = _appearBeginPos.x + changeX * time;
		CharaObj.PosY = _appearBeginPos.y + changeY * time;
		// Z is negated as in the other hop animations, so a positive _appearHeight lifts the
		// ghost toward negative Z.
		CharaObj.PosZ = -( _appearBeginPos.z + changeZ * curveValue );
		return false;
	}
}
