/*
 * Runs the 3D serial eat as a phased jump. Phase 0 raises the character along a curve while facing
 * the head ghost, phase 1 chases head ghosts at play speed until none remain, and phase 2 lowers
 * it over the landing time. Phase 3 and the game-end phase 99 run no further phase logic. Update
 * reads the target train each frame and leaves for normal when the train is gone. When phase 2
 * finishes, it moves the character to a nearby walkable tile and switches to normal. Otherwise it
 * faces the model along _dirVec, snapped to four yaw angles and combined with the world rotation
 * and a tilt. Term grounds the character, creates the landing effect and clears the target.
 */
using System.Collections.Generic;
using UnityEngine;
using PCE2;


/// <summary>
/// パックマン連続食べ3D.
/// </summary>
public class StatePacmanSerialEat3D : StatePacmanBase
{
	// 変数.
	// 対象方向ベクトル
	private Vector3 _dirVec = Vector3.zero;

	// 生成始点
	private Vector3 _beginPos = new Vector3();

	/// <summary>
	/// Phase values: 0 rise, 1 chase, 2 land, 3 finished, 99 game end.
	/// </summary>
	private int _phase = 0;

	// 跳躍に関する値.
	private float _flyHeight;
	/// <summary>
	/// Both times are compared against the frame counter: _flyTime for the rise and _landTime for
	/// the descent.
	/// </summary>
	private float _flyTime;
	private float _landTime;

	// 終了時間.
	private int _autoEatEndTime = 0;

