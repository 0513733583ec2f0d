/*
 * Keeps a ghost in its nest until it may leave, then requests the kNestExit state. Init puts the
 * ghost at its home position, starts the nest timer and the mode counter, and sets a wait length
 * from why the ghost is in the nest. Each Update advances those timers only while the ghost is not
 * frozen and the game is playing. A train head, or a ghost with no train, bobs up and down and
 * leaves once its wait is over. A follower only tracks its train's target Y. Term stops the nest
 * timer and clears the eaten count.
 */
using UnityEngine;

public class StateGhostNestLoop : StateGhostBase
{
	/// <summary>
	/// Nest time must go past this value before a head may leave; 0 lets it leave on the first
	/// timed frame.
	/// </summary>
	private int _nestWaitCount;
	/// <summary>
	/// While true, a head may leave only when it is ijike; cleared once the power-up ends.
	/// </summary>
	private bool _isIjikeWaitExitNest = false;

	public StateGhostNestLoop()
	{
		_modeCnt.Reset(false);
	}

	// 初期化処理
	public override void Init()
	{
		CharaObj.Pos = CharaObj.GetHomePos();

		CharaObj.StartNestTimer();
		_modeCnt.Start();

		// 巣に出戻った時のリセット処理
		switch (CharaObj.GetColorType())
		{
		// Pinky starts facing down and every other listed colour faces up, so the bobbing starts
		// in that direction.
		case GhostCharacterBase.ColorType.kAkabei: CharaObj.CurrDir = Direction.DIR.UP; break;
		case GhostCharacterBase.ColorType.kPinky: CharaObj.CurrDir = Direction.DIR.DOWN; break;
		case GhostCharacterBase.ColorType.kAosuke: CharaObj.CurrDir = Direction.DIR.UP; break;
		case GhostCharacterBase.ColorType.kGuzuta: CharaObj.CurrDir = Direction.DIR.UP; break;
		}
		switch (CharaObj.GetCauseOfNest())
		{
		case GhostCharacterBase.CauseNest.kStart:
			_nestWaitCount = PlayInfo.GetGhostRebornInitial();
			break;
		case GhostCharacterBase.CauseNest.kPowerCookie:
			_nestWaitCount = PlayInfo.GetGhostRebornPower();
			break;
		case GhostCharacterBase.CauseNest.kMiss:
			_nestWaitCount = PlayInfo.GetGhostRebornMiss();
			break;
		case GhostCharacterBase.CauseNest.kAddNewGhost:
			_nestWaitCount = Tuning._addNewGhostNestLoopTime;
			// Stopping the freeze counter lets the timers in Update start counting on the first
			// frame.
			CharaObj.FreezeCnt.Stop();
			break;
		default:
			_nestWaitCount = 0;
			CharaObj.FreezeCnt.Stop();
			break;
		}

		GameTuningParamGhost gameTuning = PlayInfo.GetTuningParamGhost();
		// With no tuning parameter the flag keeps its previous value.
		if (gameTuning != null)
		{
			// パワークッキー後に退巣までに待機時間に入る？
			_isIjikeWaitExitNest = gameTuning._trainLeaderWaitIjikeSpawn;
		}

		CharaObj.SetModelMode2D();
        CharaObj.SetModelMode(PCE2.CharacterModel.CharaMode.ModeVisible);
	}
	
	// 更新処理
	public override void Update()
	{
		base.Update();

		// The nest time stalls during a freeze or a pause, so the wait counts only active frames.
		if(CharaObj.FreezeCnt.IsStop() && GameFw.IsPlaying())
		{
			CharaObj.UpdateNestTimer();
			_modeCnt.Update(1);
		}

		// 先頭として動くオバケかどうか
		bool isHead = true;
		// A ghost with no parent train counts as a head.
		if (CharaObj.GetParentTrainObject() != null)
		{
			isHead = CharaObj.IsTrainHead();
		}
		// 先頭の場合
		if (isHead == true)
		{
			UpdateHead();
		}
		// 後続の場合
		else
		{
			UpdateFollow();
		}
	}

