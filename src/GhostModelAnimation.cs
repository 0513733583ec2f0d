/*
 * Turns ghost animation requests into animation ids and plays them, with a priority check on each
 * layer. Each Set* method returns without effect when the current layer level is above its own
 * layer. Otherwise it records its own layer as current and looks up the request by enum value in a
 * table. Walk directions and ghost actions are played through PlayAction; common, general and
 * move-map actions are played through PlayCommon.
 */
using System;
using UnityEngine;
using AnimState     = PCE2.Ghost.Animation.GhostActionList;
using UseAnimState  = PCE2.Ghost.Animation.GhostAnimationList;
using CommonState   = PCE2.Ghost.Animation.GhostCommonActionList;
using CommonUseState= PCE2.Ghost.Animation.GhostCommonAnimationList;
using LayerList     = PCE2.Model.Animation.AnimationLayer;


public class GhostModelAnimation : ModelAnimationBase
{
    // 歩行方向の状態変化用の配列
    private readonly static UseAnimState[] WalkDirStateList =
    {
        UseAnimState.WalkStop,
        UseAnimState.WalkRight,
        UseAnimState.WalkUp,
        UseAnimState.WalkLeft,
        UseAnimState.WalkDown
    };

    // アクションの状態変化用の配列
    private readonly static UseAnimState[] ActionStateList =
    {
        UseAnimState.WakeUp,
        UseAnimState.Sleep,
        UseAnimState.Jump,
        UseAnimState.ChangeToAngry
    };

    /// <summary>
    /// Common actions map by enum position onto these 14 entries.
    /// </summary>
    private readonly static CommonUseState[] CommonActionStateList =
    {
        CommonUseState.Angry_01,        //! サッと起きて状態
        CommonUseState.Angry_02,        //! 寝ぼけ眼で中立
        CommonUseState.Angry_03,        //! 寝ぼけ眼で眠気MAX
        CommonUseState.Angry_04,        //! ちょっとだけスネた状態
        CommonUseState.Angry_05,        //! プリプリ起こる状態
        CommonUseState.Angry_06,        //! 人殺しの目を取戻す
        CommonUseState.Angry_07,        //! 起こるためのチャージ
        CommonUseState.Angry_08,        //! 眼光輝く
        CommonUseState.Angry_09,        //! 眼光輝いた状態で中立
        CommonUseState.Angry_10,        //! 眼光顔面に戻る
        CommonUseState.AirLaunch_01,    //! シンク画面でこちらに気付く
        CommonUseState.AirLaunch_02,    //! こちらを発見し顔色変える
        CommonUseState.AirLaunch_03,    //! 飛び立つ準備
        CommonUseState.AirLaunch_04,    //! 空へ発進
    };

    // 状態変化(歩行)
    public void SetWalkDir(Direction.DIR iDir)
    {
        // Refused while a higher layer level is current; a current level that is equal or lower is
        // replaced, so walk requests keep overriding one another.
        if((int)m_CurLayerLevel > (int)LayerList.Walk) return;
        m_CurLayerLevel = LayerList.Walk;

        // The cast enum value is used directly as the array index; WalkDirStateList has five
        // entries, and entry 0 is WalkStop.
        int state = (int)WalkDirStateList[(int)iDir];
        PlayAction(state);
    }

    // 状態変化(アクション)
    public void SetAction(AnimState iAction)
    {
        if((int)m_CurLayerLevel > (int)LayerList.Action) return;
        m_CurLayerLevel = LayerList.Action;

        int state = (int)ActionStateList[(int)iAction];
        PlayAction(state);
    }

    // 状態変化(アクション)
    public void SetCommonAction(CommonState iAction)
    {
        if((int)m_CurLayerLevel > (int)LayerList.Action) return;
        m_CurLayerLevel = LayerList.Action;

        int state = (int)CommonActionStateList[(int)iAction];
        PlayCommon(state);
    }

    // 状態変化(ジェネラル)
    // レイヤー:Actionで再生
    public void SetGeneralAction(PCE2.Model.Animation.GeneralActionList iState)
    {
        if ((int)m_CurLayerLevel > (int)LayerList.Action) return;
        m_CurLayerLevel = LayerList.Action;

        int state = (int)GeneralStateList[(int)iState];
        // The general id is offset by 14, the number of entries in CommonActionStateList, before
        // it goes to PlayCommon.
        PlayCommon(state + 14);
    }

    // 状態変化(マップ移動)
    // レイヤー:MoveMapで再生
    public void SetMoveMapAction(PCE2.Model.Animation.MoveMapActionList iState)
    {
        if ((int)m_CurLayerLevel > (int)LayerList.MoveMap) return;
        m_CurLayerLevel = LayerList.MoveMap;

        int state = (int)MoveMapStateList[(int)iState];
        // Uses the same offset of 14 as general actions, but claims the MoveMap layer level.
        PlayCommon(state + 14);
    }
}
