/*
 * Drives an easing animation each frame and hands the eased position to subclasses.
 * CurrentAnimationTime is the single clock. It runs through DelayTime, then one pass of
 * AnimationTime, and then, in looping modes, repeated cycles of LoopInterval plus AnimationTime.
 * RefreshProperty must run first, and Start does this. It computes the total length, builds the
 * DLEasingManager and chooses the routine in mUpdateProc. After that, Update waits out the delay,
 * advances the clock through mUpdateProc, and lets _RefreshTime turn the clock into the manager's
 * time. A changed position reaches the subclass through Refresh and reaches listeners through
 * ChangeParameter.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

namespace DORLABEX {
	
// easing関数を利用したアニメーションの基底クラス

public abstract class DLEasingAnimationBase : MonoBehaviour {

    /*===== Attribute =====*/

    // ループの種類
    [Serializable]
    public enum LoopType {
        LOOP_TYPE_NONE,
        LOOP_TYPE_COUNT,
        LOOP_TYPE_INFINITY
    }

    // ループのアニメーション
    [Serializable]
    public enum LoopKind {
        LOOP_RESTART,
        LOOP_REVERSE,
        LOOP_REVERSE_FLIP
    }

    // アニメーション完了時の処理
    [Serializable]
    public enum EndAnimationType {
        END_ANIM_PAUSE,
        END_ANIM_FRONT_PAUSE,
        END_ANIM_DESTROY
    }

    // 値変化イベント関数
    [Serializable]
    public class ChangeParamEvent : UnityEvent<DLEasingAnimationBase> {
    }

    // ループ活性化時の処理
    [Serializable]
    public class LoopAnimationEvent : UnityEvent<DLEasingAnimationBase, int> {
    }

    // アニメーション完了時の処理
    [Serializable]
    public class FinishAnimationEvent : UnityEvent<DLEasingAnimationBase> {
    }

    /// <summary>
    /// アニメーションを一時停止にしておくか
    /// </summary>
    public bool IsPause = true;

    /// <summary>
    /// アニメーションの時間（単位:秒）
    /// </summary>
    public float AnimationTime = 1.0f;

    /// <summary>
    /// ループアニメーションするか
    /// </summary>
    public DLEasingAnimationBase.LoopType  LoopTypeProp;

    /// <summary>
    /// ループアニメーションの種類
    /// </summary>
    public LoopKind  LoopKindProp = LoopKind.LOOP_RESTART;

    /// <summary>
    /// ループアニメーション間隔（単位:秒）
    /// </summary>
    public float LoopInterval = 0f;

    /// <summary>
    /// AnimationTimeの動作に関わらず終了時にエンドにあわせるか（EndKindがDESTROYの時は無視される）
    /// </summary>
    public bool LoopAdjustEnd = true;

    /// <summary>
    /// ループの最大回数
    /// </summary>
    public int MaxLoopCount = 1;

    /// <summary>
    /// 再生を遅らせる時間
    /// </summary>
    public float DelayTime = 0f;

    /// <summary>
    /// ループアニメーションでリスタートの場合に再生インターバルの先頭でリスタートさせるかどうか
    /// </summary>
    public bool LoopResetartIntervalTop = true;

    /// <summary>
    /// イージングのタイプ
    /// </summary>
    public DLEasing.Type Type;

    /// <summary>
    /// アニメーションの方向
    /// </summary>
    public DLEasing.InOutType InOutType;

    /// <summary>
    /// アニメーションの現在時間
    /// </summary>
    public float CurrentAnimationTime = 0f;

    /// <summary>
    /// アニメーション終了時の処理
    /// </summary>
    public EndAnimationType EndAnimationTypeProp;

    /// 値が変更された
    public ChangeParamEvent ChangeParameter = new ChangeParamEvent();

    /// アニメーションがループした
    public LoopAnimationEvent LoopAnimation = new LoopAnimationEvent();

    /// アニメーションが終了した
    public FinishAnimationEvent FinishAnimation = new FinishAnimationEvent();

    /// <summary>
    /// 適用先の書き換えを無視する
    /// </summary>
    [HideInInspector]
    public bool IgnoreApplyTarget = false;

    /*===== Member =====*/

    private DLEasingManager  mManager;          // イージング管理クラス
    /// <summary>
    /// Holds one of _UpdateNoneLoop, _UpdateLoop or _WaitLoopInterval. Only RefreshProperty and the
    /// loop routines change it.
    /// </summary>
    private Action mUpdateProc;            // フレーム実行関数
    /// <summary>
    /// Stays at -1 for infinite loops, which keeps every end-of-animation check from ever firing.
    /// </summary>
    private float mTotalAnimationTime = 0; // 総アニメーション時間
    /// <summary>
    /// Clock value at which the current loop interval ends.
    /// </summary>
    private float mWaitIntervalTime = 0;   // アニメーションインターバル待格用保持時間
    /// <summary>
    /// Last position pushed through _SetPosition. Comparing it with the manager's position avoids
    /// redundant Refresh calls and events.
    /// </summary>
    private float mPosition = 0;           // 現在位置

    /*===== Method =====*/

    /// <summary>
    /// アニメーションを更新
    /// </summary>
    public void RefreshProperty(bool iRefreshPosition = true) {
        // A non-positive length is replaced with 1 second. This keeps IsPlaying and the loop
        // divisions working.
        if (AnimationTime <= 0) {
            AnimationTime = 1f;
        }
        if (LoopInterval < 0) {
            LoopInterval = 0f;
        }

        // This clamp only applies to finite lengths. An infinite loop's -1 never limits the clock.
        mTotalAnimationTime = GetTotalAnimationTime();
        if (mTotalAnimationTime > 0 && CurrentAnimationTime > mTotalAnimationTime) {
            CurrentAnimationTime = mTotalAnimationTime;
        }

        // Starts from the configured direction. For REVERSE_FLIP, the In and Out directions are
        // swapped on odd loop counts. For example, an In easing plays as Out after the first
        // repeat, when loopCount is 1.
        DLEasing.InOutType inOutType = InOutType;
        
        // ループ有り無しで更新メソッドを更新
        if (LoopTypeProp != LoopType.LOOP_TYPE_NONE) {
            mUpdateProc = _UpdateLoop;

            // ループするアニメーションでループしている時
            float time = CurrentAnimationTime - (DelayTime + AnimationTime);
            // Loop count from the clock. It is 0 while still in the delay or the first pass, and
            // otherwise one more than the number of whole interval-plus-pass cycles. For example,
            // with no delay, a pass of 1 and an interval of 0.5, a clock of 1.3 gives time 0.3 and
            // count 1.
            int loopCount = (time < 0.0f ? 0 : (int)(time / (LoopInterval + AnimationTime)) + 1);
            if (LoopInterval > 0f && loopCount >= 1) {
                time -= ((loopCount - 1) * (LoopInterval + AnimationTime));
                // インターバル時間に到達している
                if (time < LoopInterval) {
                    // The clock is inside an interval, so the wait is resumed. In the example
                    // above, the wait ends at 1 + 0 + 0.5 = 1.5.
                    mWaitIntervalTime = DelayTime + AnimationTime;
                    mWaitIntervalTime += (LoopInterval + AnimationTime) * (loopCount - 1);
                    mWaitIntervalTime += LoopInterval;
                    mUpdateProc = _WaitLoopInterval;
                }
            }
            
            // ループアニメーションの種類がリバースの時は0.0→1.0 → 1.0→0.0で戻す処理を加える
            if (LoopKindProp == LoopKind.LOOP_REVERSE_FLIP &&
                InOutType != DLEasing.InOutType.EASING_INOUT_TYPE_INOUT) {
                // ループした回数が偶数の時
                if (loopCount % 2 == 1) {
                    // ループした回数が偶数の時
                    inOutType = (InOutType == DLEasing.InOutType.EASING_INOUT_TYPE_IN ?
                            DLEasing.InOutType.EASING_INOUT_TYPE_OUT :
                            DLEasing.InOutType.EASING_INOUT_TYPE_IN);
                }
            }
        } else {
            mUpdateProc = _UpdateNoneLoop;
        }

        // イーシングlマネージャーの初期化
        _InitializeManager(Type, inOutType);

        // 再生位置を更新
        if (iRefreshPosition) {
            _RefreshTime();
            // The position is pushed only on request. Start asks for this only when not paused.
            _SetPosition(mManager.Position);
        }
    }

    /// <summary>
    /// アニメーションを適用させる
    /// </summary>
    public abstract void Refresh();

    /// <summary>
    /// 位置の変更を適用させる
    /// </summary>
    protected abstract void _ChangePosition(float iPosition);

    /// <summary>
    /// Reset
    /// </summary>
    public void ResetCurrentParameter() {
        // Subclasses set BeginParam and EndParam to the target's current value, so playback holds
        // that value.
        _Reset(this.GetGUI());
    }

    /// <summary>
    /// 再生中か
    /// </summary>
    public bool IsPlaying() {
        // A paused animation, or one with no length, does not advance in Update.
        return (!IsPause && AnimationTime > 0);
    }

    /// <summary>
    /// 時間を指定する
    /// </summary>
    public void SetTime(float iTime) {
        CurrentAnimationTime = iTime;
        _RefreshTime();
        
        // 時間を変更したことによって値が変わった場合にイベントを発火
        if (mPosition != mManager.Position) {
            // The manager must already exist from RefreshProperty. An event fires only if the
            // position actually moved.
            _SetPosition(mManager.Position);
        }
    }

    /// <summary>
    /// アニメーションが終了しているか
    /// </summary>
    /// <returns><c>true</c>, if animation was finished, <c>false</c> otherwise.</returns>
    public bool IsFinishAnimation() {
        // This works as an exact comparison because every path that reaches the end clamps the
        // clock to exactly the total.
        return (mTotalAnimationTime != -1 && CurrentAnimationTime == mTotalAnimationTime);
    }

    /// <summary>
    /// 総アニメーション時間を返す
    /// </summary>
    public float GetTotalAnimationTime() {
        float ret;

        // 無限ループの場合はー１
        if (LoopTypeProp == LoopType.LOOP_TYPE_INFINITY) {
            ret = -1;
        } else {
            // MaxLoopCount counts passes including the first. For example, a delay of 0.5, a pass
            // of 1, an interval of 0.25 and 3 loops gives 0.5 + 1 + 2 × 1.25 = 4.0.
            ret = DelayTime + AnimationTime;

            // Loopの場合は加算時間をふやす
            if (LoopTypeProp == LoopType.LOOP_TYPE_COUNT) {
                float time = LoopInterval + AnimationTime;
                ret += time * (MaxLoopCount - 1);
            }
        }

        return ret;
    }

    /// <summary>
    /// アニメーション位置を返す
    /// </summary>
    /// <returns>The position.</returns>
    public float GetPosition() {
        return mPosition;
    }

    /*===== MonoBehaviour override =====*/

    void Start() {
        // The eased position is applied at start only if the animation starts unpaused.
        RefreshProperty(!IsPause);
    }

    void Update() {
        if (IsPlaying()) {
            // 待機mMode
            if (_WaitDelay()) {
                return;
            }

            // The delay frames are spent entirely in _WaitDelay, so the routine only sees frames
            // after the delay.
            mUpdateProc();

            // 位置を更新
            if (mPosition != mManager.Position && !IgnoreApplyTarget) {
                // With IgnoreApplyTarget set, the clock still advances, but the target and
                // listeners are not updated.
                _SetPosition(mManager.Position);
            }
        }
    }

    /*===== Private =====*/

    protected virtual void _Reset(DLGUI iGUI) {
    }

    // ループしない更新
    private void _UpdateNoneLoop() {
        CurrentAnimationTime += Time.deltaTime;
        // Clamped to the exact total so that IsFinishAnimation's equality check holds.
        if (CurrentAnimationTime >= mTotalAnimationTime) {
            CurrentAnimationTime = mTotalAnimationTime;
            _FinishAnimation();
        }

        // 時間を更新
        _RefreshTime();
    }

    // ループする更新
    private void _UpdateLoop() {
        // 更新する前のループ数
        int prevLoop = _GetLoopCount();

        // The loop count is compared before and after this step to detect a boundary crossed
        // during the frame.
        CurrentAnimationTime += Time.deltaTime;

        // 更新した後のループ数
        int currentLoop = _GetLoopCount();
        
        // If one frame skips several loops, only one boundary is handled, and the event reports
        // the latest count.
        if (prevLoop != currentLoop) {
            // 回数ループの場合は終了時間を超えているかどうか見る
            if (LoopTypeProp == LoopType.LOOP_TYPE_COUNT && currentLoop >= MaxLoopCount) {
                // A count loop reaches MaxLoopCount exactly at the total length. The clock may
                // overshoot it here, and _RefreshTime below clamps it back.
                _FinishAnimation();
            } else {
                // ループアニメーションの種類がリバースの時は0.0→1.0 → 1.0→0.0で戻す処理を加える
                if (LoopKindProp == LoopKind.LOOP_REVERSE_FLIP &&
                    InOutType != DLEasing.InOutType.EASING_INOUT_TYPE_INOUT) {
                    DLEasing.InOutType inOutType = InOutType;
                    // A fresh manager is created with the direction for this pass, as in
                    // RefreshProperty.
                    if (currentLoop % 2 == 1) {
                        // ループした回数が偶数の時
                        inOutType = (InOutType == DLEasing.InOutType.EASING_INOUT_TYPE_IN ?
                                DLEasing.InOutType.EASING_INOUT_TYPE_OUT :
                                DLEasing.InOutType.EASING_INOUT_TYPE_IN);
                    }
                    
                    // イーシングマネージャーの初期化
                    _InitializeManager(Type, inOutType);
                }
                
                // ループの間隔があるか
                if (LoopInterval > 0f) {
                    // The wait is measured from the current clock, which may already be past the
                    // boundary by part of a frame.
                    mWaitIntervalTime = CurrentAnimationTime + LoopInterval;
                    mUpdateProc = _WaitLoopInterval;
                }

                // ループしたイベントを通知 ループ回数＋１
                LoopAnimation.Invoke(this, currentLoop);
            }
        }

        // 時間を更新
        _RefreshTime();
    }

    // ループアニメーションの間隔待格
    private void _WaitLoopInterval() {
        // _RefreshTime is not called while waiting, so the manager keeps the time it was given at
        // the boundary and the position holds.
        CurrentAnimationTime += Time.deltaTime;

        // ループ間隔時間が終了した
        if (CurrentAnimationTime > mWaitIntervalTime) {
            // The clock snaps back to the exact end of the interval, so the next pass starts on
            // schedule.
            CurrentAnimationTime = mWaitIntervalTime;
            mUpdateProc = _UpdateLoop;
        }
    }

    // イージングマネージャの初期化
    private void _InitializeManager(DLEasing.Type iType, DLEasing.InOutType iInOutType) {
        // マネージャの初期化
        mManager = new DLEasingManager(iType, iInOutType);
        // EndTime covers one pass. The time fed in by _RefreshTime grows past it across passes,
        // and the Loop mode set below decides how that is read.
        mManager.EndTime = AnimationTime;

        // ループ無し以外の場合
        if (LoopTypeProp != LoopType.LOOP_TYPE_NONE) {
            // Both REVERSE and REVERSE_FLIP use the manager's LOOP_REVERSE. REVERSE_FLIP
            // additionally swaps In and Out elsewhere.
            mManager.Loop = (LoopKindProp == LoopKind.LOOP_RESTART ?
                    DLEasingManager.LoopType.LOOP :
                    DLEasingManager.LoopType.LOOP_REVERSE);
        }
    }

    // 時間を更新
    private void _RefreshTime() {
        float currentTime = 0f;
        
        // 終了時刻を超えているか
        if (mTotalAnimationTime > 0 && CurrentAnimationTime >= mTotalAnimationTime) {
            // Only finite animations reach this branch.
            CurrentAnimationTime = mTotalAnimationTime;
            
            // The end of the pass is shown for DESTROY, for a non-looping PAUSE, and for a count
            // loop with an even MaxLoopCount that is not FRONT_PAUSE. Every other case passes 0.
            // For example, a PAUSE count loop of 3 passes 0, while a count loop of 2 passes
            // EndTime.
            currentTime = ((EndAnimationTypeProp == EndAnimationType.END_ANIM_DESTROY ||
                    (LoopTypeProp == LoopType.LOOP_TYPE_NONE && EndAnimationTypeProp == EndAnimationType.END_ANIM_PAUSE) ||
                    (LoopTypeProp == LoopType.LOOP_TYPE_COUNT &&
                    EndAnimationTypeProp != EndAnimationType.END_ANIM_FRONT_PAUSE &&
                    (MaxLoopCount % 2 == 0))) ?
                    mManager.EndTime : 0f);
        } else {
            // Same loop-count formula as in RefreshProperty and _GetLoopCount.
            float time = CurrentAnimationTime - (DelayTime + AnimationTime);
            int loopCount = (time < 0.0f ? 0 : (int)(time / (LoopInterval + AnimationTime)) + 1);
            
            // 現在の時間計算
            if (loopCount <= 0f) {
                // During the first pass this is simply the time since the delay ended. It would be
                // negative if SetTime placed the clock inside the delay.
                currentTime = CurrentAnimationTime - DelayTime;
            } else {
                // Whole passes already played, with intervals excluded. For example, a pass of 1,
                // an interval of 0.5 and a clock of 2.2 give 1, and 0.7 is added below, for 1.7.
                currentTime = AnimationTime * loopCount;
                time -= ((loopCount - 1) * (LoopInterval + AnimationTime));
                
                // ループのインターバル中である
                if (time < LoopInterval) {
                    // Inside an interval the time stays at the end of the finished passes. For
                    // RESTART with LoopResetartIntervalTop set, a tiny offset is added to it.
                    if (LoopKindProp == LoopKind.LOOP_RESTART) {
                        if (LoopResetartIntervalTop) {
                            // 誤差1/100000秒の位置から開始することで一度リセットしているように見せる
                            currentTime += 1e-5f;
                        }
                    }
                } else {
                    currentTime += (time - LoopInterval);
                }
            }
        }

        // マネージャへ現在時間を渡す
        mManager.Time = currentTime;
    }

    // イージングが変更した
    private void _SetPosition(float iPosition) {
        mPosition = iPosition;
        // Refresh runs before the event, so listeners see the target already updated.
        this.Refresh();

        // イベントを通知
        ChangeParameter.Invoke(this);
    }

    // ディレイ中
    private bool _WaitDelay() {
        // The frame that crosses DelayTime is snapped to it, and the rest of that frame's delta is
        // dropped. For example, 0.48 plus 0.033 with a delay of 0.5 becomes 0.5, and playback
        // starts on the next frame.
        bool is_delay = (CurrentAnimationTime < DelayTime);
        
        if (is_delay) {
            CurrentAnimationTime += Time.deltaTime;
            if (CurrentAnimationTime > DelayTime) {
                CurrentAnimationTime = DelayTime;
            }
        }
        
        return is_delay;
    }
    
    // アニメーションが終了した時に呼ばれる
    private void _FinishAnimation() {
        if (EndAnimationTypeProp == EndAnimationType.END_ANIM_DESTROY) {
            FinishAnimation.Invoke(this);
            // The event fires before Destroy, so listeners can still read this component.
            Destroy(this);
        } else {
            // Pausing stops later Update calls, but this frame's position is still applied.
            IsPause = true;
            FinishAnimation.Invoke(this);
        }
    }
    
    // 現在のループ回数を取得
    private int _GetLoopCount() {
        // Non-looping animations always report 0, so _UpdateLoop's boundary check never triggers
        // for them.
        if (LoopTypeProp == LoopType.LOOP_TYPE_NONE || mTotalAnimationTime == 0) {
            return 0;
        }
        
        float time = CurrentAnimationTime - (AnimationTime + DelayTime);
        if (time < 0) {
            return 0;
        }
        
        float animeTime = AnimationTime + LoopInterval;
        // Counts from 1 once the first pass ends. A clock of 1.0 with no delay and a pass of 1
        // already gives 1.
        int loopCount = ((int)(time / animeTime) + 1);
        return loopCount;
    }
}
}
