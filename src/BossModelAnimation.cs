/*
 * Drives a boss Animator by hand. Initialize sets the Animator's speed to 0. Each Update calls
 * Animator.Play with a normalized time computed from this class's frame-stepped play time and the
 * current clip's length. SetAction names a current clip and an optional queued clip. When the
 * Animator reports the current clip's state at normalized time 1 or more, the queued clip takes
 * over. Static tables map each action to a state name, and each name to its hash and loop flag.
 */
using UnityEngine;
using System.Collections.Generic;

using PCE2.Boss.Animation;

//===================================================//
/// <summary>
/// アニメーションをコントロールするクラスです
/// </summary>
public class BossModelAnimation
{
    /// <summary>
    /// アクションリスト
    /// </summary>
    static private readonly Dictionary<BossActionList, string> ActionList;

    /// <summary>
    /// クリップリスト
    /// 参照しやすいようにクリップの名前と、使用するハッシュを記録しておく。
    /// </summary>
    static private readonly Dictionary<string, ClipData> ClipList;

    /// <summary>
    /// アニメーションするオブジェクトの取得
    /// </summary>
    private Animator m_Animator;

    /// <summary>
    /// 再生開始してから経過した時間
    /// </summary>
    private float m_PlayTime  = 0.0f;

    /// <summary>
    /// 再生するアニメーションの再生時間
    /// </summary>
    private float m_CurAnimLength = 0.0f;

    //---------------------------------------------------//

    /// <summary>
    /// 現在再生しているアニメーションクリップ
    /// </summary>
    private string m_CurAnimState = "Wait";

    /// <summary>
    /// 次、再生するアニメーションクリップ
    /// </summary>
    private string m_NxtAnimState = "Wait";

    //===============================================================//
    //
    //　メソッド
    //
    //===============================================================//

    /// <summary>
    /// コンストラクタです
    /// </summary>
    public BossModelAnimation()
    {
    }

