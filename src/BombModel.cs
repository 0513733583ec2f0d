using System;
using UnityEngine;

public class BombModel : CharacterModelBase
{
	/// <summary>
	/// 使用者
	/// </summary>
	private ItemCharacterBase m_User;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public BombModel()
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
		m_Model.SetActive(true);
		m_IsDelete = isDelete;
		// The user is kept only when it is an item, and SetModelDir does nothing without one.
		if (iUser is ItemCharacterBase)
		{
			m_User = iUser as ItemCharacterBase;
		}
	}

	/// <summary>
	/// 破棄
	/// </summary>
	public override void Destroy()
	{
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

		// The reference is cleared in both branches, so later rotation setters will throw after
		// Destroy.
		m_Model = null;
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	/// <param name="iUpdateCnt">更新回数</param>
	public override void Update(int iUpdateCnt)
	{
	}

	/// <summary>
	/// 向きの設定
	/// </summary>
	public override void SetModelDir()
	{
		if (m_User == null)
		{
			return;
		}

		Vector3 dir = new Vector3(GameFramework.Instance.GetSlantCharaRotX(), 0.0f, 0.0f);
		m_Model.transform.localEulerAngles = dir;
	}

	/// <summary>
	/// ベクトルを用いた回転の設定
	/// </summary>
	/// <param name="iDir">方向ベクトル</param>
	public override void SetRotationDir(Vector3 iDir)
	{
		// The extra -90 degrees about Y turns the model's side-facing forward onto the given
		// direction.
		m_Model.transform.localRotation = Quaternion.LookRotation(iDir.normalized) * Quaternion.Euler(new Vector3(0.0f, -90.0f, 0.0f));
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
}