	// 終了処理
	public override void Term()
	{
		CharaObj.StopNestTimer();
		CharaObj.SetEatenCnt(0);
	}

	private void UpdateHead()
	{
		// 巣内で待機
		// パワークッキー後に退巣までに待機時間に入る？
		if (_isIjikeWaitExitNest && !PlayInfo.IsPowerup())
		{
			_isIjikeWaitExitNest = false;
		}

		int nestTime = CharaObj.GetNestTime();
		// The test is strictly greater: a wait of 60 allows leaving at nest time 61 at the
		// earliest.
		if (nestTime > _nestWaitCount)
		{
			// パワークッキー使用後の退巣待機時間中か？
			bool enableExitNest = true;
			if (_isIjikeWaitExitNest)
			{
				// イジケ状態でなければ退巣に遷移できない
				if (CharaObj.IsIjike() == false)
				{
					enableExitNest = false;
				}
			}
			if (enableExitNest)
			{
				// もし、自分が巣にいるオバケ内で一番優先度が高いなら
				if ( CharaObj == GameFw.FindTopPriorityGhostInNest() )
				{
					CharaObj.StateCtrl.SetNextState(PCE2.GhostState.kNestExit);
					return;
				}
			}
		}

		// 床の向こう側に障害物があれば方向転換
		if(CharaObj.FreezeCnt.IsStop())
		{
            MapObject mapObj = CharaObj.GetCurrentMapObj();
			if( mapObj == null )
				return;

            float speed = PlayInfo.GetGhostWaapSpeed();

			// マップブロック座標衝突判定
            Vector3 chechPos = Direction.GetOffsetPos(CharaObj.Pos, CharaObj.CurrDir, CharaObj.GetOffsetMargin());
            MapBlockParam blockParam = mapObj.GetBlockParam(chechPos);
            Vector3 checkPos2 = chechPos;
            checkPos2.y += 0.51f * Direction.GetDirY(CharaObj.CurrDir);
            MapBlockParam blockParam2 = mapObj.GetBlockParam(checkPos2);
			if (blockParam.CheckAttr(MapParam.Attr.kGhostCanWalk, CharaObj.CurrDir)
			&&	blockParam2.CheckAttr(MapParam.Attr.kGhostCanWalk, CharaObj.CurrDir))
			{
				CharaObj.Pos += new Vector3(0.0f, speed * Direction.GetDirY(CharaObj.CurrDir), 0.0f);
			}
			else
			{
				// When blocked, the ghost turns around without moving this frame.
				CharaObj.CurrDir = Direction.ReverseDirection(CharaObj.CurrDir);
			}
		}
	}

	private void UpdateFollow()
	{
		Vector3 targetPos = CharaObj.GetTrainTargetPos();

		// もし、自分が巣にいるオバケ内で一番優先度が高いなら
		if ( CharaObj == GameFw.FindTopPriorityGhostInNest() )
		{
			CharaObj.StateCtrl.SetNextState(PCE2.GhostState.kNestExit);
			return;
		}

		// 床の向こう側に障害物があれば方向転換
		if( CharaObj.FreezeCnt.IsStop() )
		{
            MapObject mapObj = CharaObj.GetCurrentMapObj();
			if( mapObj == null )
				return;

            Vector3 myPos = new Vector3(0f, CharaObj.PosY, 0f);
            Vector3 tgtPos = new Vector3(0f, targetPos.y, 0f);
            CharaObj.CurrDir = Direction.GetDirectionOfTgt(myPos, tgtPos, CharaObj.CurrDir);

            // Moving 0.9 of the remaining vertical gap never overshoots. A gap of 1.0 becomes 0.1,
            // then 0.01.
            float speed = (tgtPos - myPos).magnitude * 0.9f;
            CharaObj.Pos += new Vector3(0f, speed * Direction.GetDirY(CharaObj.CurrDir), 0.0f);
		}
	}
}
