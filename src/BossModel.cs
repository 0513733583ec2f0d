/*
 * Wraps an instantiated boss object that carries BossModelData. Instantiate hides the body and
 * creates a BossModelAnimation bound to the data's Animator. Update advances that animation only
 * while the body is active. VisibleBody shows either the body or the pivot root, never both. The
 * pivot accessors expose the list that minions use in GetTargetPos.
 */
using UnityEngine;
using PCE2.Boss.Animation;

public class BossModel : CharacterModelBase
{
    /// <summary>
    /// Boss用のデータマネージャ
    /// </summary>
    private BossModelData m_Data;
    /// <summary>
    /// Boss用のアニメーション
    /// </summary>
    private BossModelAnimation m_NowAnimator;

    /// <summary>
    /// コンストラクタです
    /// </summary>
    public BossModel()
    {
    }

    /// <summary>
    /// インスタンス生成します
    /// </summary>
    public override void Instantiate( GameObject iObject, CharacterObject iUser, bool isDelete, int iDuration, int iOffset )
    {
        m_Model = iObject;
        m_Data = m_Model.GetComponent<BossModelData>();

        // The body starts hidden, so no animation runs until VisibleBody(true) is called.
        m_Data.m_Body.SetActive(false);

        m_NowAnimator = new BossModelAnimation();
        m_NowAnimator.Initialize(m_Data.m_Animator);
    }

    /// <summary>
    /// インスタンス解放
    /// </summary>
    public override void Destroy()
    {
        if( m_Model != null ){ Object.Destroy( m_Model ); }
        m_Model = null;
    }

    /// <summary>
    /// 更新処理です
    /// </summary>
    public override void Update( int iUpdateCnt )
    {
        // モデルを更新します
        if (m_NowAnimator != null && m_Data.m_Body.activeSelf)
        {
            m_NowAnimator.Update();
        }
    }

    /// <summary>
    /// 向きを設定します
    /// </summary>
    public override void SetRotationDir( Vector3 iDir )
    {
        m_Model.transform.localRotation = Quaternion.LookRotation(iDir);
    }

    /// <summary>
    /// 可視状態
    /// </summary>
    public void VisibleBody( bool isVisible )
    {
        m_Data.m_Body.SetActive(isVisible);
        m_Data.m_PivotRoot.SetActive( isVisible == false );
    }

    /// <summary>
    /// 再生するアニメーションを設定。
    /// </summary>
    public void SetAction( BossActionList iAction, BossActionList iNext = BossActionList.None )
    {
        if (m_NowAnimator == null) { return; }
        m_NowAnimator.SetAction(iAction, iNext);
    }

    /// <summary>
    /// インデックスが示すピボットを取得
    /// </summary>
    public GameObject GetPivot(int index)
    {
        // Indexes past the end map to the last pivot. Example: with 5 pivots, index 9 returns
        // pivot 4.
        if( index >= m_Data.m_PivotList.Count ){
            index = m_Data.m_PivotList.Count-1;
        }
        return m_Data.m_PivotList[index];
    }

    /// <summary>
    /// ピボットリストを取得。
    /// </summary>
    public System.Collections.Generic.List<GameObject> GetPivotList()
    {
        return m_Data.m_PivotList;
    }
}
