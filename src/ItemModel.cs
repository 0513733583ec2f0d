using System;
using UnityEngine;

/// <summary>
/// アイテムモデル
/// </summary>
public class ItemModel : CharacterModelBase
{
	/// <summary>
	/// データ
	/// </summary>
	private ItemModelData m_Data;

	/// <summary>
	/// 現在モデルのアニメーター
	/// </summary>
	private GhostItemModelAnimation m_NowAnimator;

	/// <summary>
	/// 使用者
	/// </summary>
	private ItemCharacterBase m_User;

	/// <summary>
	/// スキン
	/// </summary>
	private string m_Skin = string.Empty;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public ItemModel()
	{
	}

	/// <summary>
	/// 実態化
	/// </summary>
	/// <param name="iObject">オブジェクト</param>
	/// <param name="iUser">使用者</param>
	/// <param name="isDelete">削除フラグ</param>
	/// <param name="iDuration">アニメーション時間</param>
	/// <param name="iOffset">アニメーション位相</param>
	public override void Instantiate(GameObject iObject, CharacterObject iUser, bool isDelete, int iDuration, int iOffset)
	{
		m_Model = iObject;
		// ItemModelData is required; without it, the animator access below throws.
		m_Data = iObject.GetComponent<ItemModelData>();
		m_Model.SetActive(true);
		m_IsDelete = isDelete;
		m_Skin = Singleton<CharacterModelManager>.Instance.m_NowSkinName;
		if (iUser is ItemCharacterBase)
		{
			m_User = iUser as ItemCharacterBase;
		}

		m_NowAnimator = m_Data.m_Animator;
		m_NowAnimator.Play();
		SetModelDir();
	}

	/// <summary>
	/// 破棄
	/// </summary>
	public override void Destroy()
	{
		// The attached item object is destroyed even when the model itself is only hidden for
		// reuse.
		if (m_Data != null && m_Data.m_Item != null)
		{
			GameObject.Destroy(m_Data.m_Item);
			m_Data.m_Item = null;
		}

		if (m_IsDelete)
		{
			if (m_Model != null)
			{
				GameObject.Destroy(m_Model);
			}
		}
		else
		{
			if (m_Model != null)
			{
				m_Model.SetActive(false);
			}
		}

		m_Model = null;
		m_NowAnimator = null;
	}

	/// <summary>
	/// 更新
	/// </summary>
	/// <param name="iUpdateCnt">更新回数</param>
	public override void Update(int iUpdateCnt)
	{
		// Animation is skipped while the model is hidden.
		if (m_NowAnimator != null && m_Mode != PCE2.CharacterModel.CharaMode.ModeHide)
		{
			m_NowAnimator.UpdateAnimation(0);
		}
	}

	/// <summary>
	/// 向きの設定
	/// </summary>
	public override void SetModelDir()
	{
		// 角度の調整
		Vector3 dir = new Vector3(GameFramework.Instance.GetSlantCharaRotX(), 0.0f, 0.0f);
		m_Model.transform.localEulerAngles = dir;
	}

	/// <summary>
	/// ベクトルを用いた回転の設定
	/// </summary>
	/// <param name="iDir">方向ベクトル</param>
	public override void SetRotationDir(Vector3 iDir)
	{
		m_Model.transform.localRotation
			= Quaternion.LookRotation(iDir) * Quaternion.Euler(new Vector3(0.0f, -90.0f, 0.0f));
	}
	/// <summary>
	/// オイラー角を用いた回転の設定
	/// </summary>
	/// <param name="iEuler">オイラー角[度で指定する]</param>
	public override void SetRotationEuler(Vector3 iEuler)
	{
		m_Model.transform.localEulerAngles = iEuler;
	}
	/// <summary>
	/// クォータニオンを用いた回転の設定
	/// </summary>
	/// <param name="iQuaternion">クォータニオン</param>
	public override void SetRotationQuaternion(Quaternion iQuaternion)
	{
		m_Model.transform.localRotation = iQuaternion;
	}
	
	/// <summary>
	/// モードの設定
	/// </summary>
	/// <param name="iMode">モード</param>
	/// <remarks>使用不可</remarks>
	[Obsolete]
	public override void SetMode(PCE2.CharacterModel.CharaMode iMode)
	{
	}
	/// <summary>
	/// エフェクト位置取得
	/// </summary>
	/// <returns>エフェクト位置</returns>
	/// <remarks>使用不可</remarks>
	[Obsolete]
	public override Transform GetEffectPivot()
	{
		return null;
	}

	#region 特殊処理部

	/// <summary>
	/// Pクッキー設定
	/// </summary>
	public void SetPCookie()
	{
		GameObject obj = GameObject.Instantiate(Singleton<CharacterModelManager>.Instance.GetPCookie());
		obj.transform.eulerAngles = m_Data.m_Pivot.transform.eulerAngles;
		// The parent is set after the world rotation, so the item keeps the pivot's orientation
		// and then is centred on it.
		obj.transform.parent      = m_Data.m_Pivot.transform;
		obj.transform.localPosition = Vector3.zero;
		m_Data.m_Item = obj;
	}

	/// <summary>
	/// 高得点果物設定
	/// </summary>
	public void SetFruits(PCE2.CharacterModel.FruitsList iFruits)
	{
		GameObject obj = GameObject.Instantiate
			(
				Singleton<CharacterModelManager>.Instance.GetFruits((int)iFruits)
			);
		obj.transform.eulerAngles = m_Data.m_Pivot.transform.eulerAngles;
		obj.transform.parent      = m_Data.m_Pivot.transform;
		obj.transform.localPosition = Vector3.zero;
		// Only one attached item is tracked; a second call replaces the reference without
		// destroying the first.
		m_Data.m_Item = obj;
	}

	#endregion
}
