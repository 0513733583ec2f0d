using UnityEngine;

namespace DORLABEX {

// イージング管理クラス: Time runs in seconds, Position is the eased 0..1 value at that time.

public class DLEasingManager {

    /*===== Attribute =====*/

    public enum LoopType {
        NONE,              // stops at EndTime
        LOOP,              // restarts from 0 after every EndTime
        LOOP_REVERSE,      // plays back and forth
        END_ANIM_REVERSE,  // plays once forward, then once back, then stops at 0
    }

    public float Time;                  // 現在時間
    public float EndTime = 1f;          // 1回の再生時間
    public LoopType Loop = LoopType.NONE;

    private DLEasing.Type mType;
    private DLEasing.InOutType mInOutType;

    /*===== Public =====*/

    public DLEasingManager(DLEasing.Type iType, DLEasing.InOutType iInOutType) {
        mType = iType;
        mInOutType = iInOutType;
    }

    // 現在位置
    public float Position {
        get { return DLEasing.GetPosition(mType, mInOutType, _GetRate()); }
    }

    /*===== Private =====*/

    // Progress through one pass, 0..1, folded by the loop kind. A time that is an exact
    // multiple of EndTime stays at the end of the pass it closes (1 for LOOP).
    private float _GetRate() {
        if (EndTime <= 0f) {
            return 1f;
        }
        float time = Mathf.Max(Time, 0f);
        switch (Loop) {
        case LoopType.LOOP: {
            float rest = time % EndTime;
            return (rest == 0f && time > 0f ? 1f : rest / EndTime);
        }
        case LoopType.LOOP_REVERSE: {
            float rest = time % (EndTime * 2f);
            return (rest <= EndTime ? rest / EndTime : 2f - rest / EndTime);
        }
        case LoopType.END_ANIM_REVERSE: {
            float rest = Mathf.Min(time, EndTime * 2f);
            return (rest <= EndTime ? rest / EndTime : 2f - rest / EndTime);
        }
        default:
            return Mathf.Clamp01(time / EndTime);
        }
    }
}

}