	// ゲーム終了.
	private bool _isGameEnd = false;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public StatePacmanSerialEat3D()
	{
		// カウンタをリセット.
		_modeCnt.Reset( false );
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public override void Init()
	{
		// ヒットリセット.
		Pacman.Hit.Reset();

		// With the DigDug skin, the model scale is reset to one before switching to 3D.
		if(Singleton<Property>.Instance.GameSetting.GetGameModeSetting().IsDigDugSkin())
		{
			Pacman.ModelScale = Vector3.one;
		}

		// 移動可.
		// 3Dに切り替え.
		Pacman.SetModelMode3D();

		// 開始.
		Init00();

		// カウンタをリセット.
		_modeCnt.Reset( true );

		// Ghost passes are hidden at the start; phase 1 shows them again only once no ghost
		// remains and a power-up is active.
		MapObject currentMapObj = GameFw.GetCurrentMapObj();
		if(currentMapObj != null)
		{
			// マップ情報を更新
			currentMapObj.ShowGhostPass( false );
		}
	}

	/// <summary>
	/// 更新.
	/// </summary>
	public override void Update()
	{
		// 移動.
        TrainObject train = Pacman.GetSerialEatTgtTrain();
        // When the train is gone, the state notifies the end and leaves without the walkable-tile
        // placement used at a normal finish.
        if (train == null)
        {
            // 食べれなかった.
			GameFw.Notify(GameFramework.NotifyLabel.SERIAL_EAT_END);
            Pacman.StateCtrl.SetNextState(PacmanState.kNormal);
            return;
        }
        // おばけを取得して対象位置を決める.
        GhostCharacterBase ghost = train.GetEatableHeadGhost();

		// The ghost may be null here; phase 1 handles that by moving to the landing, and phase 0
		// then keeps the last direction.
		bool isEndProcess = Update00(ghost);

		// Food, extend and power-up checks run on every frame in every phase, including the frame
		// that requests the end.
		Pacman.CheckEatEsa();
		Pacman.CheckEatExtend(false);
        PlayInfo.ExtendPowerup(1);
		
		// 終了リクエストがあれば、着地点を調べて終了へ.
		if (isEndProcess)
		{
			// 1回のみの連続食べ終了処理.
			GameFw.GetSerialEatUtil().EndNormalSerialEat();
			// 状態変更.
			GameFw.Notify(GameFramework.NotifyLabel.SERIAL_EAT_END);
			Pacman.StateCtrl.SetNextState(PacmanState.kNormal);
			// The character is placed on the nearest walkable tile, or on the home block if none
			// is found nearby.
			Pacman.Pos = FindRoadPos();
			return;
		}
		//歩いている方向を見るモデルの方向を変更する
		Vector3 modelDir = _dirVec;
		// x wins only when |x| > |y|, so equal magnitudes and a zero vector take the y branch. For
		// example, (0.6, -0.8) gives a yaw of 270.
		float fAbsX = Mathf.Abs(modelDir.x);
		float fAbsY = Mathf.Abs(modelDir.y);
		
		Vector3 euler = Vector3.zero;
		
		if (fAbsX > fAbsY)
		{
			if (modelDir.x > 0)
			{
				euler.y = +180;
			}
    		else
    		{
    			euler.y = 0 ;
    		}
		}
		else
		{
		    if(modelDir.y > 0)
		    {
			    euler.y = 90 ;
			}
			else
			{
				euler.y = 270 ;
			}
		}

		//回転量をQuaternionに変換
		Quaternion quatY = Quaternion.identity;
		quatY.eulerAngles = euler;
		
		//ワールド回転を取得
        Quaternion worldRotation = Quaternion.identity;
        worldRotation.eulerAngles = GameFramework.Instance.GetWorldRotation();
        
        Quaternion quatHoseiX3DSetting = Quaternion.identity;
		// Turns up into back. Because quaternion products apply from the right, the yaw applies
		// first, then the world rotation, then this tilt.
		quatHoseiX3DSetting.SetFromToRotation( Vector3.up ,  Vector3.back);
        
        //合成して回転行列(Quaternion)をセットする
        Pacman.ModelQuat = quatHoseiX3DSetting * worldRotation * quatY ;
        
		// The counter advances after the phase logic, so phase timing uses this frame's value.
		_modeCnt.Update( 1 );
	}

	/// <summary>
	/// 終了.
	/// </summary>
	public override void Term()
	{
		// The character is grounded, and minion pass-through is turned on as the state exits.
		Pacman.PosZ = 0;
		Pacman.IsThroughMinion = true;
		Pacman.SetSerialEatTgtTrain( null );
		if(Pacman.Model != null)
		{
			Transform  node = Pacman.Model.GetEffectPivot();
			if( node != null )
			{
				EffectGenerator.Instance.CreateEffect( Effect.EffectID.PACMAN_LANDING , null , node.position );
			}
		}
		
		// 振動させる.
        Pce2Input.SetVibrate(Pce2Input.VibrateType.SERIAL_EAT_LANDING);
		QuestController.NotifyEatGhostLeader();
    }
    
    /// <summary>
    /// 跳躍距離.
    /// </summary>
    /// <returns></returns>
    public float GetFlyHeight()
    {
    	// These getters return values set by Init00 for the current serial eat.
    	return _flyHeight;
    }
    
    /// <summary>
    /// 跳躍時間.
    /// </summary>
    /// <returns></returns>
    public float GetFlyTime()
    {
    	return _flyTime;
    }
    
    /// <summary>
    /// 着地時間.
    /// </summary>
    /// <returns></returns>
    public float GetLandTime()
    {
    	return _landTime;
    }

    /// <summary>
    /// 開始位置.
    /// </summary>
    /// <returns></returns>
    public Vector3 GetBeginPos()
    {
    	return _beginPos;
    }
    
    /// <summary>
    /// ゲーム終了.
    /// </summary>
    public void NotifyGameEnd()
    {
    	// From the next Update on, Update00 forces phase 99. That phase never raises an end
    	// request, so the state then leaves only when the train is gone.
    	_isGameEnd = true;
    }

    /// <summary>
    /// 向きを変える.
    /// </summary>
    /// <param name="pos"></param>
    private void Aim(Vector3 pos, float v, bool checkEat = true)
    {
        // A zero speed returns before _dirVec or the position changes.
        if (v == 0)
        {
            // 移動しない.
            return ;
        }
        // 向き.
        Vector3 srcPos = Pacman.Pos;
        Vector3 dstPos = pos;
        Vector3 diffPos = dstPos - srcPos;
        float pasDist = diffPos.magnitude;
        // If the target equals the current position, the normalized direction is the zero vector.
        _dirVec = diffPos.normalized;
        // 1個以上移動して居たら折り返し.
        MapFramework mapFramework = GameFw.GetMapFramework();
        MapObject currMap = mapFramework.GetMapObject( mapFramework.GetMapIndex() );

		bool isOver = false;
        // The threshold is half a block along the dominant axis; for example, with a block width
        // of 16, a distance of 9 exceeds 8 and counts as over.
        if (Mathf.Abs(_dirVec.x) > Mathf.Abs(_dirVec.y))
        {
            if (pasDist > (currMap.GetMapBlockWidth() * 0.5f))	// カメラ加速前の移動量.
            {
                isOver = true;
            }
        }
        else
        {
            if (pasDist > (currMap.GetMapBlockHeight() * 0.5f))
            {
                isOver = true;
            }
        }
		if (isOver)
		{
            // When over, the character is placed one unit past the target along the direction, and
            // _dirVec is reversed.
            Vector3 newPos = _dirVec + dstPos;
            _dirVec = -_dirVec;
            Pacman.Pos = newPos;
		}
		else
		{
            // 動かす.
            Vector3 newPos = _dirVec * Mathf.Clamp( v, 0, pasDist ) + srcPos;
            // Otherwise it steps v toward the target, clamped so it never passes it; for example,
            // v 3 with distance 2 moves 2.
            Pacman.Pos = newPos;
		}
		
		// おばけを食べてるかチェック.
		if( checkEat )
		{
			// The camera is notified only when the serial-eat check reports a ghost eaten.
			bool result = Pacman.CheckSerialEatGhost( false , true , true );
			if( result == true )
			{
				SingletonMonoBehaviour<CameraManager>.Instance.Notify(CameraManager.NotifyLabel.EAT_GHOST);
			}
		}
    }

	/// <summary>
	/// 着地地点を調べる.
	/// </summary>
	/// <returns></returns>
	private Vector3 FindRoadPos()
	{
		Vector3 ret = Vector3.zero;
        MapObject currentMapObjData	= GameFw.GetCurrentMapObj();
        if (currentMapObjData == null)
        {
            // With no current map, the zero vector is returned.
            return ret;
        }

		// ただし、ゴーストとの差分は1ブロックは空ける.
		bool isChangeRoadPosSucceed = false ;
		List<Direction.DIR> dirList = new List<Direction.DIR>( 4 );
		// Each range from 1 to 99 tries every direction in list order. The first walkable position
		// ends the search, so nearer ranges win over the list order.
		Direction.GetDirList( ref dirList , Pacman.CurrDir , false);
		for(int range=1;range < 100 ;range ++)
		{
			for(int i=0;i< dirList.Count ;i++)
			{
				Direction.DIR dirID = dirList[ i ];
				ret = Pacman.Pos + Direction.GetVectorDirection( dirID ) * range;
				if( currentMapObjData.GetBlockParam( ret ).CheckAttr( MapParam.Attr.kPacmanCanWalk , Direction.DIR.NOTHING ) )
				{
					// Setting range to 100 makes the outer loop end after this inner break.
					range = 100;
					isChangeRoadPosSucceed = true ;
					break;
				}
			}
		}
		
		// 戻りが無かったら戻す
		if( !isChangeRoadPosSucceed )
		{
			// If no walkable position is found within range, the home block position is used.
			ret = currentMapObjData.GetPos( currentMapObjData.GetPacmanHomeBlockPos() );
		}
		
		return ret;
	}
    
    /// <summary>
    /// 初期化.
    /// </summary>
    private void Init00()
    {
    	AnimationSettingParam param = SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();
    	
    	// -----------------------------------------.
    	_flyTime 			= param._SerialEat00JumpTimeMin;
    	_landTime			= param._SerialEat00LandingTimePacman;
    	_flyHeight 			= param._SerialEat00JumpHeight;
    	
    	_autoEatEndTime 	= 0;
    	
    	// -----------------------------------------.
    	_beginPos 			= Pacman.Pos;

        // Phases restart at 0 on every entry.
        _phase              = 0;
    }
    
    /// <summary>
    /// 更新.
    /// </summary>
    /// <returns></returns>
    private bool Update00(GhostCharacterBase tgtGhost)
    {
    	bool isEndProcess 	= false;

    	AnimationSettingParam param = SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();
    	
    	// Checked on every call, so game end overrides whatever phase is running.
    	if (_isGameEnd)
    	{
    		_phase = 99;
    	}

        switch (_phase)
        {
            case 0:
            {
				// ジャンプ.
				float rate       = Mathf.Clamp01(_modeCnt.GetTime() / _flyTime);
				float animRate   = param._SerialEat00JumpAnimCurve.Evaluate( rate );
				// z = beginZ - height × curve; for example, beginZ 0, height 40 and curve 0.5 give
				// -20.
				Pacman.PosZ      = _beginPos.z - ((_flyHeight * animRate));
				
				// 向きを変更.
				Vector3 diffPos = (tgtGhost != null) ? tgtGhost.Pos - Pacman.Pos : Vector3.zero;
				float pasDist = diffPos.magnitude;
				// When the ghost is missing or within 0.1, the previous direction is kept, which
				// avoids dividing by a near-zero length.
				if (pasDist > 0.1f)
				{
					_dirVec = diffPos / pasDist;
				}
				
                // 着地が完了したら次のフェーズ.
                if (rate >= 1.0f)
                {
                	// カメラをズーム.
                	SingletonMonoBehaviour<CameraManager>.Instance.Notify(CameraManager.NotifyLabel.JUMP_END);

					// 振動させる.
		            Pce2Input.SetVibrate(Pce2Input.VibrateType.SERIAL_EAT);
					
                    // Phase 1 begins on the first frame that rate reaches 1.
                    _phase = 1;
                    // 移動方向更新.
                    Pacman.CurrDir = Direction.DIR.NOTHING;
                }
                break;
            }
            case 1:
            {
            	// With no head ghost left, the state switches to landing. _autoEatEndTime records
            	// the counter so phase 2 measures the descent from this frame.
            	if (tgtGhost == null)
            	{
                	// ゴーストが移動先に居なくなったら自動進行モードへ.
                	
                	// 自動モードへ.
                	SingletonMonoBehaviour<CameraManager>.Instance.Notify(CameraManager.NotifyLabel.EAT_LAST_GHOST);
                	_phase = 2;
                	_autoEatEndTime = _modeCnt.GetTime();
                	
                	// 振動を止める.
                	Pce2Input.StopVibrate();
                	
                	// ちらつき防止.
                	MapObject currentMapObj = GameFw.GetCurrentMapObj();
                	if(currentMapObj != null && PlayInfo.IsPowerup())
                	{
	                    currentMapObj.ShowGhostPass( true );
	                }
            	}
            	else
            	{
            		// 速度更新.
            		Pacman.Speed = GameFramework.Instance.GetGamePlayInfo().GetPacmanSpeed();
            		// ゴーストがいる場合はそのまま移動.
            		// 向きを変更.
            		Vector3 diffPos = tgtGhost.Pos - Pacman.Pos;
					float pasDist = diffPos.magnitude;
					if (pasDist > 0.1f)
					{
						_dirVec = diffPos / pasDist;
					}
					
            		// Moves toward the ghost at the play speed refreshed just above.
            		Pacman.Aim(tgtGhost.Pos, Pacman.Speed, true, false, true);
            	}
                break;
            }
            case 2:
            {
				// rate falls from 1 to 0 over _landTime, so the rise curve plays backward; for
				// example, with _landTime 20, five frames in gives 0.75.
				float rate       = 1.0f - Mathf.Clamp01((_modeCnt.GetTime() - _autoEatEndTime) / _landTime);
				float animRate   = param._SerialEat00JumpAnimCurve.Evaluate( rate );
				Pacman.PosZ      = _beginPos.z - ((_flyHeight * animRate));
                // Ends once the elapsed time exceeds the truncated land time; with _landTime 20
                // that is at 21, one frame after rate reaches 0.
                if( _modeCnt.GetTime() - _autoEatEndTime > (int)_landTime )
				{
					SingletonMonoBehaviour<CameraManager>.Instance.Notify(CameraManager.NotifyLabel.LANDING);
                    _phase = 3;
                    isEndProcess = true;
                }
                break;
            }
            case 99:
            {
                // Game end holds the character at its current z with no further phase change.
                break;
            }
        }
        return isEndProcess;
    }
}
