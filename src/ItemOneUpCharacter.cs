/*
 * Turns a Pacman model into an extra-life item whose behaviour runs through an ItemStateController
 * built from _StateTable and started in kAppear. The states reach back to this object:
 * StateItemAppear stores its spotlight effect id in SpotLightGenId, and StateItemNormal cycles
 * AnimPattern, which StorePosToModel passes to the model along with a fixed scale and tilt. Notify
 * turns game messages into state changes and stops the spotlight when the item leaves play, while
 * Eaten pays out only if the current state carries EatCheck.
 */
using UnityEngine;

public class ItemOneUpCharacter : ItemCharacterBase
{
	public ItemOneUpCharacter(int id) : base(id)
	{
		// The controller's constructor loads the kNone default, and _StateTable is merged over it
		// next; the table must be in place before SetNextState, which ignores states missing from
		// it.
		_stateController = new ItemStateController(typeof(StateItemBase));
		_stateController.SetupStateTable(_StateTable);
		_stateController.SetNextState(PCE2.ItemState.kAppear);
		// CharaObj in every item state resolves through this reference.
		_stateController.SetCharacter(this);
		SpotLightGenId = null;
	}

	~ItemOneUpCharacter() {	}

	public override PCE2.Define.ObjType GetObjType() { return PCE2.Define.ObjType.OneUp; }

	public override void Update() { base.Update(); }

	public override void Term() { base.Term(); }

	public override void SetupModel()
	{
		var modelBase = Singleton<CharacterModelManager>.Instance.Register<PacmanModel>(_objId, 
				PCE2.CharacterModel.ModelList.Pacman, this, 0, 0);
		_model = modelBase;

		_model.SetMode(PCE2.CharacterModel.CharaMode.Mode3D);
		_model.SetMode(PCE2.CharacterModel.CharaMode.Mode2D);
	}

	protected override void StorePosToModel()
	{
		base.StorePosToModel();

		if (_model == null) { return; }

		ModelScale = Vector3.one * 0.6f;

		var rot = new Vector3(GameFramework.Instance.GetSlantCharaRotX(), 0.0f, 0.0f);

		// アニメーションパターン
		var pacmanModel = _model as PacmanModel;
		if (pacmanModel != null)
		{
			pacmanModel.SetWalkPattern(AnimPattern);
			// The skin named bf replaces the framework's slant angle with a fixed 60 degree X
			// tilt.
			if (pacmanModel.GetSkinName() == "bf") { rot.x = 60.0f; }
		}

		_model.SetRotationEuler(rot);
	}

	// 状態定義テーブル
	static readonly PCE2.ItemStatePair[] _StateTable = new[]
	{
		new PCE2.ItemStatePair(PCE2.ItemState.kNormal,		new PCE2.ItemStateParam(typeof(StateItemNormal),	PCE2.ISAtr.EatCheck | PCE2.ISAtr.Normal)),
		new PCE2.ItemStatePair(PCE2.ItemState.kAppear,		new PCE2.ItemStateParam(typeof(StateItemAppear),	PCE2.ISAtr.EatCheck)),
		new PCE2.ItemStatePair(PCE2.ItemState.kBlowOut,		new PCE2.ItemStateParam(typeof(StateItemBlowOut),	PCE2.ISAtr.Exit)),
		new PCE2.ItemStatePair(PCE2.ItemState.kGameWait,	new PCE2.ItemStateParam(typeof(StateItemGameWait),	PCE2.ISAtr.None)),
		new PCE2.ItemStatePair(PCE2.ItemState.kGameEnd,		new PCE2.ItemStateParam(typeof(StateItemGameEnd),	PCE2.ISAtr.None)),
	};

	/// <summary>
	/// Starts at 1, and StateItemNormal keeps it in 0..2 by stepping it modulo 3.
	/// </summary>
	private int _animPattern = 1;

	public int AnimPattern { get { return _animPattern; } set { _animPattern = value; } }

