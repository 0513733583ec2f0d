/*
 * Ghost that carries a fruit or power cookie and runs from Pac-Man; eating it hands the item to
 * Pac-Man and deletes the ghost. The constructor wires a three-state table and starts in kNormal,
 * and the inherited train, nest, colour and eat-count members answer with neutral constants. Each
 * frame, UpdateTargetPos aims away from Pac-Man when he is close, SelectTurnDirection takes the
 * open direction nearest that target, and UpdateSpeed derives speed from Pac-Man's own speed,
 * reduced with distance travelled and near corners. The base Move feeds AddMoveDistance, which
 * drives that distance-based slowdown.
 */
using UnityEngine;
using System.Collections.Generic;
using PCE2;
using CharacterModel = PCE2.CharacterModel;
using Define = PCE2.Define;


public class GhostItemCharacter : GhostCharacterBase
{
	public enum ItemType
	{
		kNone = -1,
		kFruit = 0,
		kPow,
		kSpPow,
		kMax,
	}
	protected int _fruitIdx = 0;
	protected ItemType _itemType = ItemType.kNone;
	protected float _moveDistance = 0.0f;
	private PCE2.CountTimer _speedChangeCnt = new PCE2.CountTimer(true);
	
	public GhostItemCharacter(int id) : base(id)
	{
		_ghostStateController = new GhostStateController(typeof(StateGhostBase));
		_ghostStateController.SetupStateTable(_StateTable, false);
		_ghostStateController.SetNextState(PCE2.GhostState.kNormal);
		_ghostStateController.SetCharacter(this);
	}

	/// <summary>
	/// Only kNormal carries attributes (eat check, in field, freeze, normal); the destruction and
	/// game-end states have none, so IsEatable and FreezeByEat do nothing there.
	/// </summary>
	private static readonly PCE2.GhostStatePair[] _StateTable = new PCE2.GhostStatePair[]
	{
		new PCE2.GhostStatePair(PCE2.GhostState.kNormal,	new PCE2.GhostStateParam(typeof(StateGhostNormalItem),		GSAtr.EatCheck|GSAtr.InField|GSAtr.Freeze|GSAtr.Normal)),
		new PCE2.GhostStatePair(PCE2.GhostState.kDestruction,	new PCE2.GhostStateParam(typeof(StateGhostBossDestruction),	GSAtr.None)),
		new PCE2.GhostStatePair(PCE2.GhostState.kGameEnd,	new PCE2.GhostStateParam(typeof(StateGhostGameEnd),		GSAtr.None)),
	};

	~GhostItemCharacter()
	{
	}

