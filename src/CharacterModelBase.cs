/*
 * Holds the base state of a character's view: the GameObject it drives, its mode, name, removal
 * flag, countdown, placement offset and a forced-update flag. The transform properties read and
 * write the model's local values directly. The instantiate, destroy, update, rotation, mode and
 * effect-pivot members are empty hooks here, and GetEffectPivot returns null.
 */
using UnityEngine;
using Global = PCE2.Define;
using CharaMode = PCE2.CharacterModel.CharaMode;

//Character用のヴューのベース

public class CharacterModelBase
{
	protected GameObject m_Model;
	protected CharaMode m_Mode;
	protected string m_Name;

	protected bool m_IsDelete;
	protected int m_Duration;
	protected int m_Offset;

	protected bool m_ForceUpdate;

	//=================================================
	//メンバ関数
	//=================================================

	//デフォルトコンストラクタ
	public CharacterModelBase()
	{
		// Starts every view in ModeInit; nothing else is set, so m_Model stays null until
		// something assigns it.
		m_Mode = CharaMode.ModeInit;
	}

	//=================================================
	//仮想関数
	//=================================================

	//------------------------------------
	//プロパティー
	//------------------------------------
	public GameObject Model { get { return m_Model; } }

	/// <summary>
	/// Position, Rotation and Scale go through m_Model.transform, so m_Model must be set first;
	/// they work in the parent's local space, not world space.
	/// </summary>
	public Vector3 Position {
		get { return m_Model.transform.localPosition; }
		set { m_Model.transform.localPosition = value; }
	}

	public Quaternion Rotation {
		get { return m_Model.transform.localRotation; }
		set { m_Model.transform.localRotation = value; }
	}

	public Vector3 Scale {
		get { return m_Model.transform.localScale; }
		set { m_Model.transform.localScale = value; }
	}

	public CharaMode Mode { get { return m_Mode; } }

	public string Name {
		get { return m_Name; }
		set { m_Name = value; }
	}
	
	//------------------------------------
	//他の関数
	//------------------------------------
	//初期化
	//第一引数：モデル（もしteamなら子モデル）
	//第二引数：キャラ
	public virtual void Instantiate(GameObject iObject, CharacterObject iUser, bool isDelete, int iDuration, int iOffset) { }

	//削除
	public virtual void Destroy() { }

	//モデルの更新
	public virtual void Update(int iUpdateCnt) { }

	//削除までのカウントをセット
	public void SetDuration(int iDuration) { m_Duration = iDuration; }

	//空間配置場所をセット
	public void SetOffset(int iOffset) { m_Offset = iOffset; }

	// モデルの強制Update呼び出しフラグ

	public void SetForceUpdateFlag( bool flag ) { m_ForceUpdate = flag; }

	//方向からモデルの向きをセット
	public virtual void SetModelDir() { }

	//方向ベクトルから回転角度をセット 角度はDir向き、キャラ向きはdir向きから取得
	public virtual void SetRotationDir(Vector3 iDir) { }

	//オイラー角をセット 角度はオイラー角、キャラ向きはカメラ向き
	public virtual void SetRotationEuler(Vector3 iEuler) { }

	//クオータニオンを現在の向きに設定
	public virtual void SetRotationQuaternion(Quaternion iQuaternion) { }

	//モードをセット
	public virtual void SetMode(CharaMode iMode) { }

	// エフェクト呼び出し用のPivotを取得

	public virtual Transform GetEffectPivot() { return null; }
}
