/// <summary>
/// Wakes a sleeping ghost and adds it to a train. While the ghost is neither frozen nor ijike, each
/// frame calls TryEnterNewTrain. The trigger is Pac-Man being on the ground within the tuning
/// radius (unless a sleep ghost is in deep sleep), or a forced wake-up. The first trigger plays the
/// capture sound and the wake-up action. Each trigger rearms the countdown in _tryEnterTrainCnt,
/// and while it runs, _enterTrainCnt counts up. Reaching the freeze time stops the countdown, then
/// either adds a minion to an existing train and deletes this ghost, or switches to kBlowOut. If
/// the countdown lapses first, the enter counter resets.
/// </summary>
public class StateGhostNormalSleep : StateGhostBase
{
	protected PCE2.CountTimer _tryEnterTrainCnt = new PCE2.CountTimer(true); // 電車内の他のオバケを起こす間のカウンター
	protected PCE2.CountTimer _enterTrainCnt = new PCE2.CountTimer(false); // 電車に合流開始からのカウンター


	public StateGhostNormalSleep()
	{
	}

	// 初期化処理
	public override void Init()
	{
		// キャラモデルの表示方式
		CharaObj.SetModelMode2D();

		CharaObj.EnableDuration = true;
		_modeCnt.Reset(true); // スリープから起き上がった後の電車合流までのカウンター
	}
	
	// 更新処理
	public override void Update()
	{
		// 基底クラスの更新
		base.Update();

		if( CharaObj.FreezeCnt.IsRunning() )
			return; // 静止中

		if( !CharaObj.IsIjike() )
		{
			TryEnterNewTrain(CharaObj.IsForceWakeup());
		}

		// Z座標は常に最後
		CharaObj.PosZ = 0.0f;
	}
	
	// ステート終了時、次のステートを設定できる最後のタイミング 
	public override void Term()
	{
	}

	private bool IsEnableEnterNewTrain()
	{
		// ドーナツ状態中のパックマンを探す
		PacmanCharacter pacman = GameFw.GetCurrentPacmanChara();
		if( pacman != null && !pacman.IsJumping() )
		{
			GhostSleepCharacter ghost = CharaObj as GhostSleepCharacter;
			if( ghost != null && ghost.IsDeepSleep )
			{
				return false; // ディープスリープ中のミドリは起床しない
			}

			float distance = (CharaObj.Pos - pacman.Pos).magnitude;
			if(distance < TuningGhost._midoriGhostTrainRadius)
			{
				// 電車に合流できる距離内
				return true;
			}
		}
		return false;
	}
	

	public void TryEnterNewTrain(bool bForce = false)
	{
		if (IsEnableEnterNewTrain() || bForce)
		{
			if (_tryEnterTrainCnt.IsStop())
			{
				SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.Capture, null);
				GhostModel m = CharaObj.Model;
				if (m != null)
				{
					CharaObj.EnableDuration = false;
					m.SetDuration(0);
					m.SetAction(PCE2.Ghost.Animation.GhostActionList.WakeUp);
				}
			}
			int actionTime = Tuning._tryEnterTheTrainTime_midori;
			_tryEnterTrainCnt.InitCountDown(actionTime, true);
		}

		_tryEnterTrainCnt.Update(1);
		if (_tryEnterTrainCnt.IsStop())
		{
			_enterTrainCnt.Reset(true);
		}
		else
		{
			if (_enterTrainCnt.IsStop())
			{
				_enterTrainCnt.Start();
			}
			_enterTrainCnt.Update(1);
			if (_enterTrainCnt.GetTime() >= Tuning._firstTrainMidoriFreezeTime)
			{
				_tryEnterTrainCnt.Stop();

				// もし電車がすでに存在していたら合流。まだ存在していなかったら生成
				TrainObject trainObj = GameFw.FindMergeTrain(GhostCharacterBase.ColorType.kNothing);
				if (trainObj != null)
				{
					GameFw.AddMinionsToTrain(trainObj, CharaObj.Pos, GameFramework.NewPosition.BEFORE_LEADER_FIRST, PCE2.GhostState.kMergeTrainFly);
					CharaObj.RequestDelete();
				}
				else
				{
					CharaObj.StateCtrl.SetNextState( PCE2.GhostState.kBlowOut );
				}
			}
		}
	}
}
