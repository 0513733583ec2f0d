using UnityEngine;
using PCE2;

/// <summary>
/// アイテムオブジェクトクラス
/// </summary>
public abstract class ItemCharacterBase : CharacterObject
{
	/// <summary>
	/// ステートコントローラ
	/// </summary>
	protected ItemStateController _stateController;

	/// <summary>
	/// 出現座標の算出
	/// </summary>
	/// <returns>出現座標</returns>
	public abstract Vector3 GetAppearPos();

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public ItemCharacterBase(int id) : base(id)
	{
	}

	/// <summary>
	/// デストラクタ
	/// </summary>
	~ItemCharacterBase()
	{
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	public override void Update()
	{
		// 親クラスの更新
		base.Update();	

		// ステートコントローラの更新
		_stateController.Update();
	}
	
	/// <summary>
	/// 終了処理
	/// </summary>
	public override void Term()
	{
		// 親クラスの終了処理
		base.Term();		
	}

	/// <summary>
	/// 当たり判定の大きさにわずかなマージンを設ける
	/// </summary>
	/// <returns>マージン</returns>
	public override float GetOffsetMargin()
	{
		// The margin is zero, so the collision size is used unchanged.
		return 0.0f;
	}
	
	/// <summary>
	/// 座標をモデルデータに格納(フレーム毎に呼び出される)
	/// </summary>
	protected override void StorePosToModel()
	{
		// 親クラスの処理
		base.StorePosToModel();	
	}



	#region プロパティ

	/// <summary>
	/// ステートコントローラ
	/// </summary>
	public ItemStateController StateCtrl
	{
		get { return _stateController; }
	}

	/// <summary>
	/// 現在のステート
	/// </summary>
	public ItemState CurrState
	{
		// This throws if called before a subclass assigns the controller.
		get { return this.StateCtrl.CurrState; }
	}

	#endregion
}
