/*
 * Makes a bomb item that adds to the player's bomb stock when picked up. The constructor builds a
 * state controller from a one-entry table whose appear state is the bomb-specific one. Notify
 * sends the pickup message, and also map moves, game wait or end, and boss appearance or exit, to
 * Eaten. Eaten adds one bomb, updates the HUD, plays sound and vibration, informs the quest system
 * and requests deletion. A Destruction message deletes the item without granting a bomb.
 */
using UnityEngine;
using PCE2;

/// <summary>
/// 爆弾のキャラクタクラス
/// </summary>
public class ItemBombCharacter : ItemCharacterBase
{
	/// <summary>
	/// Backing value for AnimPattern, starting at 1; the shown code only reads and writes it
	/// through that property.
	/// </summary>
	private int _animPattern = 1;
	/// <summary>
	/// ステートテーブル
	/// </summary>
	private static readonly ItemStatePair[] _StateTable = {
		new ItemStatePair(ItemState.kAppear,		new ItemStateParam(typeof(StateItemAppearBomb),		  ISAtr.EatCheck | ISAtr.Normal)),
	};

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public ItemBombCharacter(int id) : base(id)
	{
		// StateItemAppear is passed as the controller's state type, and the table set up next
		// supplies the bomb-specific class for kAppear.
		_stateController = new ItemStateController(typeof(StateItemAppear));
		_stateController.SetupStateTable(_StateTable, false);		
		_stateController.SetNextState(ItemState.kAppear);	// はじめのステートを指定
		_stateController.SetCharacter(this);	// キャラクターを指定
	}

	/// <summary>
	/// デストラクタ
	/// </summary>
	~ItemBombCharacter()
	{

	}

	/// <summary>
	/// オブジェクトの種類を返す
	/// </summary>
	/// <returns>オブジェクトの種類</returns>
	public override PCE2.Define.ObjType GetObjType()
	{
		// Reports this object as a bomb so other code can tell it apart from other items.
		return PCE2.Define.ObjType.Bomb;
	}
	
	/// <summary>
	/// 更新処理
	/// </summary>
	public override void Update()
	{
		// 親の更新
		base.Update();
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	public override void Term()
	{
		// 親の終了処理
		base.Term();
	}


	/// <summary>
	/// モデルのセット
	/// </summary>
	public override void SetupModel()
	{
		// モデルを生成
		_model = Singleton<CharacterModelManager>.Instance.Register<BombModel>(_objId, PCE2.CharacterModel.ModelList.ItemBomb, this, 0, 0);
	}
	
	/// <summary>
	/// 座標をモデルデータに格納(フレーム毎に呼び出される)
	/// </summary>
	protected override void StorePosToModel()
	{
		// 親クラスの処理
		base.StorePosToModel();
	}

	/// <summary>
	/// 状態通知
	/// </summary>
	/// <param name="msg">状態</param>
	/// <param name="param">パラメータ</param>
	/// <returns>戻り値</returns>
	public override int Notify(NotifyMessage msg, int param)
	{
		// 戻り値
		int ret = 0;

		// 通知の種類
		switch (msg)
		{
			// Each of the following messages also runs Eaten, so a map move, game wait or end, or
			// a boss entering or leaving grants the bomb as if it were picked up.
			case NotifyMessage.Eaten:
				Eaten();
				break;
			case NotifyMessage.MoveSameMap:
				Eaten();
				break;
			case NotifyMessage.MoveOtherMap:
				Eaten();
				break;
			case NotifyMessage.GameWait:
				Eaten();
				break;
			case NotifyMessage.GameEnd:
				Eaten();
				break;
			case NotifyMessage.BossAppearance:
				Eaten();
				break;
			case NotifyMessage.BossExit:
				Eaten();
				break;
			// Removes the item without adding to the stock.
			case NotifyMessage.Destruction:
				RequestDelete();
				break;
		}

		// 戻り値を返す
		return ret;
	}

	/// <summary>
	/// 出現座標の取得
	/// </summary>
	/// <returns>出現座標</returns>
	public override Vector3 GetAppearPos()
	{
		// Stays zero unless both the current map and Pac-Man are present; otherwise the item
		// appears at Pac-Man's position.
		Vector3 pos = Vector3.zero;
		PacmanCharacter pacman = GameFw.GetPacman() as PacmanCharacter;
		MapObject map = GameFw.GetCurrentMapObj();

		// null回避
		if (map != null && pacman != null)
		{
			pos = pacman.Pos;
		}

		return pos;
	}
	
	#region private関数

	/// <summary>
	/// 食べられたときの処理
	/// </summary>
	private void Eaten()
	{
		// 前の値保持
		int oldStock = PlayInfo.BombStock;
		
		// The stock read just before this call lets the HUD tell whether it actually rose.
		PlayInfo.AddBombStock(1);
		DisplayGame.Controll control = GameFw.GetHudControll();
		if (control != null)
		{
			control.ShotStock = PlayInfo.BombStock;
			// Passes true only when the stored stock went up, for example from 2 to 3.
			control.NotifyBombStock(oldStock < control.ShotStock);
		}

		// 「爆弾充てん音」SE再生
		SingletonMonoBehaviour<SoundManager>.Instance.Play(SETagEnum.SETag.BombCharge, null);
		Pce2Input.SetVibrate(Pce2Input.VibrateType.GET_BOMB);

		// Quest progress is told about each bomb gained this way.
		QuestController.NotifyIncreaseBomb();
		
		// 削除要求
		RequestDelete();
	}

	#endregion


	#region プロパティ
	
	/// <summary>
	/// あらかじめ用意しておいたアニメのパターン
	/// </summary>
	public int	AnimPattern
	{
		get { return _animPattern; }
		set { _animPattern = value; }
	}
	
	#endregion
}
