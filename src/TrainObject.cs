/*
 * Models one ghost train: a leader ghost plus minions kept in a TrainController. Each Update picks
 * a direction, chains every enabled car to the enabled car before it, and sums the gaps into the
 * train length. It then culls overlapping minion models, steps the controller, adds queued minions
 * and blows out any surplus. Hits from Pac-Man build up counts that can start an angry timer, and
 * serial eats notify the ghosts, Pac-Man and the framework's serial-eat helper. SetParentFramework
 * must run before any use of GameFw, PlayInfo or TuningGhost, since the last two cache their first
 * result.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class TrainObject : GameObjectBase
{
	private bool _IsForward = true;
	private TrainController _trainController = null;
	private GhostCharacterBase _ghost = null;
	private Vector3 _landingPos;
	private bool _isTrainChaseMode = false;
	private float _speed = 0.0f;
	private float _length = 0.0f;
	private float _stretchRate = 1.0f;
	private float _eatSpeedDownRate = 1.0f;
	/// <summary>
	/// Counts up from ToAngry. While it runs the train is angry, and its elapsed time drives
	/// IsAngry(true) and ShorteningAngryTime.
	/// </summary>
	private PCE2.CountTimer _angryCnt = new PCE2.CountTimer(false);
	private uint _angryTime = 0;
	private Vector3 _angryPos = Vector3.zero;
	/// <summary>
	/// Progress time of the previous hit. Together with the two hit counts it decides in HitPacman
	/// whether the train gets angry.
	/// </summary>
	private uint _lastHitTime = 0;
	private int _hitCount = 0;
	private int _hitCountShort = 0;
	protected PCE2.CountTimer _nestCnt = new PCE2.CountTimer(false);
	private PCE2.CountTimer _flyCnt = new PCE2.CountTimer(false);
	private PCE2.CountTimer _getOutFlyCnt = new PCE2.CountTimer(false);
	private PCE2.CountTimer _eatedCnt = new PCE2.CountTimer(true);
	/// <summary>
	/// Minions queued by AddSpawnMinions. Update adds them once the leader is in the field and the
	/// train is not angry, then clears the queue. GetTrainGhostNum counts them as members.
	/// </summary>
	private int _spawnGhostCnt = 0;

	private GamePlayInfo _playInfo;
	private GameTuningParam _tuningParam;
	private GameTuningParamGhost _tuningParamGhost;
	
	public TrainObject(int id)
		: base(id)
	{
		_trainController = new TrainController();
		_trainController.SetParentTrainObject(this);
		IsEatedPacman = false;
	}

	~TrainObject()
	{
	}

	public override void Update()
	{
		base.Update();

		// Each timer advances one tick per Update.
		_angryCnt.Update(1);
		_getOutFlyCnt.Update(1);
		_eatedCnt.Update(1);
		// The length is rebuilt from zero every frame by the AddTrainLength calls in the loops
		// below.
		_length = 0.0f;
		// The speed-down rate returns to 1 whenever a leader exists and is not ijike, so
		// reductions from AddEatSpeedDownRate last only while the leader is ijike.
		if (GetGhostLeader() != null && !GetGhostLeader().IsIjike())
		{
			_eatSpeedDownRate = 1.0f;
		}

		_IsForward = (IsAngry() || PlayInfo.IsPowerup()) ? false : true;

		if (_IsForward)
		{
			Vector3 nextGhostPos = Vector3.zero;
			// The first enabled ghost gets a zero target and flag true as the head. Each later
			// enabled ghost targets the previous enabled ghost's position. Enabled ghosts at z 0,
			// 2 and 5 add gaps of 2 and 3, so the length is 5. Index counts disabled entries too.
			bool flag = true;
			int index = 0;
			foreach (GhostTrainCharacterBase element in _trainController.GetGameObjectList())
			{
				element.SetParentTrainObject(this);
				if (element.IsEnableTrainTraget())
				{
					element.SetTrainTargetPos(nextGhostPos, index, flag);
					if (!flag)
					{
						this.AddTrainLength((nextGhostPos - element.Pos).magnitude);
					}
					nextGhostPos = element.Pos;
					flag = false;
				}
				index++;
			}
		}
		else
		{
			Vector3 nextGhostPos = Vector3.zero;
			bool flag = true;
			int index = 0;
			// Walks the list from its end, so the last entry becomes the head. Unlike the forward
			// loop, entries that are not GhostTrainCharacterBase are skipped without advancing
			// index.
			for (int i = _trainController.GetGameObjectList().Count - 1; i >= 0; i--)
			{
				GhostTrainCharacterBase element = _trainController.GetGameObjectList()[i] as GhostTrainCharacterBase;
				if (element == null)
				{
					continue;
				}

				element.SetParentTrainObject(this);
				if (element.IsEnableTrainTraget())
				{
					element.SetTrainTargetPos(nextGhostPos, index, flag);
					if (!flag)
					{
						AddTrainLength((nextGhostPos - element.Pos).magnitude);
					}
					nextGhostPos = element.Pos;
					flag = false;
				}
				index++;
			}
		}

		// Runs before the controller update, so culling uses positions from before this frame's
		// move.
		UpdateMinionModelCull();
		_trainController.Update();

		// ミニオンの量を調節
		int maxNum = GetTrainGhostMaxNum();
		int trainNum = _trainController.GetGameObjectNum();
		if (IsInField() && _spawnGhostCnt > 0 && !IsAngry())
		{
			// The amount is the free room or the queue, whichever is smaller. With max 10, 7 cars
			// and 5 queued, 3 are added at the leader's position and the other 2 are dropped when
			// the queue is cleared. IsInField being true guarantees _ghost is not null here.
			int spawnNum = Math.Min(GetTrainGhostMaxNum() - trainNum, _spawnGhostCnt);
			for (int index = 0; index < spawnNum; index++)
			{
                GameFw.AddMinionsToTrain(this, _ghost.Pos, GameFramework.NewPosition.BEFORE_LEADER_FIRST, PCE2.GhostState.kMergeTrainFly);
			}
			_spawnGhostCnt = 0;
		}
		// trainNum was taken before spawning. Only the first trainNum - maxNum entries are
		// checked, so with 12 cars and max 10 only entries 0 and 1 can be blown out. The leader
		// and exiting ghosts in that range are skipped and not replaced by later entries.
		if (trainNum > maxNum)
		{
			int ignoreNum = trainNum - maxNum;
			for (int i = 0; i < ignoreNum; i++)
			{
				GhostCharacterBase ghost = _trainController.GetGameObjectList()[i] as GhostCharacterBase;
				if (ghost != null && !ghost.StateCtrl.CheckStateAttr(PCE2.GSAtr.Exit) && ghost.GetObjType() != PCE2.Define.ObjType.GhostLeader)
				{
					ghost.StateCtrl.SetNextState(PCE2.GhostState.kBlowOut);
				}
			}
		}
	}


	public override void SetParentFramework(GameFrameworkBase framework)
	{
		base.SetParentFramework(framework);
		_trainController.SetGameFramework(framework);
	}

	public override void Term()
	{
		_trainController.Term();
		// Removes only the first train with the same id. The break is needed because changing the
		// list would invalidate the foreach enumerator.
		List<TrainObject> trainList = GameFw.GetTrainObjectList();
		foreach (TrainObject train in trainList)
		{
			if (train.IsEqualId(this._objId))
			{
				trainList.Remove(train);
				break;
			}
		}
		return;
	}

	public override PCE2.Define.ObjType GetObjType()
	{
		return PCE2.Define.ObjType.Train; 
	}

	public Vector3 GetTerritoryPos()
	{
		Vector3 retPoint = Vector3.zero;
		MapObject mapObj = GameFw.GetCurrentMapObj();
		if (mapObj != null && _ghost != null)
		{
			// Uses integer division. With a width of 28, x is 28*4/16 = 7 when the kPinky bit is
			// set, otherwise 21. With a height of 31, z is 93/8 = 11 when the kAosuke bit is set,
			// otherwise 19. The result is the zero vector when there is no current map or no
			// leader.
			int mapX = (((_ghost.GetColorType() & GhostCharacterBase.ColorType.kPinky) != 0) ? (mapObj.GetMapBlockWidth() * 4) : (mapObj.GetMapBlockWidth() *12)) / 16;

			int mapZ = (((_ghost.GetColorType() & GhostCharacterBase.ColorType.kAosuke) != 0) ? (mapObj.GetMapBlockHeight() * 3) : (mapObj.GetMapBlockHeight() * 5)) / 8;
			retPoint = mapObj.GetPos(new Vector2(mapX, mapZ));
		}
		return retPoint;
	}

	public Vector3 GetLandingPos()
	{
		return _landingPos;
	}

	public void SetLandingPos(Vector3 pos)
	{
		_landingPos = pos;
	}

	public float GetTrainSpeed()
	{
		return _speed;
	}

	public void SetTrainSpeed(float speed)
	{
		_speed = speed;
	}

	public float GetStretchRate()
	{
		return _stretchRate;
	}

	public void SetStretchRate(float rate)
	{
		_stretchRate = rate;
	}

	public GhostCharacterBase.ColorType GetTrainColorType()
	{
		GhostLeaderCharacter ghost = _ghost as GhostLeaderCharacter;
		if (ghost != null)
		{
			return ghost.GetColorType();
		}
		// Also returned when _ghost is null or is not a GhostLeaderCharacter.
		return GhostCharacterBase.ColorType.kAkabei;
	}

	public int GetTrainGhostMaxNum()
	{
		int ret = PlayInfo.IsPowerup() ? TuningGhost._maxIjikeTrainGhostCnt : TuningGhost._maxTrainGhostCnt;
		return ret;
	}

	public GhostTrainCharacterBase GetMergeTargetGhost()
	{
		GameObjectBase ghost = null;

		// Takes the first enabled car in list order, whatever the current direction.
		ghost = _trainController.GetGameObjectList().Find(o => o != null && (o as GhostCharacterBase).IsEnableTrainTraget());

		return ghost as GhostTrainCharacterBase;
	}

	public TrainController GetTrainController()
	{
		return _trainController;
	}

	public GhostLeaderCharacter GetGhostLeader()
	{
		return _ghost as GhostLeaderCharacter;
	}

	public void SetGhostLeader(GhostCharacterBase ghost)
	{
		_ghost = ghost;
	}

	public void SetUpdateForward(bool isForward)
	{
		// Update recomputes _IsForward each frame, so the value set here lasts only until then.
		_IsForward = isForward;
		_trainController.SetUpdateForward(isForward);
	}

	public void AddGhostCharacter(GhostCharacterBase ghost)
	{
		// Uses the same field as SetGhostLeader, but also links the ghost back to this train and
		// enables the controller's updates.
		_ghost = ghost;
		_ghost.SetParentTrainObject(this);
		_trainController.SetUpdate(true);
	}

	public bool HasSameGhost(GhostCharacterBase ghost)
	{
		if (_ghost != null)
		{
			return _ghost.IsEqual(ghost);
		}
		return false;
	}

	public bool IsTrainChaseMode()
	{
		return _isTrainChaseMode;
	}

	public void SetTrainChaseMode(bool flag)
	{
		_isTrainChaseMode = flag;
	}

	public bool IsAngry(bool isMove = false)
	{
		bool isRunning = _angryCnt.IsRunning();
		// With isMove true, the train counts as not angry during the first _angryGhostStopTime
		// ticks. For a stop time of 60 at tick 30, IsAngry() is true and IsAngry(true) is false,
		// so IsToAngry returns true.
		if (isMove && isRunning && GetAngryProgressTime() < TuningGhost._angryGhostStopTime)
		{
			isRunning = false;
		}
		return isRunning;
	}
	public bool IsToAngry()
	{
		bool isToAngry = IsAngry() && !(IsAngry(true));
		return isToAngry;
	}

	public int GetAngryProgressTime()
	{
		// Returns -1 when the timer is stopped.
		if (_angryCnt.IsStop())
		{
			return -1;
		}

		return _angryCnt.GetTime();
	}

	public Vector3 GetAngryStartPos()
	{
		return _angryPos;
	}

	public bool IsInField()
	{
		bool isInField = false;
		if (_ghost != null)
		{
			isInField = _ghost.StateCtrl.CheckStateAttr(PCE2.GSAtr.InField);
		}
		return isInField;
	}

	public bool IsInNest()
	{
		// True when every enabled ghost is in the nest or leaving it by flight. An empty train
		// also counts as in the nest.
		bool isInNest = true;
		foreach(GhostTrainCharacterBase element in _trainController.GetGameObjectList())
		{
			if (element.IsEnableTrainTraget() &&
				!element.StateCtrl.CheckStateAttr(PCE2.GSAtr.InNest) && element.CurrState != PCE2.GhostState.kGetOutNestFly)
			{
				isInNest = false;
				break;
			}
		}

		return isInNest;
	}

	public int GetTrainGhostNum()
	{
		int num = _trainController.GetGameObjectNum() + _spawnGhostCnt;
		return num;
	}

	public int GetEatableGhostNum()
	{
		int num = _trainController.GetGameObjectList().FindAll(o => (o as GhostCharacterBase).IsEatable(true)).Count;

		return num;
	}

	public GhostCharacterBase GetEatableHeadGhost()
	{
		GameObjectBase ghost = null;
		// The head is the first match in list order when moving forward and the last match when
		// reversed; GetHeadGhost, GetTailGhost and GetTopPriorityInNest follow the same rule.
		if (_IsForward)
		{
			ghost = _trainController.GetGameObjectList().Find(o => (o as GhostCharacterBase).IsEatable(true));
		}
		else
		{
			ghost = _trainController.GetGameObjectList().FindLast(o => (o as GhostCharacterBase).IsEatable(true));
		}
		return ghost as GhostCharacterBase;
	}

	public GhostTrainCharacterBase GetHeadGhost()
	{
		GameObjectBase ghost = null;
		if (_IsForward)
		{
			ghost = _trainController.GetGameObjectList().Find(o => (o as GhostTrainCharacterBase).IsEnableTrainTraget());
		}
		else
		{
			ghost = _trainController.GetGameObjectList().FindLast(o => (o as GhostTrainCharacterBase).IsEnableTrainTraget());
		}
		return ghost as GhostTrainCharacterBase;
	}

	public GhostTrainCharacterBase GetTailGhost()
	{
		GameObjectBase ghost = null;
		if (_IsForward)
		{
			ghost = _trainController.GetGameObjectList().FindLast(o => (o as GhostTrainCharacterBase).IsEnableTrainTraget());
		}
		else
		{
			ghost = _trainController.GetGameObjectList().Find(o => (o as GhostTrainCharacterBase).IsEnableTrainTraget());
		}
		return ghost as GhostTrainCharacterBase;
	}

	public GhostTrainCharacterBase GetTopPriorityInNest()
	{
		GameObjectBase ghost = null;
		if (_IsForward)
		{
			ghost = _trainController.GetGameObjectList().Find(o => (o as GhostTrainCharacterBase).CurrState == PCE2.GhostState.kNestLoop);
		}
		else
		{
			ghost = _trainController.GetGameObjectList().FindLast(o => (o as GhostTrainCharacterBase).CurrState == PCE2.GhostState.kNestLoop);
		}
		return ghost as GhostTrainCharacterBase;
	}

	public float GetTrainLength()
	{
		return _length;
	}

	public void AddTrainLength(float length)
	{
		_length += length;
	}

	public float GetTrainLengthEndToEnd()
	{
		// Straight-line distance from head to tail, unlike GetTrainLength, which sums the gaps
		// between cars. Returns 0 when there is no enabled car.
		GhostTrainCharacterBase ghostHead = GetHeadGhost();
		GhostTrainCharacterBase ghostTail = GetTailGhost();
		if (ghostHead != null && ghostTail != null)
		{
		return (ghostHead.Pos - ghostTail.Pos).magnitude;
	}
		return 0;
	}

	public float GetEatSpeedDownRate()
	{
		return _eatSpeedDownRate;
	}

	public void AddEatSpeedDownRate(float rate)
	{
		// Subtracts and clamps at zero: 1.0 minus 0.3 twice gives 0.4, and a further 0.5 gives 0.
		_eatSpeedDownRate = Mathf.Max(0.0f, _eatSpeedDownRate - rate);
	}

	public bool IsEnableSerialEat3DSp()
	{
		int trainNum = _trainController.GetGameObjectNum();
		// Requires at most one eatable train in the framework and at least the tuned car count for
		// this map's train number.
		if (GameFw.GetEatableTrainNum() <= 1 &&
			trainNum >= TuningGhost.GetTrainGhostNumForSerialEatSpecial(PlayInfo.GetTuningParamMap().GetTrainNum()))
		{
			return true;
		}
		return false;
	}

	// 位置からミニオンのカリングを決める: 前に見えている車両と半分以上重なるミニオンは描画しない
	private void UpdateMinionModelCull()
	{
		// Each car is compared with the last car left visible, not with its direct neighbour. With
		// spacing 1.0, minions closer than 0.5 to that car are hidden. Cars that are not
		// MinionsCharacter and the first car are always shown.
		GhostTrainCharacterBase shown = null;
		foreach (GameObjectBase obj in _trainController.GetGameObjectList())
		{
			GhostTrainCharacterBase element = obj as GhostTrainCharacterBase;
			if (element == null) { continue; }
			bool cull = shown != null && element is MinionsCharacter
				&& (element.Pos - shown.Pos).magnitude < element.GetBetweenGhostDist() * 0.5f;
			element.SetCullModel(cull);
			if (!cull) { shown = element; }
		}
	}

	public int Notify(PCE2.NotifyMessage msg, int param = 0)
	{
		foreach (GameObjectBase element in _trainController.GetGameObjectList())
		{
			GhostCharacterBase element2 = element as GhostCharacterBase;
			if (element2 != null)
			{
				element2.Notify(msg, param);
			}
		}

		// Every ghost is notified, and the result is always 1.
		return 1;
	}

	public void SetupModel()
	{
		foreach(GameObjectBase element in _trainController.GetGameObjectList())
		{
			CharacterObject element2 = element as CharacterObject;
			if (element2 != null)
			{
				element2.SetupModel();
			}
		}
	}

	public void ReleaseModel()
	{
		_trainController.ReleaseModel();
	}


	public void ExecDeleteObject()
	{
		_trainController.ExecDeleteObject();
	}

	public void HitPacman()
	{
		int resetTime = Tuning._AngryCountResetTime;
		int intervalTime = Tuning._AngryCountIntervalTime;
		// Suppose reset time is 300, interval is 30, the angry hit count is 3, and hits come at
		// 1000, 1100 and 1200 after a StopAngry. The gap of 1000 exceeds 300, so the count
		// restarts at 1. The two gaps of 100 then raise it to 3, which makes the train angry. Gaps
		// of 30 or less only raise the short count, and 6 of those in a row also make it angry.
		uint time = (uint)(PlayInfo.GetProgressTime());
		if (time - _lastHitTime > resetTime)
		{
			_hitCount = 1;
			_hitCountShort = 0;
		}
		else if (time - _lastHitTime > intervalTime)
		{
			_hitCount++;
			_hitCountShort = 0;
		}
		else
		{
			_hitCountShort++;
		}
		SetTrainChaseMode(true);

		if (_hitCount >= Mathf.Abs(TuningGhost._angryTrainHitCount) || _hitCountShort >= 6)
		{
			ToAngry();
		}

		// Saved after the anger check, so each gap is measured from the previous hit.
		_lastHitTime = time;

		GhostLeaderCharacter leader = GetGhostLeader();
		if (leader != null)
		{
            if (!PlayInfo.IsPowerup())
            {
                if(leader.Model != null)
                {
					// Hit counts 1, 2 and 3 or more map to the first three counter effects. The
					// effect is shown only when there is no power-up and the leader has a model.
					Effect.EffectID eid = Effect.EffectID.PacHitCounter_Count1 + (Mathf.Clamp(_hitCount-1,0,2));
					Transform root = leader.Model.GetEffectPivot();
					if(root == null){ root = leader.Model.Model.transform; }

                    GameFramework.Instance.EffectGenerator.CreateEffect(eid,
                                                                    root);
                }
            }
		}

	}

	/// <summary>
	/// Moves every ghost to kToAngry and starts the timer for angryGhostTime ticks, or for the play
	/// timer's current time when isForceKill is set. isForce skips the sound and the shortening of
	/// other trains. A leader is required because its position is recorded.
	/// </summary>
	public void ToAngry(bool isForce = false, bool isForceKill = false)
	{
		foreach (GameObjectBase element in _trainController.GetGameObjectList())
		{
			GhostCharacterBase ghost = element as GhostCharacterBase;
			if (ghost != null)
			{
				ghost.StateCtrl.SetNextState(PCE2.GhostState.kToAngry);
			}
		}
		int liveTime = PlayInfo.GetTuningParamMap().angryGhostTime;
		if (isForceKill)
		{
			liveTime = PlayInfo.GetTimer().GetTime();
		}
		_angryCnt.InitCountUp(liveTime, true);
		_angryTime = (uint)(PlayInfo.GetProgressTime());
		_angryPos = GetGhostLeader().Pos;
		PlayInfo.ScoreMng.NotifyGhostAngry();
		if (!isForce)
		{
			PacmanCharacter pacman = GameFw.GetCurrentPacmanChara();
			if (pacman != null)
			{
				pacman.PlayAngryGhostSE();
			}
			GameFw.ShorteningOtherTrainAngryTime(this);
		}

		QuestController.NotifyMakeGhostAngry();
	}

	public void StopAngry()
	{
		// Clearing _lastHitTime makes the next HitPacman measure its gap from zero.
		_angryCnt.Stop();
		_hitCount = 0;
		_hitCountShort = 0;
		_lastHitTime = 0;
	}

	public void ShorteningAngryTime(float rate)
	{
		if (IsAngry())
		{
			int currTime = _angryCnt.GetTime();
			// New target is current + remaining * rate, but no lower than the stop time + 2. With
			// target 600, elapsed 200 and rate 0.5, the new target is 400. SetTime then restores
			// the elapsed 200 that InitCountUp reset.
			int newTime = (int)(Mathf.Max((_angryCnt.GetTargetTime() - currTime) * rate + currTime, TuningGhost._angryGhostStopTime + 2.0f));
			_angryCnt.InitCountUp(newTime, true);
			_angryCnt.SetTime(currTime);
		}
	}

	public PCE2.NotifyMessage NotifySerialEat()
	{
		// 特殊演出条件は、トレイン内のゴースト数で判定
		PCE2.NotifyMessage normalMsg = PCE2.NotifyMessage.SerialEat2D;
		PCE2.NotifyMessage cameraMsg = PCE2.NotifyMessage.SerialEat2D;
		int ghostCountEaten = 0;
		int trainNum = _trainController.GetGameObjectNum();
		bool isSpSerialEat = false;
		bool isNormalSerialEat = false;

		// The 3DSp check comes first, then the 3D car-count threshold. If neither applies, the 2D
		// message is sent and the serial-eat helper is not started.
		if(IsEnableSerialEat3DSp())
		{
			isSpSerialEat = true;
			isNormalSerialEat = true;
			normalMsg = PCE2.NotifyMessage.SerialEat3DSp;
			cameraMsg = PCE2.NotifyMessage.SerialEat3DSp;
			GameFw.SetSerialEatId(true);
			GameFw.Notify(GameFramework.NotifyLabel.SERIAL_EAT_3DSP_START);
		}
		else if (trainNum >= TuningGhost._ijikeTrainGhostNumForAutoEatNormalCamera)
		{
			isNormalSerialEat = true;
			normalMsg = PCE2.NotifyMessage.SerialEat3D;
			cameraMsg = PCE2.NotifyMessage.SerialEat3D;
			GameFw.SetSerialEatId(false);
			GameFw.Notify(GameFramework.NotifyLabel.SERIAL_EAT_3D_START);
		}

		foreach (GameObjectBase element in _trainController.GetGameObjectList())
		{
			GhostCharacterBase ghost = element as GhostCharacterBase;
			// The leader is excluded; every other eatable ghost gets the chosen message with count
			// 0.
			if (ghost != null && ghost != _ghost && ghost.IsEatable(true))
			{
				ghost.Notify(normalMsg, ghostCountEaten);
			}
		}
		PacmanCharacter chara = GameFw.GetCurrentPacmanChara();
		if (chara != null )
		{
			chara.Notify(cameraMsg, ghostCountEaten);
			chara.SetSerialEatTgtTrain(this);
		}

		if (isSpSerialEat)
		{
			GameFw.GetSerialEatUtil().StartSpSerialEat(this);
		}
		else if(isNormalSerialEat)
		{
			GameFw.GetSerialEatUtil().StartNormalSerialEat(this);
		}
		_eatSpeedDownRate = 1.0f;

		return cameraMsg;
	}

	public void NotifySerialEatMergeGhost(PCE2.NotifyMessage msg)
	{
		foreach (GameObjectBase element in _trainController.GetGameObjectList())
		{
			GhostCharacterBase ghost = element as GhostCharacterBase;
			if (ghost != null && ghost != _ghost && ghost.StateCtrl.CheckStateAttr(PCE2.GSAtr.Merge))
			{
				// Merging ghosts are told Eaten with 3 for 3DSp, 2 for 3D, and 1 otherwise.
				ghost.Notify(PCE2.NotifyMessage.Eaten, (msg == PCE2.NotifyMessage.SerialEat3DSp) ? 3 : ((msg == PCE2.NotifyMessage.SerialEat3D) ? 2 : 1));
			}
		}
	}

	public void AddSpawnMinions(int num)
	{
		// Only free room is queued, and the rest is reported. With max 10, 8 cars, 1 already
		// queued and num 3, 1 is queued and 2 are reported.
		int actualSpawnNum = Math.Min(num, GetTrainGhostMaxNum() - GetTrainGhostNum());
		if (actualSpawnNum > 0)
		{
			_spawnGhostCnt = Math.Max(0, _spawnGhostCnt + actualSpawnNum);
		}
		int overNum = num - actualSpawnNum;
		if (overNum > 0)
		{
			PlayInfo.ScoreMng.NotifyMinionCapacityOver(overNum);
		}
	}

	public void CheckTrainHeadHitMove(GhostTrainCharacterBase headGhost)
	{
		// Nothing happens while the head's hit is disabled. Every enabled car within hit range of
		// the head, the head included, is marked.
		if (!headGhost.Hit.IsEnable())
		{
			return;
		}
		foreach (GhostTrainCharacterBase element in _trainController.GetGameObjectList())
		{
			if (element.IsEnableTrainTraget())
			{
				if((headGhost.Pos - element.Pos).magnitude < TuningGhost._hitRangePacGhost)
				{
					element.SetTrainHeadHitMove(true);
				}
			}
		}
	}

	public PCE2.CountTimer NestCnt
	{
		get { return _nestCnt; }
	}
	public PCE2.CountTimer FlyCnt
	{
		get { return _flyCnt; }
	}
	public PCE2.CountTimer GetOutFlyCnt
	{
		get { return _getOutFlyCnt; }
	}
	public bool IsEatedPacman 
	{
		get { return _eatedCnt.IsRunning(); }
		// Setting true restarts a 120-tick countdown and setting false stops it; the getter
		// reports whether it is still counting.
		set
		{
			if (value)
			{
				_eatedCnt.InitCountDown(120, true);
			}
			else
			{
				_eatedCnt.Stop();
			}
		}
	}

	protected GameFramework GameFw
	{
		get { return (GameFramework)_parentFramework; }
	}
	protected GamePlayInfo PlayInfo
	{
		get
		{
			// The value is cached on first use and never refreshed, so the parent framework must
			// already be set.
			if(_playInfo == null)
			{
				_playInfo = ((GameFramework)_parentFramework).GetGamePlayInfo();
			}
			return _playInfo;
		}
	}
	protected GameTuningParam Tuning
	{
		get
		{
			if(_tuningParam == null)
			{
				_tuningParam = Framework.Instance.GetGameTuningParam();
			}
			return _tuningParam;
		}
	}
	protected GameTuningParamGhost TuningGhost
	{
		get
		{
			if(_tuningParamGhost == null)
			{
				_tuningParamGhost = PlayInfo.GetTuningParamGhost();
			}
			return _tuningParamGhost;
		}
	}
}
