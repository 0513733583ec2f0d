/*
 * Runs the player character: per-frame timers, reactions to game messages, movement on the block
 * grid, eating, ghost contact, jumps and the power-up effects drawn on the model. Update ticks the
 * freeze and spark timers, clears the brake flag, and steps the state controller only while no
 * freeze countdown is running. The public movement and check methods such as UpdateSpeed,
 * ChangeDirection, Move, HitMove, Aim, CheckEatEsa, CheckGhostHit and CheckEatGhost are not called
 * from Update here. They share fields such as _currDir, _enableMove, _hitParam, _lastTurn and the
 * eat timers, so the order in which callers run them within a frame changes the result. Notify and
 * NotifyBossDemo turn outside messages into state-controller transitions.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using PCE2;
using PCE2.Define;
using PCE2.CharacterModel;
using PCE2.Model.Animation;
using PCE2.Pacman.Animation;
using PCE2.Pacman.Ghost;


//-------------------------------------------------------
// パックマン キャラクタ
//-------------------------------------------------------
public class PacmanCharacter : PacmanCharacterBase
{
	//-------------------------------------------------------
	//-------------------------------------------------------
	public PacmanCharacter( int id ) : base( id )
	{
		// The controller starts in the StatePacmanGameWait state. It receives this character right
		// after construction, so its states can reach the methods below.
		_pacmanStateController = new PacmanStateController( typeof ( StatePacmanGameWait ) );
		_pacmanStateController.SetPacmanCharacter( this );
		
		// Each used-flag array is sized to match its pattern table. GetMoveMapActionPatternIndex
		// marks entries in these arrays, so the two lengths must stay equal. Field initializers
		// run before this body, so the tables already exist when their Length is read.
		_usedMoveMapActionTbl1 = new bool[ _moveOtherMapActionTbl1.Length ];
		_usedMoveMapActionTbl2 = new bool[ _moveOtherMapActionTbl2.Length ];
		_usedMoveMapActionTbl3 = new bool[ _moveOtherMapActionTbl3.Length ];
		_usedBossMoveMapActionTbl = new bool[ _moveBossOtherMapActionTbl.Length ];
	}
	
	
	//-------------------------------------------------------
	//-------------------------------------------------------
	~PacmanCharacter()
	{
	}
	
	
	//-------------------------------------------------------
	//更新
	//-------------------------------------------------------
	public override void Update()
	{
		// The base update runs before the timers advance and before the state step.
		base.Update();

		// Both counters advance by one frame per call. SetFreeze arms the freeze counter, and
		// ChangeDirection arms the spark counter.
		_cntFreeze.Update( 1 );
		_cntIntervalSpark.Update( 1 );

		// The brake flag is cleared every frame. It stays true only in a frame where UpdateSpeed
		// sets it again because the brake input is held. StorePosToModel reads it to pick the walk
		// pattern.
		_isButtonStop = false;


		// While a freeze countdown runs, for example after eating a ghost, the state controller is
		// not stepped. The character then neither moves nor changes state.
		if( _cntFreeze.IsStop() )
		{
			_pacmanStateController.Update();
		}
	}
	
	
	//-------------------------------------------------------
	//後処理
	//-------------------------------------------------------
	public override void Term()
	{
		// Clears the framework's reference to this character before stopping every effect, so
		// nothing keeps pointing at a terminated character.
		base.Term();
		
		((GameFramework)_parentFramework).SetPacman( null );

		// Stops effects from every source, including the spotlight and power-up flashes this class
		// starts.
		Singleton<EffectGenerator>.Instance.StopAllEffects(true);
	}


	//-------------------------------------------------------
	//-------------------------------------------------------
	public override ObjType GetObjType()
	{
		return ObjType.Pacman;
	}


	//-------------------------------------------------------
	// 壁めり込み時の補正値取得
	//-------------------------------------------------------
	public override float GetOffsetMargin()
	{
		// Move passes this margin to Direction.GetOffsetPos to probe the point half a unit ahead
		// in the travel direction. A wall is therefore detected before the character's centre
		// reaches it.
		return 0.5f;
	}
	
	
	
	//-------------------------------------------------------
	//モデル設定
	//-------------------------------------------------------
	public override void SetupModel()
	{
		// Registers a PacmanModel under this object's id. The result is kept as _model, and the
		// Model property casts it back.
		CharacterModelBase model = Singleton<CharacterModelManager>.Instance.Register<PacmanModel>
			( _objId, ModelList.Pacman, this, 0, 0 );
		
		_model = model as PacmanModel;
		// The mode is set twice and ends as Mode2D. StorePosToModel and ChangeDirection test for
		// Mode2D before using the effect pivot.
		_model.SetMode( CharaMode.Mode3D );
		_model.SetMode( CharaMode.Mode2D );
	}


	//-------------------------------------------------------
	//座標をモデルにセット
	//-------------------------------------------------------
	protected override void StorePosToModel()
	{
		// 共通処理
		base.StorePosToModel();

		// Without a model, this skips the walk pattern, the spotlight and the power-up flashes.
		if( _model == null )
		{
			return;
		}

		// パックマン固有処理
		PacmanModel pacmanModel = _model as PacmanModel;
		if( pacmanModel != null )
		{
			// While the brake button is held, walk pattern 1 is used instead of GetWalkPattern.
			if( _isButtonStop )
			{
				pacmanModel.SetWalkPattern( 1 );
			}
			else
			{
				pacmanModel.SetWalkPattern( GetWalkPattern() );
			}
		}
		
		// パックマンのスポットライト処理
		if( _model != null &&  _model.Mode == CharaMode.Mode2D && GameFramework.Instance != null )
		{
			// The spotlight is placed at the model's effect pivot when there is one, otherwise at
			// the logical position. CreateEffect is called again on every pass through this
			// branch.
			Vector3? effectPos = this.Pos;
			Transform effectPopotTf = _model.GetEffectPivot();
			
			if( effectPopotTf != null )
			{
				effectPos = effectPopotTf.position;
			}
			
			GameFramework.Instance.EffectGenerator.CreateEffect( Effect.EffectID.PACMAN_SPOTLIGHT, null, effectPos, null, true );
		}
		
		// パワーアップエフェクトの再生判定
		Effect.EffectID powerEffect = Effect.EffectID.PACMAN_FLASH;
		// Two flash effects are used: a normal one during power-up and a rush one near its end. At
		// most one of the two flags below is true at any time.
		Effect.EffectID powerRushEffect = Effect.EffectID.PACMAN_FLASH_RUSH;
		
		// Power-up state and timer are read again on every call, so the flashes follow changes
		// made elsewhere in the same frame.
		bool isPowerUp = GameFramework.Instance.GetGamePlayInfo().IsPowerup();
		
		// Falls back to the model's root transform when the model has no effect pivot.
		Transform effectPivot = this.Model.GetEffectPivot();
		if( effectPivot == null )
		{
			effectPivot = this.Model.Model.transform;
		}
		
		float timeInSec = GameFramework.Instance.GetGamePlayInfo().GetPowerupTimer().GetTimeInSec();
		
		// Rush is true when the power-up timer's seconds value is below PowerUpRushTime. For
		// example, with a rush time of 3, a timer value of 2.5 selects the rush flash and 4.0
		// selects the normal flash.
		bool isRush = timeInSec < GameFramework.Instance.GetGamePlayInfo().PowerUpRushTime;
		
		// パワーアップエフェクトの再生。
		// パワーアップ中かつ、経過時間がパワーアップ終了前でないなら再生する。
		bool frag = isPowerUp && isRush == false;
		// Edge detection: the flash starts only on a false-to-true change and stops only on
		// true-to-false. Calling CreateEffect every frame would restart the effect continuously.
		if( ! _bLastFlash  &&  frag )
		{	
			GameFramework.Instance.EffectGenerator.CreateEffect( powerEffect, effectPivot );
		}
		else if( _bLastFlash && ! frag )
		{
			GameFramework.Instance.EffectGenerator.StopEffect( powerEffect );
		}
		// Remembers this frame's value for the next edge check.
		_bLastFlash = frag;
		
		// パワーアップエフェクトの再生。
		// パワーアップ中かつ、経過時間がパワーアップ終了前なら再生する。
		frag = isPowerUp && isRush == true;
		// Same edge detection for the rush flash. When rush begins, the normal flash stops above
		// and this one starts here in the same call.
		if( ! _bLastFlashRush  &&  frag )
		{	
			GameFramework.Instance.EffectGenerator.CreateEffect( powerRushEffect, effectPivot );
		}
		else if( _bLastFlashRush && ! frag )
		{
			GameFramework.Instance.EffectGenerator.StopEffect( powerRushEffect );
		}
		// Remembers the rush value for the next call.
		_bLastFlashRush = frag;
	}

	
	//-------------------------------------------------------
	//通知を受ける
	//-------------------------------------------------------
	public override int Notify( NotifyMessage msg, int param = 0 )
	{
		// No case assigns to retVal, so every message returns 0.
		int retVal = 0;

		switch( msg )
		{
			case NotifyMessage.MoveSameMap	: // 同一ブロック脱出開始
			{
				// Most cases only queue the next state. The controller applies the change when it
				// runs, not during Notify.
				StateCtrl.SetNextState( PacmanState.kMoveSameMap );
				break;
			}

			case NotifyMessage.MoveSameMapEnd	: // 同一ブロック脱出終了
			{
				// When the same-map move ends, the character returns to kNormal. The landing
				// effect and vibration play only if a model exists.
				StateCtrl.SetNextState( PacmanState.kNormal );
				
				if( Model != null )
				{
					Transform effectPivot = Model.GetEffectPivot();

					if( effectPivot != null )
					{
						Singleton<EffectGenerator>.Instance.CreateEffect( Effect.EffectID.PACMAN_LANDING, null, effectPivot.position );
					}

					Pce2Input.SetVibrate( Pce2Input.VibrateType.MOVE_SAME_MAP_END );
				}
				break;
			}

			case NotifyMessage.MoveOtherMap	:	// 他ブロック脱出開始
			{
				StateCtrl.SetNextState( PacmanState.kMoveOtherMap );
				// Restarts the freeze countdown with zero frames, replacing any freeze still
				// pending from an earlier eat.
				SetFreeze(0);
				break;
			}

			case NotifyMessage.MoveOtherMapEnd	:	// 他ブロック脱出終了
			{
				// Same landing handling as MoveSameMapEnd, with its own vibration type.
				StateCtrl.SetNextState( PacmanState.kNormal );
				
				if( Model != null )
				{
					Transform effectPivot = Model.GetEffectPivot();
				
					if( effectPivot != null )
					{
						Singleton<EffectGenerator>.Instance.CreateEffect( Effect.EffectID.PACMAN_LANDING, null, effectPivot.position );
					}
					
					Pce2Input.SetVibrate( Pce2Input.VibrateType.MOVE_OTHER_MAP_END );
				}

				break;
			}

			// The three serial-eat variants each map to their own state.
			case NotifyMessage.SerialEat2D	:
			{
				StateCtrl.SetNextState( PacmanState.kSerialEat2D );
				break;
			}

			case NotifyMessage.SerialEat3D	:
			{
				StateCtrl.SetNextState( PacmanState.kSerialEat3D );
				break;
			}
			case NotifyMessage.SerialEat3DSp	:
			{
				StateCtrl.SetNextState( PacmanState.kSerialEat3DSp );
				break;
			}
			// Destruction, boss appearance, boss exit and game wait are plain state switches.
			case NotifyMessage.Destruction	:
			{
				StateCtrl.SetNextState( PacmanState.kDestruction );
				break;
			}
			case NotifyMessage.BossAppearance :
			{
				StateCtrl.SetNextState( PacmanState.kBossAppearance );
				break;
			}
			case NotifyMessage.BossExit :
			{
				StateCtrl.SetNextState( PacmanState.kBossExit );
				break;
			}
			case NotifyMessage.GameWait :
			{
				StateCtrl.SetNextState( PacmanState.kGameWait );
				break;
			}
			case NotifyMessage.GameEnd :
			{
				// In the two 3D serial-eat states, game end is not a state switch. The running
				// state object is told through NotifyGameEnd. In any other state the character
				// moves to kGameEnd.
				if(CurrState == PacmanState.kSerialEat3D)
				{
					StatePacmanSerialEat3D state = StateCtrl.GetCurState() as StatePacmanSerialEat3D;
					if(state != null)
					{
						state.NotifyGameEnd();
					}
				}
				else if(CurrState == PacmanState.kSerialEat3DSp)
				{
					StatePacmanSerialEat3DSp state = StateCtrl.GetCurState() as StatePacmanSerialEat3DSp;
					if(state != null)
					{
						state.NotifyGameEnd();
					}
				}
				else
				{
					StateCtrl.SetNextState( PacmanState.kGameEnd );
				}
				break;
			}
			case NotifyMessage.GameClear :
			{
				// Game clear is ignored entirely while either 3D serial-eat state is active.
				if( (CurrState != PacmanState.kSerialEat3D)
				&&	(CurrState != PacmanState.kSerialEat3DSp) )
				{
					StateCtrl.SetNextState( PacmanState.kGameClear );
				}
				break;
			}
		}
		return retVal;
	}
	
	
	//-------------------------------------------------------
	//通知を受ける
	//-------------------------------------------------------
	public override int NotifyBossDemo( NotifyMessageBossAppear msg  , int param  )
	{
		// Boss-appearance demo messages go straight to the state controller, and its return value
		// is passed back.
		return StateCtrl.NotifyBossDemo( msg, param );
	}
	
	//-------------------------------------------------------
	//通知を受ける
	//-------------------------------------------------------
	public override int NotifyBossDemo( NotifyMessageBossExit msg  , int param  )
	{
		// Boss-exit demo messages are forwarded the same way.
		return StateCtrl.NotifyBossDemo( msg, param );
	}

	//-------------------------------------------------------
	//フリーズセット
	// @param freezeCnt フレームカウント
	//-------------------------------------------------------
	public void SetFreeze( int freezeCnt )
	{
		// The count is in frames. While it runs, Update skips the state controller. Passing 0
		// resets the timer without a freeze, as the MoveOtherMap case does.
		_cntFreeze.InitCountDown( freezeCnt, true );
	}
	
	
	
	//-------------------------------------------------------
	//フリーズ中かどうか
	//-------------------------------------------------------
	public bool IsFreeze()
	{
		// Reports the timer's running flag, which Update does not use; Update tests IsStop
		// instead.
		return _cntFreeze.IsRunning();
	}


	//-------------------------------------------------------
	// 最寄のゴーストの座標を返す
	//-------------------------------------------------------
	public Vector3 GetNearestGhostPos()
	{
		// Returns the value stored by the last UpdateNearestGhostPos call. If no ghost was found
		// then, it holds the character's own position from that moment.
		return _nearestGhostPos;
	}


	//-------------------------------------------------------
	// 連続喰い対象の列車を登録する
	//-------------------------------------------------------
	public void SetSerialEatTgtTrain( TrainObject tgtTrainObj )
	{
		// Stored train restricts which ghosts CheckSerialEatGhost treats as candidates; null means
		// any train.
		_targetEatTrainObj = tgtTrainObj;
	}
	
	//-------------------------------------------------------
	// 連続喰い対象の列車を得る
	//-------------------------------------------------------
	public TrainObject GetSerialEatTgtTrain()
	{
		return _targetEatTrainObj;
	}

	//-------------------------------------------------------
	// ジャンプ中ならtrue
	//-------------------------------------------------------
	public bool IsJumping()
	{
		return _isJumping;
	}

	//-------------------------------------------------------
	// ブロック移動の指名に使用するパターンテーブルのIndexを得る
	// Index値はランダムに指定を行う。
	//-------------------------------------------------------
	public int GetMoveMapActionPatternIndex( ref bool[] usedTbl, ref int usedNum )
	{
		// Picks table entries without repeats until every entry has been used once, then clears
		// the flags and starts a new round. Both the array and the counter are passed by ref so
		// each table keeps its own round.
		if( usedNum >= usedTbl.Length  )
		{
			for( int i=0; i < usedTbl.Length; i++ )
			{
				usedTbl[ i ] = false;
			}
			usedNum = 0;
		}

		// The search starts at the game's progress time modulo the table length. It probes
		// forward, wrapping around, to the next unused entry. For example, with 5 entries, time 12
		// and entries 2 and 3 used, it starts at 2 and returns 4. The table must not be empty.
		int index = PlayInfo.GetProgressTime( true ) % usedTbl.Length;
		// After the reset above, usedNum is below the length, so an unused entry exists and the
		// loop ends as long as the flags and counter agree.
		while( true )
		{
			if( ! usedTbl[ index ] )
			{
				usedTbl[ index ] = true;
				usedNum++;
				break;
			}
			index = (index+1) % usedTbl.Length;
		}

		return index;
	}

	//-------------------------------------------------------
	// ブロック移動演出をする際のアクションパターン取得
	//-------------------------------------------------------
	public MoveMapActionList GetMoveMapActionPattern( bool isBoss )
	{
		// Boss and normal transitions draw from separate tables and keep separate usage rounds.
		if( isBoss )
		{
			int bossIndex = GetMoveMapActionPatternIndex( ref _usedBossMoveMapActionTbl, ref _usedBossMoveMapActionNum );
			return _moveBossOtherMapActionTbl[ bossIndex ];
		}

		int index = GetMoveMapActionPatternIndex( ref _usedMoveMapActionTbl1, ref _usedMoveMapActionNum1 );
		return _moveOtherMapActionTbl1[ index ];
	}


	//-------------------------------------------------------
	// ブロック移動演出をする際のアクションパターン取得 [ディグダグコース]
	//-------------------------------------------------------
	public PacmanActionList GetDigDugMoveMapActionPattern()
	{
		// The DigDug course has its own table, flags and counter, so its round is independent of
		// the others.
		int index = GetMoveMapActionPatternIndex( ref _usedMoveMapActionTbl2, ref _usedMoveMapActionNum2 );
		return _moveOtherMapActionTbl2[ index ];
	}
	
	//-------------------------------------------------------
	// ブロック移動演出をする際のアクションパターン取得 [ガラガコース]
	//-------------------------------------------------------
	public PacmanActionList GetGalagaMoveMapActionPattern()
	{
		// The Galaga course likewise has its own table, flags and counter.
		int index = GetMoveMapActionPatternIndex( ref _usedMoveMapActionTbl3, ref _usedMoveMapActionNum3 );
		return _moveOtherMapActionTbl3[ index ];
	}

	//-------------------------------------------------------
	// 速度更新
	//-------------------------------------------------------
	public float UpdateSpeed()
	{
		// Speed is rebuilt from PlayInfo every call. The eat-slow timer replaces it with the
		// eating speed while that countdown runs.
		Speed = PlayInfo.GetPacmanSpeed();

		_cntEatSlow.Update(1);
		if( ! _cntEatSlow.IsStop() )
		{
			Speed = PlayInfo.GetPacmanEatSpeed();
		}

		float speed = Speed;

		// 接触移動速度
		if( _hitParam._HitDir != Direction.DIR.NOTHING )
		{
			// During contact knockback, the speed decays by the brake rate each frame. For
			// example, 0.3 with rate 0.8 becomes 0.24, then 0.192, and so on, until it drops below
			// 0.1 and the contact is reset.
			_hitParam._Speed *= _hitParam._BrakeRate;
			if( _hitParam._Speed < 0.1f )
			{
				_hitParam.Reset();
			}

			speed = _hitParam._Speed;

			// If movement was disabled, knockback re-enables it and turns the character to the
			// knockback direction so Move has a heading.
			if( ! _enableMove )
			{
				_enableMove = true;
				SetNewDir( _hitParam._HitDir );
			}
		}
		else
		{
			// 制動ボタンチェック
			if( GameFw.GetGamePlayInput().CheckInputStop() && (! _isJumping) )
			{
				// Braking applies only when the held direction differs from the current one.
				// Holding brake together with the travel direction does not slow the character.
				Direction.DIR inputDir = GetInputDirection();
				if( inputDir != CurrDir )
				{
					_isButtonStop = true;

					// _isButtonStopTrig holds last frame's brake state. The effect, vibration,
					// sound and quest notice therefore fire only on the first frame of a brake.
					if( ! _isButtonStopTrig )
					{
						Effect.EffectID effect = Effect.EffectID.PACMAN_BRAKE_S;
						AnimationSettingParam tuning = SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam(); 
						// Effect size follows the current velocity: large at or above
						// _EffectBrakeLSpeed, medium at or above _EffectBrakeMSpeed, small
						// otherwise.
						if( _Vel.magnitude >= tuning._EffectBrakeLSpeed )
						{
							effect = Effect.EffectID.PACMAN_BRAKE;
						}
						else if( _Vel.magnitude >= tuning._EffectBrakeMSpeed )
						{
							effect = Effect.EffectID.PACMAN_BRAKE_M;
						}

						if( this.Model != null )
						{
							Transform effectPivot = this.Model.GetEffectPivot();
						
							Singleton<EffectGenerator>.Instance.CreateEffect( effect, effectPivot );
						}

						Pce2Input.SetVibrate( Pce2Input.VibrateType.PAC_BREAK );


						SingletonMonoBehaviour<SoundManager>.Instance.Play( SETagEnum.SETag.Brake, _model.Model );

						QuestController.NotifyUseBrake();
					}
				}
			}
		}

		// Updated after the brake check so the next frame compares against this frame's state.
		_isButtonStopTrig = _isButtonStop;

		if( _isButtonStop )
		{
			// The brake rate falls by 1/brakeTime per frame while braking and rises by 1/accelTime
			// otherwise, clamped to 0..1. Speed is scaled by its square. For example, with
			// brakeTime 10, after 5 frames the rate is 0.5 and speed is multiplied by 0.25.
			_buttonStopRate = Mathf.Clamp01( _buttonStopRate - 1.0f / Tuning._pacmanButtonStopBrakeTime );
		}
		else
		{
			_buttonStopRate = Mathf.Clamp01( _buttonStopRate + 1.0f / Tuning._pacmanButtonStopAccelTime );
		}

		if( _buttonStopRate < 1.0f )
		{
			speed *= _buttonStopRate * _buttonStopRate;
		}

		// While the eat-stop countdown runs, both the returned speed and the Speed property are 0.
		// EatCookie and ChangeDirection read Speed, so they see this value.
		_cntEatStop.Update(1);
		if( ! _cntEatStop.IsStop() )
		{
			Speed = speed = 0.0f;
		}

		return speed;
	}


	//-------------------------------------------------------
	// 最寄のゴーストの座標を更新
	//-------------------------------------------------------
	public void UpdateNearestGhostPos()
	{
		// Only ghosts of colour kAkabei are searched. When none is found, the character's own
		// position is stored instead.
		GhostCharacterBase ghost = GameFw.FindNearestGhost( Pos, GhostCharacterBase.ColorType.kAkabei );

		if( ghost != null )
		{
			_nearestGhostPos = ghost.Pos;
		}
		else
		{
			_nearestGhostPos = Pos;
		}
	}


	//-------------------------------------------------------
	// 入力方向取得
	//-------------------------------------------------------
	private Direction.DIR GetInputDirection()
	{
		Direction.DIR inputDir = GameFw.GetGamePlayInput().CheckInputDirection();

		return inputDir;
	}

	//-------------------------------------------------------
	// 方向設定
	//-------------------------------------------------------
	private void SetNewDir( Direction.DIR dir )
	{
		// With no current map, the direction is left unchanged.
		MapObject mapObj = GetCurrentMapObj(); 
		if( mapObj == null )
		{
			return;
		}

		Vector2 blockPos = mapObj.GetBlockPos( Pos );

		// The turn history records only perpendicular turns made in a block different from the
		// last turn's block.
		if( Direction.IsCrossDirection( dir, _currDir ) && blockPos != _lastTurn._blockPos )
		{
			// Removing one entry when more than two exist, then inserting at the front, keeps at
			// most three entries, newest first.
			if( _turnHistory.Count > 2 )
			{
				_turnHistory.RemoveAt( _turnHistory.Count - 1 );
			}
			_turnHistory.Insert( 0, new MapParam.TurnInfo( dir, blockPos, (uint)PlayInfo.GetProgressTime( true ), _currDir ) );
		}
		// _lastTurn is updated on every call, including reversals and same-block turns. Aim passes
		// it to TurnCheck.
		_lastTurn = new MapParam.TurnInfo( dir, blockPos, (uint)PlayInfo.GetProgressTime( true ), _currDir );

		_currDir = dir;
	}

	//-------------------------------------------------------
	// 入力に従い進行方向を変更
	//-------------------------------------------------------
	public void ChangeDirection()
	{
		// 入力方向を取得
		Direction.DIR inputDir = GetInputDirection();

		// ブロック情報を取得
		MapObject mapObj = GetCurrentMapObj();
		// With no current map, input is ignored for this frame.
		if( mapObj == null )
		{
			return;
		}

		// 入力の方向が有効かどうかチェック
		if( inputDir < Direction.DIR.RIGHT || inputDir >= Direction.DIR.MAX
		||	_hitParam._HitDir != Direction.DIR.NOTHING )
		{
			// An out-of-range input or an active knockback leaves the direction unchanged. When
			// the tuning flag is set and the character stands on a block marked kGhostNoEntry,
			// movement is also disabled.
			if( Tuning._pacmanStopInNoEntryArea )
			{
				// トンネル内の位置では止まる仕様
				if( mapObj.GetBlockParam( Pos ).CheckAttr( MapParam.Attr.kGhostNoEntry, Direction.DIR.NOTHING ) )
				{
					_enableMove = false;
				}
			}

			return;
		}

		// 入力を有効にする
		_enableMove = true;

		// 現進行方向の後退でなければ方向チェック
		if( Direction.IsCrossDirection( inputDir, _currDir ) )
		{
			// 壁にぶつかるかチェック
			bool isHit = false;

			// 速度に応し火花を出す
			AnimationSettingParam tuning = SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam(); 
			// Sparks appear only at or above the medium spark speed, and the large spark at or
			// above the large speed. They are created every frame the condition holds.
			if( _Vel.magnitude >= tuning._EffectSparkMSpeed )
			{
				Effect.EffectID hitSparkType = Effect.EffectID.PACMAN_WALL_SPARK_M;
				if( _Vel.magnitude >= tuning._EffectSparkLSpeed )
				{
					hitSparkType = Effect.EffectID.PACMAN_WALL_SPARK;
				}
				// 3D表示のときは表示位置がずれてしまうので以下の補正を行う
				Vector3 sparkPos = Pos;
				if( this._model != null &&  _model.Mode == CharaMode.Mode2D && GameFramework.Instance != null )
				{
					Transform effectPopotTf = _model.GetEffectPivot();

					if( effectPopotTf != null )
					{
						sparkPos = effectPopotTf.position ;
					}
				}
				
				GameFramework.Instance.CreatePacmanSpark( hitSparkType, sparkPos, _currDir, inputDir );

				// The rub sound is throttled by the two-frame spark timer so it does not replay
				// every frame.
				if( _cntIntervalSpark.IsStop() == true )
				{
					_cntIntervalSpark.InitCountDown( 2, true );

					if( this._model != null && this._model.Model != null )
					{
						SingletonMonoBehaviour<SoundManager>.Instance.Play( SETagEnum.SETag.Rub_Spark, _model.Model );
					}
				}
				// isHit records that a spark was shown this frame. Only the snapped-turn path
				// below reports it to QuestController.
				isHit = true;
			}

			Vector3 currVec = Direction.GetVectorDirection( _currDir );

			// 現進行方向の入力が有効？
			Vector3 newPos = Pos + Direction.GetVectorDirection( inputDir );
			// First try: the block one unit ahead in the input direction is walkable, so the turn
			// happens at once.
			if( mapObj.GetBlockParam( newPos ).CheckAttr( MapParam.Attr.kPacmanCanWalk ) )
			{
				SetNewDir( inputDir );
				// 方向転換した
			}
			else if( mapObj.GetBlockParam( newPos + Speed * currVec ).CheckAttr( MapParam.Attr.kPacmanCanWalk ) )
			{
				// 次の移動地点が通れるかチェック
				Vector3 movePos = Pos + Speed * currVec;
				// 区画が跨がれるならその手前にスナップして方向転換
				if( Mathf.Floor( _Pos.x + 0.5f ) != Mathf.Floor( movePos.x + 0.5f )
				||	Mathf.Floor( _Pos.y + 0.5f ) != Mathf.Floor( movePos.y + 0.5f ) )
				{
					// x軸かy軸で動いているかチェック
					float snapSpeed;
					// Second try: cells are centred on integers with borders at .5. If this
					// frame's step would cross a border, the character is moved just past it and
					// then turns. For example, moving right from x 3.3 at speed 0.4 reaches 3.7,
					// which rounds to 4. snapSpeed is |4-3.3|-0.5+0.001 = 0.201, so x becomes
					// 3.501.
					if( Direction.IsHorizontal( _currDir ) )
					{
						snapSpeed = Mathf.Abs( Mathf.Floor( movePos.x + 0.5f ) - _Pos.x ) - 0.5f + 0.001f;
					}
					else
					{
						snapSpeed = Mathf.Abs( Mathf.Floor( movePos.y + 0.5f ) - _Pos.y ) - 0.5f + 0.001f;
					}

					if( mapObj.GetBlockParam( Pos + snapSpeed * currVec ).CheckAttr( MapParam.Attr.kPacmanCanWalk ) )
					{
						this.Pos += snapSpeed * currVec;
						// The turn consumes the snapped distance, and Speed keeps only what is
						// left of the base speed this frame.
						this.Speed = PlayInfo.GetPacmanSpeed() - snapSpeed;
						SetNewDir( inputDir );

						if( isHit )
						{
							QuestController.NotifySpark();
							// 移動する方向へ壁がない かつ この処理に入った場合は1フレーム火花が出ている
						}
					}
				}
			}
			// 現進行方向の入力が上記のどちらでもなかったときでかつ、後ろには「行ける」
			// だけど左右にも「行けない」ならぴったり位置を補正して後方に方向転換
			// 90度ターン連打の特別処理。壁にめり込むのを防いでいる
			else if( mapObj.GetBlockParam( newPos - currVec ).CheckAttr( MapParam.Attr.kPacmanCanWalk ) 
			)
			{
				// Third try: the character is placed back in the previous block on the travel
				// axis, 0.49 short of its forward border, and centred on the other axis. For
				// example, moving right at x 5.2 gives floor(4.7)+0.49 = 4.49, while y is rounded
				// to its cell centre.
				_Pos.x = Mathf.Floor( _Pos.x - currVec.x + 0.5f ) + 0.49f * currVec.x;
				_Pos.y = Mathf.Floor( _Pos.y - currVec.y + 0.5f ) + 0.49f * currVec.y;

				SetNewDir( inputDir );
			}
		}
		else if ( _currDir != inputDir )
		{
			// A reversal, the only non-perpendicular change, is applied immediately without wall
			// checks.
			SetNewDir( inputDir );
		}
	}



	//-------------------------------------------------------
	// 移動
	//-------------------------------------------------------
	public bool Move( float speed )
	{
		bool isMove = true;
		// Steps above 0.49 are split recursively so no single step exceeds half a block and skips
		// the wall probe. For example, 1.2 runs as 0.49, 0.49 and 0.22. The result is true if any
		// piece moved.
		if( speed > 0.49f )
		{
			isMove = Move( 0.49f );
			isMove |= Move( speed - 0.49f );
			return isMove;
		}

		// 進行方向ベクトル
		_currDirVec = new Vector2( Direction.GetDirX( _currDir ), Direction.GetDirY( _currDir ) );


		Direction.DIR moveDir = _currDir;
		Vector3 moveVec = _currDirVec;

		// During knockback, the knockback direction replaces the heading for this step. Otherwise,
		// with movement disabled, the step length becomes 0.
		if( _hitParam._HitDir != Direction.DIR.NOTHING )
		{
			// 接触移動中、進行方向ベクトルを上書き
			moveDir = _hitParam._HitDir;
			moveVec = Direction.GetVectorDirection( moveDir );
		}
		else if( ! _enableMove )
		{
			// 入力が有効でなく接触移動中でないならこの時点で速度0
			speed = 0f;
		}

		// ブロック情報を得る
		MapObject mapObj = GetCurrentMapObj();
		if( mapObj == null )
		{
			return false;
		}

		Vector3 oldPos = Pos;

		// Movement happens only if the point half a unit ahead is walkable. Otherwise the position
		// stays and Move reports false.
		Vector3 offsetMargin = Direction.GetOffsetPos( Pos, moveDir, GetOffsetMargin() );
		// 進行方向の座標が移動可能なら移動
		// 次の移動地点が通れるかチェック
		if( mapObj.GetBlockParam( offsetMargin ).CheckAttr( MapParam.Attr.kPacmanCanWalk ) )
		{
			this._Pos.x += speed * moveVec.x;
			this._Pos.y += speed * moveVec.y;

			// 角にめり込んだらスナップしてめり込みを防ぐ
			if( Direction.IsHorizontal( moveDir ) )
			{
				// After a horizontal step the Y axis is snapped, and after a vertical step the X
				// axis, so corners do not pull the character into a wall.
				SnapToGridPosY( ref _Pos, speed );
			}
			else
			{
				SnapToGridPosX( ref _Pos, speed );
			}

			// 移動したら先の地点が移動可能かチェック
			offsetMargin = Direction.GetOffsetPos( Pos, moveDir, GetOffsetMargin() );

			// ブロック壁の移動止めはブロックの淵で止める
			// 角に注意するためもう1回チェック
			if( ! mapObj.GetBlockParam( offsetMargin ).CheckAttr( MapParam.Attr.kPacmanCanWalk ) )
			{
				// If the point ahead became unwalkable after the step, the travel axis is snapped
				// so the character stops at the block edge.
				if( Direction.IsHorizontal( moveDir ) )
				{
					SnapToGridPosX( ref _Pos );
				}
				else
				{
					SnapToGridPosY( ref _Pos );
				}
			}

			// ワープチェック
			Pos = mapObj.CheckWarpMove( Pos );
		}



		// 移動したかどうかチェック
		if( Pos == oldPos )
		{
			isMove = false;
		}

		return isMove;
	}

	//-------------------------------------------------------
	// 接触移動
	//-------------------------------------------------------
	public void HitMove( float speed )
	{
		// HitMove does nothing unless a knockback is active.
		if(! _hitParam.IsEnable() )
		{
			return;
		}

		// 壁にめり込むエラーを防ぐ
		// マップティクル処理で先に方向転換した場合など
		if( _hitParam._Swerve )
		{
			// When swerving, the first turnable direction perpendicular to the knockback becomes
			// the new knockback and heading, and swerving ends.
			MapObject mapObj = GetCurrentMapObj();
			if( mapObj == null )
			{
				return;
			}


			List<Direction.DIR> canTurnDirs = null;
			List<MapBlockParam> hitBlockParams = null;
			if( TurnCheck.GetCanTurnDirs( out canTurnDirs, out hitBlockParams, mapObj
											, Pos, 1.0f, _hitParam._HitDir, MapParam.Attr.kPacmanCanWalk, false, true ) )
			{
				foreach( Direction.DIR dir in canTurnDirs )
				{
					if( Direction.IsCrossDirection( dir, _hitParam._HitDir ) )
					{
						_hitParam._HitDir = dir;
						_hitParam._Swerve = false;
						SetNewDir( _hitParam._HitDir );
						break;
					}
				}
			}
		}

		// 移動して世界座標が変化したかどうかで移動可・不可の判定
		// 前のフレームで移動に成功したらこのフレームでは移動しない
		// 壁にめり込むのを防ぐ
		if( ! Move( speed ) )
		{
			// 現在座標から出られないかどうか調べる
			MapObject mapObj = GetCurrentMapObj();
			if( mapObj == null )
			{
				return;
			}

			GamePlayInput gamePlayInput = GameFw.GetGamePlayInput();
			if( gamePlayInput != null )
			{
				// Without any input, the character stays pinned against the wall for this frame.
				if( gamePlayInput.CheckInputAny() == false )
				{
					return;
				}
			}

			List<Direction.DIR> canTurnDirs = null;
			List<MapBlockParam> hitBlockParams = null;
			if( TurnCheck.GetCanTurnDirs( out canTurnDirs, out hitBlockParams, mapObj
											, Pos, 1.0f, _hitParam._HitDir, MapParam.Attr.kPacmanCanWalk, false, true ) )
			{
				foreach( Direction.DIR dir in canTurnDirs )
				{
					// With input, the first turnable direction that is neither the knockback
					// direction nor its reverse is taken. The heading changes only if that
					// direction is perpendicular to the current one.
					if( dir != _hitParam._HitDir
					&&	dir != Direction.ReverseDirection( _hitParam._HitDir )
					)
					{
						_hitParam._HitDir = dir;
						if( Direction.IsCrossDirection( CurrDir, _hitParam._HitDir ) )
						{
							SetNewDir( _hitParam._HitDir );
						}
						break;
					}
				}
			}
		}
	}

	//-------------------------------------------------------
	// 目標地点へ向かい移動
	//-------------------------------------------------------
	public bool Aim( Vector3 pos, float v, bool serialEat = false, bool is3DSp = false, bool is3D = false )
	{
		// Aim always re-enables movement, so Move does not zero the step.
		if( ! _enableMove )
		{
			// ときどき入力が有効でなくなるので入れた
			_enableMove = true;
		}


		// Long steps are split like in Move, and each piece runs the eat check. The split path
		// returns true even if an inner piece ate a ghost and stopped.
		if( v > 0.49f )
		{
			Aim( pos, 0.49f, serialEat, is3DSp, is3D );
			Aim( pos, v - 0.49f, serialEat, is3DSp, is3D );
			return true;
		}

		// 3Dキャラ喰い処理
		if( serialEat )
		{
			// A successful serial eat ends this step without moving and lowers the train's
			// remaining count, never below 0.
			if( CheckSerialEatGhost( is3DSp, true, is3D ) )
			{
				// 喰った場合は移動終了
				SerialEatUtil seu = GameFramework.Instance.GetSerialEatUtil();
				int remainNum = seu.GetTrainRemainNum();
				seu.SetTrainRemainNum( Math.Max( 0, remainNum - 1 ) );
				
				return false;
			}
		}

		// The eat check runs before this, so a zero step still eats.
		if( v == 0.0f )
		{
			return false;
		}

		// ブロック情報を得る
		MapObject mapObj = GameFw.GetCurrentMapObj();
		if( mapObj == null )
		{
			return false;
		}

		// 次のターン向き候補
		Direction.DIR newDir = _currDir;
		
		List<Direction.DIR> canTurnDirs;
		List<MapBlockParam> hitBlockParams;
		// Candidate directions come from TurnCheck at the current position, step v and heading.
		// _lastTurn is passed in as well.
		bool turnCheck =  TurnCheck.GetCanTurnDirs( out canTurnDirs, out hitBlockParams, mapObj
											 , Pos, v, CurrDir, MapParam.Attr.kPacmanCanWalk, true, _lastTurn, 10, true );


		if( turnCheck)
		{
			// A single candidate is taken directly.
			if( canTurnDirs.Count <= 1)
			{
				// 回れる方向が1つしかないならそこに決まり
				newDir = canTurnDirs[0];
			}
			else
			{
				// 進行方向との角度で回れる方向を優先度を決める
				List<Direction.DIR> turnLevelDirs = new List<Direction.DIR>( canTurnDirs ); 
				// The current heading is moved to the front. Only a strictly shorter distance
				// replaces the choice, so on ties the character keeps going straight.
				for( int i = 0; i < turnLevelDirs.Count ; ++i )
				{
					if( turnLevelDirs[i] == _currDir )
					{
						Direction.DIR tmp = turnLevelDirs[i];
						turnLevelDirs[i] = turnLevelDirs[0];
						turnLevelDirs[0] = tmp;
						break;
					}
				}

				// 回れる方向から一番近い方向へ方向転換
				Vector2 targetBlockPos = mapObj.GetBlockPos( pos );
				
				int minRoad = int.MaxValue / 2;
				Direction.DIR resDir = _currDir;
				foreach( Direction.DIR dir in turnLevelDirs )
				{
					// Road distance from the current block to the target block is measured per
					// first direction, with the best so far passed in. A result of -1 means no
					// route and is skipped.
					int roodLen = mapObj.GetRoadDistance( mapObj.GetBlockPos( Pos ), targetBlockPos, minRoad, dir );
					if( roodLen != -1 && roodLen < minRoad )
					{
						resDir = dir;
						minRoad = roodLen;
					}
				}

				// If no direction produced a route, Direction.SelectTurnDirection chooses from the
				// same ordered list.
				if( minRoad >= int.MaxValue / 2 )
				{
					// もし、道のりが取得できないなら
					resDir = Direction.SelectTurnDirection( turnLevelDirs
					, Pos, pos, CurrDir, GetOffsetMargin(), mapObj );
					// もとの処理で方向をきめる。
				}
			
				newDir = resDir;
			}

			hitBlockParams.Clear();
			SetNewDir( newDir );

		}
		// 移動開始
		Move( v );

		return true;
	}

	//-------------------------------------------------------
	// 現在の位置にエサがあるかどうかチェック
	//-------------------------------------------------------
	public void CheckEatEsa()
	{
		MapObject mapObj = GetCurrentMapObj();
		if( mapObj == null )
		{
			return;
		}

		// i runs from -1 to 3 and is cast to Direction.DIR to get each probe offset.
		for( int i = -1 ; i < 4 ; ++i )
		{
			Vector3 checkPos = Pos + Direction.GetVectorDirection( (Direction.DIR)i );

			// ブロック内の座標ならチェックしてみる
			if( Math.Abs( Mathf.Floor( checkPos.x + 0.5f ) - Pos.x ) + 
				Math.Abs( Mathf.Floor( checkPos.y + 0.5f ) - Pos.y ) < 0.66f )
			{
				MapBlockParam blockParam = mapObj.GetBlockParam( checkPos );

				MapParam.EatEsaKind eatEsa = blockParam.CheckEatEsa();
				switch( eatEsa )
				{
				case MapParam.EatEsaKind.kCookie :
					{
						EatCookie( blockParam._pos );
					}
					break;

				case MapParam.EatEsaKind.kPow :
					{
						EatPowerCookie( blockParam._pos );
					}
					break;

				case MapParam.EatEsaKind.kFruit :
					{
						EatFruits( blockParam._pos );
					}
					break;
				case MapParam.EatEsaKind.kSpPow:
					{
						EatSpPowerCookie( blockParam._pos );
					}
					break;
				}
				
				//-----------------
				// 死亡からの復活の1個目の餌を食べた場合、
				// 次に餌を食べたときのSEを餌も箱も同じものを鳴らす。
				
				// 復活したかチェック
				if( eatEsa != MapParam.EatEsaKind.kNothing )
				{
					// Any eaten item clears the after-resurrection sound flag.
					if( _enableSoundEffectEatAfterResurrect == true )
					{
						_enableSoundEffectEatAfterResurrect = false;
					}
				}
				//-----------------

				// ひとつ食べたら終了
				if( eatEsa != MapParam.EatEsaKind.kNothing )
				{
					// At most one item is eaten per call.
					break;
				}
			}
		}
	}

	//-------------------------------------------------------
	// クッキーを食べた
	//-------------------------------------------------------
	public void EatCookie( Vector3 eatPos )
	{
		// 止める
		// クッキーは速度にかかわらずにフレーム数でとめる
		_cntEatStop.InitCountDown( Tuning._eatStop, true );

		// 減速
		_cntEatSlow.InitCountDown( (int)(1.0f / Speed) + 2 + _cntEatStop.GetTime(), true );
	
		MapObject mapObj = GameFw.GetCurrentMapObj();
		if( mapObj != null )
		{
			// The map's cookie count is lowered by one for each cookie eaten.
			mapObj.ChangeCookieCount( -1 );
		}


		// スコア設定
		PlayInfo.ScoreMng.NotifyEatCookie( eatPos );

		// BOSS倒すゲージ
		PlayInfo.AddSPCookieRate( Tuning._bossSPGaugeAddRateCookie );


		MapObject gameMap = GetCurrentMapObj();
		gameMap.Model.DestroyCookie( eatPos );

		// Ka and Wa alternate through a toggle shared with EatPowerCookie.
		SETagEnum.SETag EatSESelect = _eatEsaToggle ? SETagEnum.SETag.Ka : SETagEnum.SETag.Wa;
		_eatEsaToggle = !_eatEsaToggle;
		SingletonMonoBehaviour<SoundManager>.Instance.Play( EatSESelect, _model.Model );
	}

	//-------------------------------------------------------
	// パワークッキーを食べた
	//-------------------------------------------------------
	public void EatPowerCookie( Vector3 eatPos )
	{
		// 止める
		// パワークッキーは速度にかかわらずにフレーム数でとめる
		_cntEatStop.InitCountDown( Tuning._eatPowerCookieStop, true );
		// 減速
		_cntEatSlow.InitCountDown( (int)(1.0f / Speed) + 2 + _cntEatStop.GetTime(), true );
	
	
		// スコア設定
		PlayInfo.ScoreMng.NotifyEatPowerCookie( eatPos );


		// Power-up starts through the framework notification, not through any state kept here.
		GameFw.Notify( GameFramework.NotifyLabel.POWERUP_START );

		SETagEnum.SETag EatSESelect = _eatEsaToggle ? SETagEnum.SETag.Ka : SETagEnum.SETag.Wa;
		_eatEsaToggle = !_eatEsaToggle;
		// The alternating eat sound plays without a model, then the power-cookie sound plays on
		// the model.
		SingletonMonoBehaviour<SoundManager>.Instance.Play( EatSESelect, null );
		SingletonMonoBehaviour<SoundManager>.Instance.Play( SETagEnum.SETag.PowerCookieEat, _model.Model );

		//  一旦別で設定
		if( this.Model != null )
		{
			Transform effectPivot = this.Model.GetEffectPivot();

			if( effectPivot == null )
			{
				effectPivot = this.Model.Model.transform;
			}

			if( effectPivot != null )
			{
				Singleton<EffectGenerator>.Instance.CreateEffect( Effect.EffectID.PACMAN_POWER_COOKIE_WAVE, null, effectPivot.position );

				// パワークッキーアイテム獲得エフェクト
				GameFramework.Instance.EffectGenerator.CreateEffect( Effect.EffectID.ITEM_GET, null, effectPivot.position, null, false, true );
			}

			// パワークッキーアイテム残留エフェクト
			GameFramework.Instance.EffectGenerator.StopEffect( Effect.EffectID.ITEM_EXIST );
		}



		// バイブ設定
		Pce2Input.SetVibrate( Pce2Input.VibrateType.POWER_UP );


		QuestController.NotifyEatPowerCookie();
	}



	//-------------------------------------------------------
	// 果実を食べた
	//-------------------------------------------------------
	public void EatFruits( Vector3 eatPos, bool eatItem = false )
	{
		// 果物食べた量を増やす
		PlayInfo.AddFruitNum();


		// スコア設定
		PlayInfo.ScoreMng.NotifyEatFruit( eatPos );


		// チュートリアルで爆弾を増やす動作をさせない
		if( Tuning._shotAddStockByEatFruit )
		{
			// 爆弾ストック追加
			PlayInfo.AddBombStock();
		}
		
		if( TuningGhost._trainAddGhostByEatFruit )
		{
			// ゴーストを追加する
			GameFw.SpawnMinionForAllTrain( 1 );
		}


		// 音を鳴らす
		SingletonMonoBehaviour<SoundManager>.Instance.Play( SETagEnum.SETag.FruitEat, _model.Model );


		// 果実アイテム残留エフェクト

		GameFramework.Instance.EffectGenerator.StopEffect( Effect.EffectID.ITEM_EXIST );


		// 果実アイテム獲得エフェクト
		GameFramework.Instance.EffectGenerator.CreateEffect( Effect.EffectID.ITEM_GET, null, eatPos, null, false, true );


		// バイブ設定
		Pce2Input.SetVibrate( Pce2Input.VibrateType.EAT_FRUIT );

		bool isCameraRotate = false;
		GameFramework.ChangeMapFlag destMapFlag = GameFramework.ChangeMapFlag.SAME_FLOOR;
		// By default the next map is on the same floor. The map tuning or eatItem selects another
		// floor with camera rotation, and the boss rule overrides both with OTHER_FLOOR_REV.
		if( PlayInfo.GetTuningParamMap().IsMapChangeToOtherFloor() || eatItem )
		{
			isCameraRotate = true;
			destMapFlag = GameFramework.ChangeMapFlag.OTHER_FLOOR;
		}

		if( Singleton<Property>.Instance.GameSetting.Rule == Property.GameSettingParam.GameRule.BOSS )
		{
			destMapFlag = GameFramework.ChangeMapFlag.OTHER_FLOOR_REV;
			isCameraRotate = true;
		}


		// The map change is only requested here, and NotifyClearMap receives whether the camera
		// rotates.
		GameFw.SetRequestChangeMap( destMapFlag, 1 );
		PlayInfo.ScoreMng.NotifyClearMap( isCameraRotate );

		QuestController.NotifyEatFruit();
	}
	
	
	//-------------------------------------------------------
	// 特殊パワークッキーを食べた
	//-------------------------------------------------------
	public void EatSpPowerCookie( Vector3 eatPos)
	{

		// 音を鳴らす
		SingletonMonoBehaviour<SoundManager>.Instance.Play( SETagEnum.SETag.FruitEat, _model.Model );


		// アイテム残留エフェクト
		GameFramework.Instance.EffectGenerator.StopEffect( Effect.EffectID.ITEM_EXIST );


		// アイテム獲得エフェクト
		GameFramework.Instance.EffectGenerator.CreateEffect( Effect.EffectID.ITEM_GET, null, eatPos, null, false, true );

		// バイブ設定
		Pce2Input.SetVibrate( Pce2Input.VibrateType.POWER_UP );
		
		
		// チュートリアルでは何も起こらない
		if( ! PlayInfo.GetTuningParamCource().IsTutorial() )
		{
			// Outside the tutorial, the special power cookie starts the boss exit. The map-clear
			// score notice is sent in every case.
			GameFw.Notify( GameFramework.NotifyLabel.BOSS_EXIT_START );
		}


		PlayInfo.ScoreMng.NotifyClearMap( true );

		QuestController.NotifyEatSuperPowerCookie();
	}

	//-------------------------------------------------------
	// エクステンドを食べた
	//-------------------------------------------------------
	public void CheckEatExtend( bool is3D )
	{
		// The reused list is filled with OneUp objects in range. Every OneUp found is told it was
		// eaten in the same call.
		GameFw.GetRangeCharaList( ref _cacheRangeItems, ObjType.OneUp, Pos, TuningGhost._hitRangePacGhost, is3D );

		foreach( CharacterObject chara in _cacheRangeItems )
		{
			ItemOneUpCharacter oneup = chara as ItemOneUpCharacter;
			if( oneup == null )
			{
				continue;
			}

			oneup.Notify( NotifyMessage.Eaten, 0 );
		}
	}

	//-------------------------------------------------------
	// ゴースト接触を調べる
	// @param ghostList 接触可能なゴーストリストが格納される
	//-------------------------------------------------------
	public GhostCharacterBase GetHitGhosts( ref List<GhostCharacterBase> ghostList )
	{
		// A null list returns null without a search.
		if( ghostList == null )
		{
			return null;
		}

		_cacheRangGhosts.GetRangeGhostList( Pos, GameFw );

		ghostList.Clear();
		foreach ( GhostCharacterBase gs in _cacheRangGhosts._ghosts )
		{
			if( ! gs.IsEnableHitCheck() )
			{
				continue;
			}
			
			// Train heads are inserted at the front, so the returned first ghost is a head
			// whenever one is in range. Among several heads, the last one found comes first.
			if( gs.IsTrainHead() )
			{
				ghostList.Insert( 0, gs );
			}
			else
			{
				ghostList.Add( gs );
			}
		}
		
		return ( ghostList.Count > 0 )
			? ghostList[0]
			: null;
	}

	/// <summary>
	/// Ghost contact is ignored while a knockback is active. A ghost that returns 0 to HitPacman
	/// declines the contact, and nothing else happens.
	/// </summary>
	public void CheckGhostHit()
	{
		if( _hitParam.IsEnable() )
		{
			return;
		}

		// ゴーストとの接触を調べる
		List<GhostCharacterBase> ghostList = new List<GhostCharacterBase>();
		GhostCharacterBase hitGhost = GetHitGhosts( ref ghostList );

		if( hitGhost == null )
		{
			return;
		}

		Direction.DIR dirOfHit = Direction.GetDirectionOfTgt( Pos, hitGhost.Pos, CurrDir );

		int ret = hitGhost.Notify( NotifyMessage.HitPacman, (int)dirOfHit  );

		// 接触してゴーストが接触の処理を受け入れたら動きを止める処理
		if( ret == 0 )
		{
			return;
		}

		// Knockback starts only when the contact lies on the travel axis and movement is enabled.
		// It runs opposite to the contact direction at a speed and brake rate taken from the
		// ghost. Effects, sound and vibration play either way.
		if( ! Direction.IsCrossDirection( CurrDir, dirOfHit ) && _enableMove )
		{
			_hitParam._HitDir 	  = Direction.ReverseDirection( dirOfHit );
			_hitParam._Speed      = Speed * hitGhost.GetHitPacmanSpeedRate();
			_hitParam._BrakeRate  = hitGhost.GetHitPacmanBrakeRate();
			_hitParam._Swerve 	  = false;
		}

		CreateHitEffect( hitGhost );
		 // ヒット時の音再生
		if( hitGhost.GetObjType() == ObjType.GhostLeader )
		{
			SingletonMonoBehaviour<SoundManager>.Instance.Play( SETagEnum.SETag.Hit_Leader, _model.Model );
		}
		else
		{
			SingletonMonoBehaviour<SoundManager>.Instance.Play( SETagEnum.SETag.Hit_Minion, _model.Model );
		}
		Pce2Input.SetVibrate( Pce2Input.VibrateType.HIT_TO_TRAIN );

		QuestController.NotifyTouchGhost();
	}




	//-------------------------------------------------------
	// ゴーストにやられたかどうかチェック
	//-------------------------------------------------------
	public bool CheckGhostEatPacman()
	{
		bool isDead = false;

		// The same cache is refilled for this search, so results from GetHitGhosts are replaced.
		_cacheRangGhosts.GetRangeGhostList( Pos, GameFw );

		foreach ( GhostCharacterBase gs in _cacheRangGhosts._ghosts )
		{
			if( ! gs.IsEnableEatPacman() )
			{
				continue;
			}

			// The first ghost able to eat marks its train as having eaten the character, even when
			// power-up or knockback then prevents death.
			isDead = true;

			if( gs.GetParentTrainObject() != null )
			{
				gs.GetParentTrainObject().IsEatedPacman = true;
			}
			break;
		}
		
		// Death needs an eating ghost with no power-up and no active knockback. The auto-slow
		// check runs only when the character survives.
		if(isDead && !PlayInfo.IsPowerup() && !_hitParam.IsEnable())
		{
			Dead();
			return true;
		}

		CheckAutoSlow();

		return false;
	}


	//-------------------------------------------------------
	// 自滅
	//-------------------------------------------------------
	public void Dead()
	{
		// 死亡前のマップに一応戻す
		PlayInfo.DownMapIndexForSpeed();

		// スコア設定
		PlayInfo.ScoreMng.NotifyCookieComboPenalty( 0, true );

		// The map is lowered and the combo penalty applied before the framework is told.
		// Force-kill mode then ends, and the dead state is queued.
		GameFw.PacmanDead();
		
		// フォースキルモードなら終了
		if( PlayInfo.IsForceKill() )
		{
			GameFw.Notify( GameFramework.NotifyLabel.FORCE_KILL_END );
		}


		StateCtrl.SetNextState( PacmanState.kDead );

		// 接触時は直ちに移動を止める
		_hitParam._HitDir = Direction.DIR.NOTHING;
	}

	//-------------------------------------------------------
	// 食べられるゴーストを取得する
	// @param ghostList 食べられるゴーストが格納される
	//-------------------------------------------------------
	public bool GetCandidateEatenGhosts( ref List<GhostCharacterBase> ghostList, bool is3D, TrainObject tgtTrainObj = null )
	{
		if( ghostList == null )
		{
			return false;
		}
		
		// This search uses its own cache with the Eaten hit range and the is3D flag.
		_cacheRangEatenGhosts.GetRangeGhostList( Pos, GameFw, -1f, is3D, CharacterObject.HitRangeType.Eaten );

		bool bThroughMinion = false;

		ghostList.Clear();
		foreach ( GhostCharacterBase gs in _cacheRangEatenGhosts._ghosts )
		{
			if( tgtTrainObj != null )
			{
				if( tgtTrainObj != gs.GetParentTrainObject() )
				{
					// 対象の列車分岐以外トレインだった場合は無視
					continue;
				}
			}

			if( ! gs.IsEatable( false ) )
			{
				continue;
			}
			
			// With no target train and pass-through active, minions are skipped but noted. With a
			// target train, minions are always candidates.
			if( tgtTrainObj == null &&	gs.GetObjType() == ObjType.Minions )
			{
				bThroughMinion = true;

				if( ! IsThroughMinion )
				{
					ghostList.Add( gs );
				}
			}
			else
			{
				ghostList.Add( gs );
			}
		}

		// Pass-through ends on the first search that finds no eatable minion in range, so it lasts
		// until the character is clear of minions.
		if( IsThroughMinion && ! bThroughMinion )
		{
			IsThroughMinion = false;

		}

		return ( ghostList.Count > 0 );
	}

	//-------------------------------------------------------
	// ゴーストを食べた
	//-------------------------------------------------------
	public void CheckEatGhost()
	{
		List<GhostCharacterBase> ghostList = new List<GhostCharacterBase>();

		GetCandidateEatenGhosts( ref ghostList, false ) ;

		// 食べられるゴーストの処理をする
		int currFrame = PlayInfo.GetProgressTime( true );
		foreach ( GhostCharacterBase ghost in ghostList )
		{
			//-----------------
			// フリーズ時間の決定
			//-----------------
			int freezeCnt = Tuning._eatGhostStop;
			
			// Ghosts eaten in quick succession and close together freeze for less time each time,
			// but not less than the minimum. For example, with stop 20, decrement 4 and minimum 8,
			// the freezes are 20, 16, 12, 8, 8.
			if( Mathf.Abs( currFrame - _lastEatGhostTime ) < Tuning._eatGhostSerialDistanceFrame
			&&	ghost.LastPacmanEatDistance < Tuning._eatGhostSerialMinDis )
			{
				freezeCnt = _lastEatGhostFreezeCnt - Tuning._eatGhostFreezeTimeDecrement;
				freezeCnt = Mathf.Max( freezeCnt, Tuning._minEatGhostFreezeTime );
			}
			
			// These fields are shared with CheckSerialEatGhost, so both chains shorten each
			// other's freezes.
			_lastEatGhostTime = currFrame;
			_lastEatGhostFreezeCnt = freezeCnt;
			
			//-----------------
			// フリーズの終了時間調整
			// ゴーストがパックマンを喰っている場合にそのゴーストを食べると、
			// フリーズが明けた瞬間に再びパックマンに喰いついてしまう
			//-----------------
			int eathisFreezeCnt = ghost.GetEatenFreezeTime( freezeCnt );
			// The ghost is frozen with the ghost-adjusted count before its Notify result is known.
			GameFw.FreezeGhost( eathisFreezeCnt, Pos, ghost );



			//-----------------

			Direction.DIR ghostDir = Direction.GetDirectionOfTgt( Pos, ghost.Pos, CurrDir );
			// Return codes from Eaten: 2 means eaten with no freeze for the character, 1 means a
			// hit that still counts as eaten, and 3 means not eaten.
			int notifyRet = ghost.Notify( NotifyMessage.Eaten , 0 );
			if( notifyRet == 2 )
			{
				freezeCnt = 0;
			}
			bool isHit = (notifyRet == 1);
			bool isEat = (notifyRet != 3);

			// A hit or a refusal causes knockback if the ghost lies on the travel axis. Swerving
			// is set when the ghost is heading toward the character.
			if( isHit || !isEat )
			{
				if( ! Direction.IsCrossDirection( CurrDir, ghostDir ) )
				{
					_hitParam._HitDir     = Direction.ReverseDirection( ghostDir );
					_hitParam._Speed      = Speed * TuningGhost._pacHitIjikeGhostVelocity;
					_hitParam._BrakeRate  = TuningGhost._pacHitIjikeGhostSpeedRate;
					_hitParam._Swerve 	  = ghost.CurrDir == Direction.ReverseDirection( ghostDir );
				}
			}
			else
			{
				// キャラクタフリーズ
				SetFreeze( freezeCnt );

				// ゴーストを食べた場合はそのゴーストの方へ向きを変える
				SetNewDir( ghostDir );
			}


			if( isEat )
			{
				if ( ghost.GetObjType() != ObjType.MoveItem )
				{
					PlayEatGhostSE( 7 );
				}

				//---------------------
				// コントローラバイブ設定
				//---------------------
				GameFw.GetMapFramework().StartVibration(
					_currDir,
					_eatGhostSoundIndex - 1,
					MapTransEffect.VibType.EAT_GHOST,
					0.0f );
				
				Pce2Input.SetVibrate( Pce2Input.VibrateType.EAT_GHOST );
				
				//---------------------
				// エフェクト処理
				//---------------------
				int effectType = -1;
				// Minions use effect type 1. Sleep ghosts and train heads use 5, and other ghosts
				// get no eat effect.
				ObjType objType = ghost.GetObjType();
				if( objType == ObjType.Minions )
				{
					effectType = 1;
				}
				else if( objType == ObjType.Sleep)
				{
					effectType = 5;
				}
				else if( ghost.IsTrainHead() )
				{
					effectType = 5; //1000点用のエフェクト再生タイプ指定
				}

				if( effectType >= 0 )
				{
					// エフェクトが表示できたなら番号を保存
					if( GameFramework.Instance.CreateEffectPacmanEatGhost( effectType, ghost ) )
					{
						_lastEatGhostEffectType = effectType;
					}
				}
				
				if( isHit )
				{
					// 無敵の場合は常に１回しか喰わない
					break;
				}


				if ( ghost.GetObjType() == ObjType.GhostLeader )
				{
					// リーダーは食べたらそこで終了
					break;
				}
			}
			else
			{
				// 合体演出処理		 
				SingletonMonoBehaviour<SoundManager>.Instance.Play( SETagEnum.SETag.Hit_IjikeMinion, _model.Model );
				Pce2Input.SetVibrate( Pce2Input.VibrateType.HIT_TO_TRAIN );

				// 食べた扱いになるゴースト+HIT音
				CreateHitEffect( ghost );
			}

			// The loop always stops after the first candidate, so at most one ghost is handled per
			// call.
			break;
		}
	}


	//-------------------------------------------------------
	// 連続喰い可能なら喰う
	//-------------------------------------------------------
	public bool CheckSerialEatGhost( bool is3DSp, bool isEatStop = false, bool is3D = false )
	{
		bool bEat = false;

		List<GhostCharacterBase> ghostList = new List<GhostCharacterBase>();

		GetCandidateEatenGhosts( ref ghostList, is3DSp, _targetEatTrainObj ) ;

		// 食べられるゴーストの処理をする
		int currFrame = PlayInfo.GetProgressTime( true );

		// 食べた際のSEの選択テーブル
		int[] SEToneOffsetTable = { 3, 3, 5, 6, 7 };

		// The eat sound comes from the serial-eat climax level, which must be 0 to 4 to index this
		// table.
		int SETypeNo = SEToneOffsetTable[ PlayInfo.GetSerialEatClimaxLevel() ];
		foreach ( GhostCharacterBase ghost in ghostList )
		{
			// Freeze and the shared chain fields are updated only when isEatStop is set. Aim sets
			// it, so a freeze at each eat pauses the chase.
			if( isEatStop )
			{
				//-----------------
				// フリーズ時間の決定
				//-----------------
				int freezeCnt = Tuning._eatGhostStop;
				
				if( Mathf.Abs( currFrame - _lastEatGhostTime ) < Tuning._eatGhostSerialDistanceFrame
				&&	ghost.LastPacmanEatDistance < Tuning._eatGhostSerialMinDis )
				{
					freezeCnt = _lastEatGhostFreezeCnt - Tuning._eatGhostFreezeTimeDecrement;
					freezeCnt = Mathf.Max( freezeCnt, Tuning._minEatGhostFreezeTime );
				}
				_lastEatGhostTime = currFrame;
				_lastEatGhostFreezeCnt = freezeCnt;
				
				//-----------------
				// フリーズの終了時間調整
				// ゴーストがパックマンを喰っている場合にそのゴーストを食べると、
				// フリーズが明けた瞬間に再びパックマンに喰いついてしまう
				//-----------------
				GameFw.FreezeGhost( freezeCnt, Pos, ghost );

				//-----------------
				// キャラクタフリーズ
				SetFreeze( freezeCnt );
			}
			//-----------------
			
			ghost.Notify( NotifyMessage.Eaten, is3DSp ? 3 : (is3D ? 2: 1) );
			
			PlayEatGhostSE( SETypeNo );

			//---------------------
			// コントローラバイブ設定
			//---------------------
			GameFw.GetMapFramework().StartVibration(
				_currDir,
				_eatGhostSoundIndex - 1,
				MapTransEffect.VibType.EAT_GHOST,
				0.0f );
			
				
			//---------------------
			// エフェクト処理
			//---------------------
			int effectTypeOthers = 2;
			// Type 4 is used unless the previous eat effect was already 2 or 4; then type 2 is
			// used.
			if( _lastEatGhostEffectType != effectTypeOthers && _lastEatGhostEffectType != 4  )
			{
				effectTypeOthers = 4;
			}

			// エフェクトが表示できたなら番号を保存
			if( GameFramework.Instance.CreateEffectPacmanEatGhost( effectTypeOthers, ghost ) )
			{
				// Because only a shown effect records its type, a chain shows type 4 first and
				// then type 2 for every later eat.
				_lastEatGhostEffectType = effectTypeOthers;
			}



			bEat = true;
			// Only the first candidate is eaten per call, and the result reports whether one was.
			break;
		}

		return bEat;
	}
	
	
	
	//-------------------------------------------------------
	// 接触演出エフェクト
	//-------------------------------------------------------
	private void CreateHitEffect( GhostCharacterBase hitGhost )
	{
		Effect.EffectID id = Effect.EffectID.PACMAN_HIT_GHOST_RED;
		ObjType hitObjType = hitGhost.GetObjType();


		// Sleep ghosts get the green effect and frightened ghosts the ijike effect. Other ghosts
		// get an effect chosen by colour.
		if( hitObjType == ObjType.Sleep )
		{
			id = Effect.EffectID.PACMAN_HIT_GHOST_GREEN;
		}
		else if( hitGhost.IsIjike() == true )
		{
			id = Effect.EffectID.PACMAN_HIT_GHOST_IJIKE;
		}
		else
		{
			// ゴーストの色ごとに違うエフェクトを処理している
			GhostCharacterBase.ColorType colorType = hitGhost.GetColorType(); 

			// The ID is the colour value plus one, so this depends on the numeric order of
			// Effect.EffectID matching GhostCharacterBase.ColorType.
			id = (Effect.EffectID)( 1 + (int)colorType );
		}


		if( this.Model != null && hitGhost.Model != null )
		{
			// Both endpoints prefer each model's effect pivot and fall back to the model root.
			Vector3 pacPos = this.Model.Model.transform.position;
			Transform pacEffectPivot = _model.GetEffectPivot();
			if( pacEffectPivot != null )
			{
				pacPos = pacEffectPivot.position;
			}

			Vector3 ghostPos = hitGhost.Model.Model.transform.position;
			pacEffectPivot = hitGhost.Model.GetEffectPivot();
			if( pacEffectPivot != null )
			{
				ghostPos = pacEffectPivot.position;
			}

			// ゴーストからパックマンに向かったベクトルを求め
			// ベクトルがある方向の角度を計算
			Vector3 effPos = pacPos;

			// The effect faces -X by default. Multiplying by the inverse of that base turns it to
			// face along the vector from the character to the ghost.
			Quaternion baseRot = Quaternion.LookRotation( new Vector3( -1.0f, 0.0f, 0.0f ) );
			Quaternion lookRot = Quaternion.LookRotation( ( ghostPos - pacPos ) );

			// 演出の初期表示向きが左向きなので、回転方向を別に調整する必要がある。
			Quaternion effRot = lookRot * Quaternion.Inverse( baseRot );


			GameFramework.Instance.EffectGenerator.CreateEffect( id, null, effPos, effRot, false, true );
		}
	}

	//-------------------------------------------------------
	// ジャンプ可能なら跳ぶし、ジャンプ中なら何かして終わる
	//-------------------------------------------------------
	public bool CheckJump()
	{
		MapObject mapObj = GameFw.GetCurrentMapObj();
		if( mapObj == null )
		{
			return false;
		}

		MapBlockParam currBlockParam = mapObj.GetBlockParam( Pos );
		Vector3 tgtPos = Vector3.zero;
		// While jumping, the current block is queried again with false to learn whether the jump
		// is still running.
		if( _isJumping )
		{
			// ジャンプ済みならジャンプ終了を検査する
			_isJumping = currBlockParam.CheckJump( ref tgtPos, false);
		}
		else if( currBlockParam.CheckJump( ref tgtPos, true ))
		{
			// ジャンプ可能なら
			_landingPos = tgtPos;

			// A gimmick jump lands on the target the block supplies.
			StateCtrl.SetNextState( PacmanState.kGimmickJump );
			_isJumping = true;

			Pce2Input.SetVibrate( Pce2Input.VibrateType.GIMICK_JUMP );
		}
		else if( GameFw.GetGamePlayInput().CheckInputBombJump() == true 
		&&	this.PlayInfo.BombStock > 0
		) // ストックがないとジャンプできない
		{
			// A bomb jump needs a stocked bomb and always lands on the character's home block.
			_landingPos = mapObj.GetPos( mapObj.GetPacmanHomeBlockPos() );

			StateCtrl.SetNextState( PacmanState.kBombJump );
			// 爆弾ジャンプすると爆弾数が減る
			PlayInfo.AddBombStock( -1 );

			// パワーアップ中は爆弾を使うと時間延長
			if( PlayInfo.IsPowerup() )
			{
				// During power-up, a bomb adds a share of the power-up target time, with the
				// tuning rate read as a percentage. For example, 600 frames at rate 25 adds 150.
				int addFrame = (int)(PlayInfo.GetPowerupTimer().GetTargetTime() * Tuning._addIjikeTimeRateByBomb * 0.01f );
				PlayInfo.ExtendPowerup( addFrame ); 
			}

			PlayInfo.ScoreMng.NotifyBombJump();

			Pce2Input.SetVibrate( Pce2Input.VibrateType.BOMB_JUMP );

			_isJumping = true;
		}


		// Reports whether a jump is running after this call, either newly started or still in
		// progress.
		return _isJumping;
	}


	//-------------------------------------------------------
	// 自動減速処理
	//-------------------------------------------------------
	public void CheckAutoSlow()
	{
		bool hitFlag = false;
		// 10000 is a sentinel meaning no slowdown was found this call.
		float checkSlowSpeed = 10000f;
		
		Rect rect = PlayInfo.GetAutoSlowRect( CurrDir );
		// The ghost search radius is the rectangle's width plus height, so every point the
		// rectangle can cover falls inside it.
		float maxRectLength = Mathf.Abs( rect.width ) + Mathf.Abs( rect.height );
		
		_cacheRangGhostsSlow.GetRangeGhostList( Pos, GameFw, maxRectLength, false, CharacterObject.HitRangeType.None );
		
		bool hasPacMove = Mathf.Abs( _Vel.x ) + Mathf.Abs( _Vel.y ) > 1e-6f;
		// Both probe points are pushed a tiny step along their headings, so comparing distances
		// shows whether the pair is closing.
		Vector3 checkPacPos = Pos + (hasPacMove ?  Direction.GetVectorDirection( CurrDir ) * 0.0001f : Vector3.zero);
		
		foreach ( GhostCharacterBase gs in _cacheRangGhostsSlow._ghosts )
		{
			Vector3 vecPacToGhost = gs.Pos - Pos;
			float distance = vecPacToGhost.magnitude;
			if( ! gs.IsEnableEatPacman() )
			{
				continue;
			}

			if( distance >= maxRectLength )
			{
				continue;
			}

			// A ghost qualifies if it is close while normal or leaving the nest, or inside the
			// rectangle while normal. A nest-leaving ghost inside the rectangle also qualifies
			// while the character moves down.
			bool flag = ( gs.CurrState == GhostState.kNormal || gs.CurrState == GhostState.kNestExit ) 
				&& distance < Tuning._pacmanNearAutoSlowDistance;


			bool flagRectInDistanceForGhost = !flag && ( gs.CurrState == GhostState.kNormal )
				&& Direction.IsInRect( rect, vecPacToGhost );

			bool flagRectInDistanceForMionleader = !flag && !flagRectInDistanceForGhost
				&& ( gs.CurrState == GhostState.kNestExit ) && ( CurrDir == Direction.DIR.DOWN )
				&& Direction.IsInRect( rect, vecPacToGhost );


			if( flag || flagRectInDistanceForGhost || flagRectInDistanceForMionleader )
			{
				Vector3 checkGhostPos = gs.Pos + Direction.GetVectorDirection( gs.CurrDir ) * 0.0001f;
				
				float futureDistance = ( checkPacPos - checkGhostPos ).magnitude;
					
				
				// A ghost heading the same way with the character in front of it along that axis
				// is excluded even when the distance is shrinking.
				bool sameDirAndCloser = CurrDir == gs.CurrDir
					&& ( (Pos.x - gs.Pos.x) * Direction.GetDirX( CurrDir ) > 0		// gsから見て、pacの方向が、gsの進行方向と同じ
					||	(Pos.y - gs.Pos.y) * Direction.GetDirY( CurrDir ) > 0 );	// 詳しくは行列の内積
				
				// Only ghosts whose distance shrinks by more than 1e-5 trigger a slowdown.
				if( !sameDirAndCloser && futureDistance < distance - 1e-5f )
				{
					// 上記に掛かるようなゴーストはPACに近づいていたり、同じ方向に走っていてゴーストの「次のフレーム」が
					// パックマンの二歩先、〜に居る場合に、スローの処理がかかってしまうので防ぐ
					
					hitFlag = true;
					
					// 減速させる設定の場合、減速率の算出と、ゴーストへの減速フラグ設定
					if( Tuning._pacmanAutoSlowEnable )
					{
						// The strongest rate wins, and each triggering ghost gets SetAutoSlow(5 *
						// 60), which is 300.
						checkSlowSpeed = Mathf.Min( checkSlowSpeed, Tuning._pacmanSlowSpeedRate );
						gs.SetAutoSlow( 5 * 60 );
					}
				}
			}
		}
		
		// 自動減速終了判定
		if( checkSlowSpeed >= 10000f )
		{
			// An existing slow is stopped only when no ghost triggered. With auto slow disabled, a
			// trigger neither starts nor stops one.
			if( ! hitFlag )
			{				
				PlayInfo.StopAutoSlow();
			}
		}
		else
		{
			// 自動減速開始
			PlayInfo.TryAutoSlow( checkSlowSpeed );
		}
	}

	//-------------------------------------------------------
	// 停止する
	//-------------------------------------------------------
	public void Stop()
	{
		_enableMove = false;
	}



	//-------------------------------------------------------
	// パックマンの状態を制御したい場合使用
	//-------------------------------------------------------
	public PacmanStateController StateCtrl
	{
		get{ return _pacmanStateController; }
	}
	
	//-------------------------------------------------------
	// 現在の状態返します。
	//-------------------------------------------------------
	public PacmanState CurrState
	{
		get{ return StateCtrl.CurrState; }
	}


	//-------------------------------------------------------
	// 速度ベクトル
	//-------------------------------------------------------
	new public Vector3 Vel
	{
		// Hides the base Vel and exposes this class's own _Vel field, which the brake, spark and
		// auto-slow checks read.
		get{ return _Vel; }
		set{ _Vel = value; }
	}


	public Vector3 LandingPos
	{
		get{ return _landingPos; }
	}


	public bool IsThroughMinion
	{
		// Pass-through is honoured and cleared inside GetCandidateEatenGhosts.
		get{ return _isThroughMinion; }
		set{ _isThroughMinion = value; }
	}
	
	public bool EnableSoundEffectEatAffterRessurect
	{
		get{ return _enableSoundEffectEatAfterResurrect; }
		set{ _enableSoundEffectEatAfterResurrect = value; }
	}
	
	public PacmanModel DeathModel
	{
		get{ return _deathModel; }
	}

	public PacmanModel Model
	{
		// Casts the base model, returning null when it is not a PacmanModel.
		get{ return _model as PacmanModel; }
	}
	

	//-------------------------------------------------------
	// Private Member
	//-------------------------------------------------------
	private PacmanStateController _pacmanStateController;
	
	// 入力方向に従い移動するなら true
	// フラグを対してプレイヤーが望んだ向きにすぐ変更する上下運動方向反転を防ぐため。
	// 入力を移動方向に反映する際は必ずこのフラグがたっていないといけない。
	private bool _enableMove = false;
	


	/// <summary>
	/// Holds the result of the last UpdateNearestGhostPos call.
	/// </summary>
	private Vector3  _nearestGhostPos;

	// 制動ボタンを押しているかどうか
	private bool _isButtonStop = false;
	// 制動演出フラグ
	private bool _isButtonStopTrig = false;
	/// <summary>
	/// A multiplier from 0 to 1 whose square scales the speed. A value of 1 means braking has no
	/// effect.
	/// </summary>
	private float _buttonStopRate = 1.0f;



	private Vector3 _Vel;// 速度ベクトル
	/// <summary>
	/// Newest-first list of up to three perpendicular turns, kept by SetNewDir.
	/// </summary>
	public List<MapParam.TurnInfo> _turnHistory = new List<MapParam.TurnInfo>(); 



	
	// ジャンプ中フラグ
	private bool _isJumping = false;
	// ミニオンすり抜け
	private bool _isThroughMinion = false;

	/// <summary>
	/// The landing target of the current jump, set when a gimmick or bomb jump starts.
	/// </summary>
	private Vector3 _landingPos = Vector3.zero;




	//-------------------------------------------------------
	// pacman ghost freeze 
	//-------------------------------------------------------
	private CountTimer _cntFreeze = new CountTimer( true );

	//-------------------------------------------------------
	// eating 
	//-------------------------------------------------------
	private CountTimer _cntEatSlow = new CountTimer( true );
	/// <summary>
	/// A running eat-stop timer zeroes speed, and a running eat-slow timer lowers it. Both are set
	/// by the eat methods.
	/// </summary>
	private CountTimer _cntEatStop = new CountTimer( true );

	
	/// <summary>
	/// Frame and freeze length of the last ghost eat, used to shorten the next freeze in a quick
	/// chain.
	/// </summary>
	public int _lastEatGhostTime = 0;
	public int _lastEatGhostFreezeCnt = 0;

	/// <summary>
	/// The train that serial eating is restricted to, or null for none.
	/// </summary>
	private TrainObject _targetEatTrainObj = null;

	/// <summary>
	/// Flips on each cookie or power cookie to alternate the eat sound.
	/// </summary>
	private bool _eatEsaToggle = false;

	//-------------------------------------------------------
	// SPECIAL_EAT
	//-------------------------------------------------------
	private bool _enableSoundEffectEatAfterResurrect = false;

	//-------------------------------------------------------
	// DEATH
	//-------------------------------------------------------
	protected PacmanModel	_deathModel = null;	// 死亡中は他のモデルに変わる
	
	//-------------------------------------------------------
	// パワーアップエフェクト再生用
	//-------------------------------------------------------
	private bool _bLastFlash 	= false;
	/// <summary>
	/// Previous-call flash states for the edge detection in StorePosToModel.
	/// </summary>
	private bool _bLastFlashRush 	= false;
	//-------------------------------------------------------
	// 火花演出
	//-------------------------------------------------------
	private CountTimer _cntIntervalSpark = new CountTimer( true );



	//-------------------------------------------------------
	// ブロック移動演出作成用
	//-------------------------------------------------------
	private bool[] _usedMoveMapActionTbl1 = null;
	/// <summary>
	/// Per-table used flags, allocated in the constructor to the length of each table.
	/// </summary>
	private bool[] _usedMoveMapActionTbl2 = null;
	private bool[] _usedMoveMapActionTbl3 = null;
	private bool[] _usedBossMoveMapActionTbl = null;
	
	/// <summary>
	/// How many entries of each table have been used in the current round.
	/// </summary>
	private int _usedMoveMapActionNum1 = 0;
	private int _usedMoveMapActionNum2 = 0;
	private int _usedMoveMapActionNum3 = 0;
	private int _usedBossMoveMapActionNum = 0;
	
	/// <summary>
	/// Ten patterns for normal block moves. The order matters only for the progress-time starting
	/// index.
	/// </summary>
	private readonly MoveMapActionList[] _moveOtherMapActionTbl1 = new MoveMapActionList[]
	{
		MoveMapActionList.LargeMoveMap_01,
		MoveMapActionList.LargeMoveMap_02,
		MoveMapActionList.LargeMoveMap_03,
		MoveMapActionList.LargeMoveMap_04,
		MoveMapActionList.LargeMoveMap_05,
		MoveMapActionList.LargeMoveMap_06,
		MoveMapActionList.LargeMoveMap_07,
		MoveMapActionList.LargeMoveMap_08,
		MoveMapActionList.LargeMoveMap_09,
		MoveMapActionList.LargeMoveMap_10,
	};
	
	/// <summary>
	/// Five DigDug-course patterns.
	/// </summary>
	private readonly PacmanActionList[] _moveOtherMapActionTbl2 = new PacmanActionList[]
	{
		PacmanActionList.DigDugMoveMap01,
		PacmanActionList.DigDugMoveMap02,
		PacmanActionList.DigDugMoveMap03,
		PacmanActionList.DigDugMoveMap04,
		PacmanActionList.DigDugMoveMap05,
	};
	
	/// <summary>
	/// Five Galaga-course patterns.
	/// </summary>
	private readonly PacmanActionList[] _moveOtherMapActionTbl3 = new PacmanActionList[]
	{
		PacmanActionList.GalagaMoveMap01,
		PacmanActionList.GalagaMoveMap02,
		PacmanActionList.GalagaMoveMap03,
		PacmanActionList.GalagaMoveMap04,
		PacmanActionList.GalagaMoveMap05,
	};
	
	/// <summary>
	/// Four boss block-move patterns.
	/// </summary>
	private readonly MoveMapActionList[] _moveBossOtherMapActionTbl = new MoveMapActionList[]
	{
		MoveMapActionList.BossLargeMoveMap_01,
		MoveMapActionList.BossLargeMoveMap_02,
		MoveMapActionList.BossLargeMoveMap_03,
		MoveMapActionList.BossLargeMoveMap_04,
	};
	
	/// <summary>
	/// Each cache is refilled by GetRangeGhostList before it is read. Contact and eat-death share
	/// the first cache, while auto-slow and eat candidates use their own.
	/// </summary>
	private CacheRangeGhostListInfo _cacheRangGhosts 		= new CacheRangeGhostListInfo();
	private CacheRangeGhostListInfo _cacheRangGhostsSlow 	= new CacheRangeGhostListInfo();
	private CacheRangeGhostListInfo _cacheRangEatenGhosts 	= new CacheRangeGhostListInfo();
	/// <summary>
	/// Reused list for OneUp range searches, starting with capacity 16.
	/// </summary>
	private List<CharacterObject> _cacheRangeItems = new List<CharacterObject>( 16 );
}
