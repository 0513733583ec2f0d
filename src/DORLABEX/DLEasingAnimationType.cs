/*
 * Turns the eased position from DLEasingAnimationBase into a typed value. Refresh reads
 * GetPosition and passes it to _ChangePosition, where each typed subclass interpolates linearly
 * from BeginParam to EndParam and hands the result to _ChangeParameter. A position of 0 gives
 * BeginParam and 1 gives EndParam. Positions outside that range extrapolate, because nothing
 * clamps them.
 */
using UnityEngine;

namespace DORLABEX {
// easing関数を利用したアニメーションの基底クラス

public abstract class DLEasingAnimationTypeBase<ParameterType> : DLEasingAnimationBase {

    /*===== Attribute =====*/

    /******************************//**
     * (int, float, double, Vector)
     **********************************/
    
    public ParameterType BeginParam; // 初期値
    public ParameterType EndParam; // 目的値

    /*===== Override =====*/

    // オーバーライドメソッド

    public override void Refresh() {
        _ChangePosition(GetPosition());
    }
}

/*===================================================================*/

public abstract class DLEasingAnimationTypeFloat : DLEasingAnimationTypeBase<float> {

    /*===== Override =====*/

    protected abstract void _ChangeParameter(float iParameter);

    protected override void _ChangePosition(float iPosition) {
        _ChangeParameter((BeginParam + (EndParam - BeginParam) * iPosition));
    }

}

/*===================================================================*/

public abstract class DLEasingAnimationTypeInt : DLEasingAnimationTypeBase<int> {

    /*===== Override =====*/
    
    protected abstract void _ChangeParameter(int iParameter);

    protected override void _ChangePosition(float iPosition) {
        // The interpolation is done in float and then truncated toward zero by the cast. For
        // example, 0 to 10 at 0.55 gives 5.5, which becomes 5, and -5.5 becomes -5.
        float val = ((float)BeginParam + (float)(EndParam - BeginParam) * iPosition);
        _ChangeParameter((int)val);
    }
}

/*===================================================================*/

public abstract class DLEasingAnimationTypeVector2 : DLEasingAnimationTypeBase<Vector2> {
    
    /*===== Override =====*/
    
    protected abstract void _ChangeParameter(Vector2 iParameter);

    protected override void _ChangePosition(float iPosition) {
        _ChangeParameter(BeginParam + (EndParam - BeginParam) * iPosition);
    }
}

/*===================================================================*/

public abstract class DLEasingAnimationTypeVector3 : DLEasingAnimationTypeBase<Vector3> {

    /*===== Override =====*/

    protected abstract void _ChangeParameter(Vector3 iParameter);

    protected override void _ChangePosition(float iPosition) {
        _ChangeParameter(BeginParam + (EndParam - BeginParam) * iPosition);
    }
}

}
