/*
 * Moves the camera linearly from a source view to a destination view. Init sets the duration to
 * the camera settings' linear time multiplied by GlobalTimer.GetFramePerSecInv(), or to 1 when no
 * settings exist. Each Update adds the elapsed seconds and clamps at the duration. It then
 * interpolates position, rotation and field of view by the same ratio. Clone copies the running
 * timer through the copy constructor.
 */
using UnityEngine;

/// <summary>
/// カメラ遷移、線形補間
/// </summary>
public class CCameraTransition_Linear : CCameraTransition
{
    private float _timer;


    public CCameraTransition_Linear() : base()
    {
        _timer = 0;
    }
    public CCameraTransition_Linear(CCameraTransition_Linear other) : base(other)
    {
        _timer = other._timer;
    }

    public override void Reset()
    {
        base.Reset();
        _timer = 0;
    }
    public override CCameraTransition Clone()
    {
        return new CCameraTransition_Linear(this);
    }

    public override void Init(CameraPOV srcPOV, CameraPOV destPOV)
    {
        //	遷移時間は設定値に応じて補間値を求める
        CameraSettingParam camParam = SingletonMonoBehaviour<CameraManager>.Instance.CameraParam;
        // The Unity object bool test treats a missing or destroyed settings object as absent.
        _interpTime = ( camParam ? camParam._transitionLinearTime * GlobalTimer.GetFramePerSecInv() : 1.0f );
        _timer = 0;
    }
    public override bool Update(float timeSec, CameraPOV srcPOV, CameraPOV dstPOV, ref CameraPOV newPOV)
    {
        bool isCompleted = false;

        _timer += timeSec;
        if (_timer > _interpTime)
        {
            _timer = _interpTime;
            isCompleted = true;
        }

        // A zero duration gives ratio 1, which jumps to the destination on the first update.
        float ratio = ( _interpTime > 0 ? _timer / _interpTime : 1.0f );

        newPOV.localPosition = Vector3.Lerp(srcPOV.localPosition, dstPOV.localPosition, ratio);

        {
            // Rotation uses quaternion slerp instead of lerping Euler angles, so a turn from 350°
            // to 10° passes through 0° rather than 180°.
            Quaternion q0 = Quaternion.Euler(srcPOV.localRotation);
            Quaternion q1 = Quaternion.Euler(dstPOV.localRotation);

            Quaternion q = Quaternion.Slerp(q0, q1, ratio);

            newPOV.localRotation = q.eulerAngles;
        }

        newPOV.viewPers = Mathf.Lerp(srcPOV.viewPers, dstPOV.viewPers, ratio);

        return isCompleted;
    }
}