	public bool IsBoss { get; set; }
	public int AppearNumber { get; set; }
	public int? SpotLightGenId { get; set; }

	/// <summary>
	/// Always returns 0. For Eaten, the spotlight is stopped even when Eaten() returns early
	/// because the state lacks EatCheck, and unlisted messages change nothing.
	/// </summary>
	public override int Notify(PCE2.NotifyMessage msg, int param)
	{
		int result = 0;
		bool removeSpotLight = false;

		switch (msg)
		{
			case PCE2.NotifyMessage.Eaten:		Eaten();									removeSpotLight = true; break;
			case PCE2.NotifyMessage.MoveSameMap:	StateCtrl.SetNextState(PCE2.ItemState.kBlowOut);	removeSpotLight = true; break;
			case PCE2.NotifyMessage.MoveOtherMap:	StateCtrl.SetNextState(PCE2.ItemState.kBlowOut);	removeSpotLight = true; break;
			case PCE2.NotifyMessage.Destruction:	StateCtrl.SetNextState(PCE2.ItemState.kBlowOut);	removeSpotLight = true; break;
			case PCE2.NotifyMessage.GameWait:		StateCtrl.SetNextState(PCE2.ItemState.kGameWait);	break;
			case PCE2.NotifyMessage.GameEnd:		StateCtrl.SetNextState(PCE2.ItemState.kGameEnd);	break;
			case PCE2.NotifyMessage.BossExit:		StateCtrl.SetNextState(PCE2.ItemState.kBlowOut);	removeSpotLight = true; break;
		}

		// Of the handled messages, only GameWait and GameEnd leave the spotlight running.
		if (removeSpotLight)
		{
			if (SpotLightGenId != null)
			{
				var genId = SpotLightGenId.Value;
				Singleton<EffectGenerator>.Instance.StopEffectByGenerateID(genId, false);
			}
		}

		return result;
	}

	// 出現場所を取得
	public override Vector3 GetAppearPos()
	{
		// Stays at the origin when there is no current map or no PacmanCharacter.
		var appearPos = Vector3.zero;

		var mapObj = GameFw.GetCurrentMapObj();
		var pacman = GameFw.GetPacman() as PacmanCharacter;
		if ((mapObj != null) && (pacman != null))
		{
			var fruitPosition = mapObj.GetPos(mapObj.GetFruitBlockPos());
			// The fruit block's world position is the reference point, and Pacman's X plus Y and
			// AppearNumber are passed through unchanged.
			appearPos = mapObj.GetOneUpAppearPos(fruitPosition, 4.0f, 3.0f, (pacman.PosX + pacman.PosY), AppearNumber);
		}

		return appearPos;
	}

	/// <summary>
	/// Per _StateTable, only kNormal and kAppear carry EatCheck, so eating during blow-out, game
	/// wait or game end has no effect.
	/// </summary>
	private void Eaten()
	{
		// イートチェック判定
		if (!StateCtrl.CheckStateAttr(PCE2.ISAtr.EatCheck)) { return; }

		// HUDに光らせる
		var hud = GameFw.GetHudControll();
		if (hud != null) { hud.Notify1UP(); }

		PlayInfo.AddZanki(1);

		//サウンドを鳴らす
		SingletonMonoBehaviour<SoundManager>.Instance.Play((IsBoss) ? SETagEnum.SETag.Extend2 : SETagEnum.SETag.Extend);

		// エフェクトを表示する
		var effectPivot = Model != null ? Model.GetEffectPivot() : null;
		if (effectPivot != null)
		{
			GameFramework.Instance.EffectGenerator.CreateEffect(Effect.EffectID.ITEM_GET, effectPivot);
		}
		else
		{
			GameFramework.Instance.EffectGenerator.CreateEffect(Effect.EffectID.ITEM_GET, null, Pos);
		}

		// 振動
		Pce2Input.SetVibrate(Pce2Input.VibrateType.PAC_1UP);

		QuestController.NotifyEatPacmanOnMap();

		// 消えろ.
		RequestDelete();
	}
}