	// モデルタイプ	
	protected override CharacterModel.ModelList GetModelType(){ return CharacterModel.ModelList.Midori; }
	public override Define.ObjType GetObjType(){ return Define.ObjType.MoveItem; }
	public override void SetParentTrainObject(TrainObject trainObj)
	{
	}
	public override TrainObject GetParentTrainObject()
	{
		return null;
	}
	public override void SetTrainTargetPos(Vector3 targetPos, int index, bool isHead = false)
	{
	}
	public override bool IsEnableTrainTraget()
	{
		return false;
	}
	public override int GetTrainIndex()
	{
		return 0;
	}
	public override Vector3 GetTrainTargetPos()
	{
		return Vector3.zero;
	}
	public override bool IsTrainHead()
	{
		return false;
	}
	public override float GetHitPacmanSpeedRate()
	{
		return 0.0f;
	}
	public override float GetHitPacmanBrakeRate()
	{
		return 0.0f;
	}
	public override GhostCharacterBase.ColorType GetColorType()
	{
		return GhostCharacterBase.ColorType.kNothing;
	}
	public override GhostCharacterBase.CauseNest GetCauseOfNest()
	{
		return GhostCharacterBase.CauseNest.kStart;
	}
	public override int GetEatenCnt()
	{
		return 0;
	}
	public override void SetEatenCnt(int cnt = 0)
	{
	}
	// 家
	public override Vector3 GetHomePos()
	{
		Vector3 homePos = Vector3.zero;
		var mapObj = GetCurrentMapObj();
		if(mapObj != null){
			// Home is the map's fruit block, or the origin when no map is loaded.
			homePos = mapObj.GetPos(mapObj.GetFruitBlockPos());
		}
		return homePos;
	}
	// 縄張り
	public override Vector3 GetTerritoryPos()
	{
		// Always the origin, so the territory branch of GetTarget aims at the origin.
		Vector3 homePos = Vector3.zero;
		return homePos;
	}
	// 飛行機の着陸場所
	public override Vector3 GetLandingPos()
	{
		return Vector3.zero;
	}
	public override void SetLandingPos(Vector3 pos)
	{
	}
	//---------------- 状態に依存する情報取得系
	public override bool IsEnableTurnReverse()
	{
		bool isEnable = false;
		return isEnable;
	}
	public override bool IsEnableHitCheck()
	{
		bool isEnable = StateCtrl.CheckStateAttr(GSAtr.HitCheck);
		return isEnable;
	}
	public override bool IsEatable(bool expect = true)
	{
		// True in a state with EatCheck; when expect is set, EatCand also counts.
		bool isEat = (StateCtrl.CheckStateAttr(GSAtr.EatCheck) || (expect? StateCtrl.CheckStateAttr(GSAtr.EatCand): false));
		return isEat;
	}
	public override bool IsEnableEatPacman()
	{
		bool isEat = false;
		return isEat;
	}
	public override void AddMoveDistance(float distance)
	{
		// Accumulated from each successful step of the base Move and read by GetSpeed for the
		// slowdown over distance.
		_moveDistance += distance;
	}
	public override void ResetMoveDistance()
	{
		_moveDistance = 0.0f;
	}
	// 特殊な動きをする場合はこれを拡張する
	public override float UpdateSpeed()
	{
		// 初期化
		Speed = 0.0f;
		//-------- 速度取得
		Speed = GetSpeed(Speed);
		Speed *= PlayInfo.GetGhostSpeedMultiple();
		// Ticked after GetSpeed has read it, so a countdown restarted in GetSpeed is read before
		// its first tick.
		_speedChangeCnt.Update(1);
		
		return Speed;
	}
	// 目標座標を設定
	public override Vector3 UpdateTargetPos()
	{
		Vector3 targetPos = GetTarget();
		return targetPos;
	}
	// 角を曲がる場合は拡張する=
	public override Direction.DIR SelectTurnDirection(List<Direction.DIR> dirs, Vector3 targetPos)
	{
		// Starts from the current direction, so an empty candidate list or a missing map keeps it.
		// Otherwise it picks the candidate whose next position is nearest the target, with
		// distances adjusted for warp.
		Direction.DIR dir = _currDir;
		var mapObj = GetCurrentMapObj();
		if(mapObj == null){
			return dir;
		}
		float distance = float.MaxValue;
		foreach(var cand in dirs){
			Vector3 candPos = GetOffsetPos(cand);
			Vector3 target = candPos - targetPos;
			mapObj.CheckDistanceWarp(ref target);
			float candDistance = target.magnitude;
			if(candDistance < distance){
				dir = cand;
				distance = candDistance;
			}
		}
		return dir;
	}
	public override bool CheckEnableMove(Direction.DIR dir)
	{
		return true;
	}
	// 曲がれる方向をチェックする
	public override TurnCheck.CheckType GetTurnDirCheckType()
	{
		TurnCheck.CheckType type = TurnCheck.CheckType.None;
		return type;
	}
	// Modelと接続する場合に用意する
	public override void SetupModel()
	{
		// Registers an ItemModel. Fruit passes _fruitIdx as the fruit type, and every other item
		// type, including kSpPow and kNone, shows as a power cookie.
		CharacterModelBase model = CharacterModelManager.Instance.Register<ItemModel>(_objId, CharacterModel.ModelList.ItemGhost, this);
		_model = model;
		ItemModel itemModel = _model as ItemModel;
		if(itemModel != null){
			if(_itemType == ItemType.kFruit){
				itemModel.SetFruits((CharacterModel.FruitsList)_fruitIdx);
			}else{
				itemModel.SetPCookie();
			}
		}
	}
	protected override void StorePosToModel()
	{
		base.StorePosToModel();
	}
	public override int Notify(PCE2.NotifyMessage msg, int param)
	{
		int ret = 0;
		switch(msg){
		case NotifyMessage.Eaten:
			// Returns 1 when Eaten reports that the item was not taken because the map is not
			// eatable, and 0 once it has been eaten.
			ret = Eaten(param > 0)? 1: 0;
			break;
		case NotifyMessage.Destruction:
			StateCtrl.SetNextState(PCE2.GhostState.kDestruction);
			break;
		case NotifyMessage.GameEnd:
			StateCtrl.SetNextState(PCE2.GhostState.kGameEnd);
			break;
		case NotifyMessage.MoveSameMap:
			// Moving to any map, the same one or another, removes the item ghost.
			RequestDelete();
			break;
		case NotifyMessage.MoveOtherMap:
			RequestDelete();
			break;
		default:
			break;
		}
		return ret;
	}
	public override void Term()
	{
		base.Term();
	}
	// unique
	public ItemType GetItemType()
	{
		return _itemType;
	}
	public void SetItemType(ItemType itemType)
	{
		_itemType = itemType;
	}
	public void SetFruitIndex(int fruitIdx)
	{
		_fruitIdx = fruitIdx;
	}
	protected virtual Vector3 GetTarget()
	{
		Vector3 targetPos = Pos;
		var pac = Pacman;
		if(pac == null){
			return targetPos;
		}
		// While Pac-Man is jumping, his landing point is used instead of his current position.
		Vector3 pacPos = pac.IsJumping()? pac.LandingPos: pac.Pos;
		// Within the escape distance (Manhattan, XY only), the target is the point mirrored away
		// from Pac-Man: self (5,5) and Pac-Man (3,5) give (7,5). Otherwise the target is twice the
		// territory position, and both inner branches give that same point.
		if(Mathf.Abs(pacPos.x - _Pos.x) + Mathf.Abs(pacPos.y - _Pos.y) < Tuning._trainIjikeEscapeDistanace){
			targetPos = _Pos + (_Pos - pacPos);
		}else{
			Vector3 territoryPos = GetTerritoryPos()*2;
			if(Mathf.Abs(territoryPos.x - _Pos.x) + Mathf.Abs(territoryPos.y - _Pos.y) < Tuning._trainIjikeEscapeDistanace){
				targetPos = _Pos + (territoryPos - _Pos);
			}else{
				targetPos = territoryPos;
			}
		}
		return targetPos;
	}
	protected virtual float GetSpeed(float speed)
	{
		var pac = Pacman;
		if(pac == null){
			return speed;
		}
		GameTuningParamItemGhost param = PlayInfo.GetTuningParamItemGhost();
		if(param == null){
			return speed;
		}
		var mapObj = GetCurrentMapObj();
		if(mapObj == null){
			return speed;
		}
		Vector3 pacPos = pac.IsJumping()? pac.LandingPos: pac.Pos;
		// The base speed is Pac-Man's own speed; coming within the change distance restarts the
		// slowdown countdown.
		speed = pac.Speed;
		if((pacPos - Pos).magnitude < param._ItemGhostSpeedChangeDistance){
			_speedChangeCnt.InitCountDown((int)param._ItemGhostSpeedChangeTime, true);
		}
		float start = param._ItemGhostSpeedDownMoveDistanceStart;
		float end = param._ItemGhostSpeedDownMoveDistanceEnd;
		// Past the start distance, speed falls linearly toward the minimum multiple. With start
		// 10, end 30 and 20 moved, t = 10/20 = 0.5, so a minimum of 0.5 gives a factor of 0.75. If
		// end is not above start, end itself is the range, and a range below 1 counts as 1.
		float distance = _moveDistance - start;
		if(distance > 0.0f){
			float range = end > start? end-start: end;
			float t = Mathf.Clamp01(distance / Mathf.Max(1.0f, range));
			speed *= Mathf.Lerp(1.0f, param._ItemGhostSpeedDownMultipleMin, t);
		}
		List<Direction.DIR> dirs;
		List<MapBlockParam> param2;
		bool isCheckDeath = TurnCheck.GetCanTurnDirs(out dirs, out param2, mapObj, Pos, speed, CurrDir, MapParam.Attr.kGhostCanWalk, true, false);
		// If no direction is open at this speed, the ghost stops and its direction is cleared.
		if(!isCheckDeath){
			speed = 0.0f;
			_currDir = Direction.DIR.NOTHING;
		}else if(_speedChangeCnt.IsRunning() || dirs.Count <= 2){			// 角を曲がるか、曲がり角にいる場合は減速
			// Cosine blend between the base and near rates: when GetTime equals the change time
			// the factor is cos 0 = 1, giving the near rate; at GetTime 0 it is cos(π/2) = 0,
			// giving the base rate.
			float ret = Mathf.Cos(Mathf.Clamp01(1.0f-_speedChangeCnt.GetTime()/param._ItemGhostSpeedChangeTime) * Mathf.PI*0.5f);
			float changeSpeed = (param._ItemGhostSpeedRateNear - param._ItemGhostSpeedRateBase) * ret + param._ItemGhostSpeedRateBase;
			speed *= changeSpeed;
		}
		param2.Clear();
		return speed;
	}
	// 通常状態として食べられたときの反応
	protected virtual bool Eaten(bool serial = false)
	{
		// If the map is not eatable, nothing changes and true is returned. Otherwise the fruit
		// block's food is cleared, the item goes to Pac-Man (kSpPow and kNone give nothing here),
		// the ghost is deleted and the quest system is notified.
		var mapObj = GameFw.GetCurrentMapObj();
		if(mapObj != null){
			if(!mapObj.Eatable){
				// 未食べ
				return true;
			}
			var param = mapObj.GetBlockParam(mapObj.GetFruitBlockPos());
			if(param != null){
				param.CheckEatEsa(MapParam.EatEsaKind.kAll, true);
			}
		}
		switch(_itemType){
		case ItemType.kPow:		Pacman.EatPowerCookie(Pos); break;
		case ItemType.kFruit:	Pacman.EatFruits(Pos, true); break;
		default: break;
		}
		RequestDelete();
		// クエストシステムに通知
		QuestController.NotifyEatItemGhost();
		return false;
	}
}