    /// <summary>
    /// 静的コンストラクタです
    /// </summary>
    static BossModelAnimation()
    {
        ActionList = new Dictionary<BossActionList, string>();
        {
            ActionList.Add(BossActionList.Appearance, "Appearance");
            ActionList.Add(BossActionList.Attack1st, "Attack1st");
            // Action names and state names do not always match (Attack2st maps to "Attack2nd",
            // StageUpdate to "StageUpdating"). Every name used here must also be a ClipList key.
            ActionList.Add(BossActionList.Attack2st, "Attack2nd");
            ActionList.Add(BossActionList.AttackBossStart, "AttackBossStart");
            ActionList.Add(BossActionList.AttackLast, "AttackLast");
            ActionList.Add(BossActionList.GameOver, "GameOver");
            ActionList.Add(BossActionList.Wait, "Wait");
            ActionList.Add(BossActionList.StageUpdate, "StageUpdating");
            ActionList.Add(BossActionList.Default, "Default");
            ActionList.Add(BossActionList.Defeating, "Defeating");
        }

        ClipList = new Dictionary<string, ClipData>();
        {
            ClipList.Add( "Appearance"      , new ClipData(Animator.StringToHash("Appearance"), false) );
            ClipList.Add( "Attack1st"       , new ClipData(Animator.StringToHash("Attack1st"), false) );
            ClipList.Add( "Attack2nd"       , new ClipData(Animator.StringToHash("Attack2nd"), false) );
            ClipList.Add( "AttackBossStart" , new ClipData(Animator.StringToHash("AttackBossStart"), false) );
            ClipList.Add( "AttackLast"      , new ClipData(Animator.StringToHash("AttackLast"), false) );
            // GameOver, Wait, Default and Defeating loop. The other clips hold their last frame.
            ClipList.Add( "GameOver"        , new ClipData(Animator.StringToHash("GameOver"), true) );
            ClipList.Add( "Wait"            , new ClipData(Animator.StringToHash("Wait"), true) );
            ClipList.Add( "StageUpdating"   , new ClipData(Animator.StringToHash("StageUpdating"), false) );
            ClipList.Add( "Default"         , new ClipData(Animator.StringToHash("Default"), true) );
            ClipList.Add( "Defeating"       , new ClipData(Animator.StringToHash("Defeating"), true) );
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize( Animator iAnimator )
    {
        m_Animator = iAnimator;
        m_Animator.speed = 0.0f; // アニメーション速度は0（アニメーションが再生されないように）、自分で再生する
    }

    /// <summary>
    /// 解放
    /// </summary>
    public void Terminate()
    {
        // Update dereferences the animator, so Initialize must run again before any further
        // Update.
        m_Animator = null;
    }

    /// <summary>
    /// 更新
    /// </summary>
    public void Update()
    {
        // Looked up before the queue check, so the switch test compares against the clip that was
        // playing.
        var data = ClipList[m_CurAnimState];
        // 再生する予定のアニメーションの再生が終了したら、
        if (m_NxtAnimState != string.Empty)
        {
            var state = m_Animator.GetCurrentAnimatorStateInfo(0);
            // The queued clip takes over only when layer 0 is in the current clip's state and that
            // state has reached its end. Play time and length then restart for the new clip.
            if (state.shortNameHash == data.m_NameHash && state.normalizedTime >= 1.0f)
            {
                m_CurAnimState = m_NxtAnimState;
                m_NxtAnimState = string.Empty;
                m_PlayTime = 0.0f;
                m_CurAnimLength = 0.0f;
                data = ClipList[m_CurAnimState];
            }
        }

        //---------------------------------------------------------------//
        // ここでアニメーションを再生する
        //---------------------------------------------------------------//

        float weight = (m_PlayTime > 0.0f && m_CurAnimLength > 0.0f) ? m_PlayTime / m_CurAnimLength : 0.0f;
        // Passes 0 right after a switch or SetAction. After that it passes play time over clip
        // length; for example, 0.25 s into a 0.5 s clip gives 0.5.
        m_Animator.Play(data.m_NameHash, 0, weight);
        m_PlayTime += PCE2.Define.GameConstants.TimePerFrame;

        //---------------------------------------------------------------//
        // アニメーションの再生時間が終了したらもう一回再生する or 止める
        //---------------------------------------------------------------//

        if (m_PlayTime > 0.0f)
        {
            AnimatorClipInfo[] list = m_Animator.GetCurrentAnimatorClipInfo(0);
            if (list.Length > 0)
            {
                m_CurAnimLength = list[0].clip.length;
                // Looping clips with nothing queued wrap to 0 once past their length; otherwise
                // the clip holds on the final frame.
                if (data.m_IsLoop && m_NxtAnimState == string.Empty && m_PlayTime > m_CurAnimLength)
                {
                    m_PlayTime = 0.0f;
                }
                else
                {
                    // Clamping holds play time at the clip length, so the time given to Play
                    // reaches 1.0. The switch check needs that for a queued clip, which is why
                    // looping clips with a queue are clamped as well.
                    m_PlayTime = Mathf.Clamp(m_PlayTime, 0.0f, m_CurAnimLength);
                }
            }
        }
    }

    /// <summary>
    /// 設定
    /// </summary>
    public void SetAction( BossActionList iAction, BossActionList iNext )
    {
        // iNext None clears the queue. Any action missing from ActionList makes the dictionary
        // indexer throw KeyNotFoundException. Play time restarts, so the next Update plays the new
        // clip from 0.
        m_NxtAnimState = (iNext == BossActionList.None) ? string.Empty : ActionList[iNext];
        m_CurAnimState = ActionList[iAction];
        m_PlayTime = 0.0f;
    }

    //===============================================================//
    //
    //　構造体
    //
    //===============================================================//
    /// <summary>
    /// クリップ
    /// </summary>
    public struct ClipData
    {
        public int m_NameHash;
        public bool m_IsLoop;

        /// <summary>
        /// コンストラクタです
        /// </summary>
        public ClipData( int iHash, bool isLoop )
        {
            m_NameHash = iHash;
            m_IsLoop   = isLoop;
        }
    }
}
