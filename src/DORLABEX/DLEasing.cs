using UnityEngine;

namespace DORLABEX {

// イージング関数: maps a progress t in 0..1 to an eased position (0 at t=0, 1 at t=1).

public static class DLEasing {

    /*===== Attribute =====*/

    public enum Type {
        EASING_TYPE_LINEAR,
        EASING_TYPE_SINE,
        EASING_TYPE_QUAD,
        EASING_TYPE_CUBIC,
        EASING_TYPE_QUINT,
        EASING_TYPE_BACK,
        EASING_TYPE_BOUNCE,
    }

    public enum InOutType {
        EASING_INOUT_TYPE_IN,      // slow start
        EASING_INOUT_TYPE_OUT,     // slow end
        EASING_INOUT_TYPE_INOUT,   // slow start and end
    }

    /*===== Public =====*/

    public static float GetPosition(Type iType, InOutType iInOutType, float iTime) {
        float t = Mathf.Clamp01(iTime);
        switch (iInOutType) {
        case InOutType.EASING_INOUT_TYPE_IN:
            return _EaseIn(iType, t);
        case InOutType.EASING_INOUT_TYPE_OUT:
            // Out is In played backwards.
            return 1f - _EaseIn(iType, 1f - t);
        default:
            // In over the first half, Out over the second.
            return (t < 0.5f ?
                    _EaseIn(iType, t * 2f) * 0.5f :
                    1f - _EaseIn(iType, (1f - t) * 2f) * 0.5f);
        }
    }

    /*===== Private =====*/

    private const float BACK_OVERSHOOT = 1.70158f;

    private static float _EaseIn(Type iType, float t) {
        switch (iType) {
        case Type.EASING_TYPE_SINE:
            return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
        case Type.EASING_TYPE_QUAD:
            return t * t;
        case Type.EASING_TYPE_CUBIC:
            return t * t * t;
        case Type.EASING_TYPE_QUINT:
            return t * t * t * t * t;
        case Type.EASING_TYPE_BACK:
            // Dips below 0 before rising to 1.
            return t * t * ((BACK_OVERSHOOT + 1f) * t - BACK_OVERSHOOT);
        case Type.EASING_TYPE_BOUNCE:
            return 1f - _BounceOut(1f - t);
        default:
            return t;
        }
    }

    // Falls to 1 and bounces three times, each bounce smaller.
    private static float _BounceOut(float t) {
        const float k = 7.5625f;
        if (t < 1f / 2.75f) {
            return k * t * t;
        }
        if (t < 2f / 2.75f) {
            t -= 1.5f / 2.75f;
            return k * t * t + 0.75f;
        }
        if (t < 2.5f / 2.75f) {
            t -= 2.25f / 2.75f;
            return k * t * t + 0.9375f;
        }
        t -= 2.625f / 2.75f;
        return k * t * t + 0.984375f;
    }
}

}
