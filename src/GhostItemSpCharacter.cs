/*
 * Item ghost variant that reads its own tuning and moves at a fixed fraction of Pac-Man's speed.
 * Unlike its parent, GetSpeed skips the distance slowdown, the corner slowdown and the dead-end
 * stop, and GetTarget always uses Pac-Man's current position.
 */
using UnityEngine;
using PCE2;
using CharacterModel = PCE2.CharacterModel;


public class GhostItemSpCharacter : GhostItemCharacter
{
	public GhostItemSpCharacter(int id) : base(id)
	{
	}
	~GhostItemSpCharacter()
	{
	}
	// モデルタイプ
	protected override CharacterModel.ModelList GetModelType(){ return CharacterModel.ModelList.Midori; }
	// Modelと接続する場合に用意する
	public override void SetupModel()
	{
		CharacterModelBase model = CharacterModelManager.Instance.Register<ItemModel>(_objId, CharacterModel.ModelList.ItemGhost, this);
		_model = model;
		ItemModel itemModel = _model as ItemModel;
		// Fruit uses _fruitIdx; every other item type shows a power cookie.
		if(_itemType == ItemType.kFruit){
			itemModel.SetFruits((CharacterModel.FruitsList)_fruitIdx);
		}else{
			itemModel.SetPCookie();
		}
	}
	// ターゲットポジション
	protected override Vector3 GetTarget()
	{
		// Returns the origin, not its own position, when there is no Pac-Man.
		Vector3 targetPos = new Vector3();
		var pac = Pacman;
		if(pac == null){
			return targetPos;
		}
		Vector3 pacPos = pac.Pos;	// 着地場所はあてにならないから
		if(Mathf.Abs(pacPos.x - _Pos.x) + Mathf.Abs(pacPos.y - _Pos.y) < Tuning._trainIjikeEscapeDistanace){
			targetPos = _Pos + (_Pos - pac.Pos);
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
	protected override float GetSpeed(float speed)
	{
		var pac = Pacman;
		if(pac == null){
			return speed;
		}
		GameTuningParamItemGhost param = PlayInfo.GetTuningParamSpItemGhost();
		if(param == null){
			return speed;
		}
		// For example, Pac-Man at speed 2 with a base rate of 0.8 gives 1.6; no map or turn checks
		// apply.
		speed = pac.Speed * param._ItemGhostSpeedRateBase;
		return speed;
	}
	// 通常状態として食べられたときの反応
	protected override bool Eaten(bool serial = false)
	{
		// Same eat handling as the parent: true when the map is not eatable; otherwise the item is
		// handed over, the ghost deleted and false returned.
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
