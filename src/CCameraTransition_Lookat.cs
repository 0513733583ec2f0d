/*
 * Camera transition that turns toward the destination's look-at point early and settles into the
 * destination rotation late. It shares the linear transition's timing, including the same
 * _transitionLinearTime setting. Position, rotation and field of view are eased through
 * CCameraTransition_Easing.Easing. The final rotation is a slerp from a look-at rotation toward
 * the eased rotation, and that blend is held at 0 for the first half of the duration.
 */
using UnityEngine;

/// <summary>
/// 注目点カメラ遷移
/// </summary>
public class CCameraTransition_Lookat : CCameraTransition
{
    private float _timer;


    public CCameraTransition_Lookat() : base()
    {
        _timer = 0;
    }
    public CCameraTransition_Lookat(CCameraTransition_Lookat other) : base(other)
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
        return new CCameraTransition_Lookat(this);
    }

    public override void Init(CameraPOV srcPOV, CameraPOV destPOV)
    {
        //	遷移時間は設定値に応じて補間値を求める
        CameraSettingParam camParam = SingletonMonoBehaviour<CameraManager>.Instance.CameraParam;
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

        float ratio = ( _interpTime > 0 ? _timer / _interpTime : 1.0f );

        float pitchAmp = -30.0f;  //カメラ位置になるべく影響を及ぼさないように小さくする
        // This eased ratio drives position, the base rotation and the field of view. The raw ratio
        // is only its input.
        float ratio2 = CCameraTransition_Easing.Easing(pitchAmp, ratio, 0.5f, 0.5f);

        //	カメラ位置に対してベクトル分補間をかける
        newPOV.localPosition = Vector3.Lerp(srcPOV.localPosition, dstPOV.localPosition, ratio2);

        Quaternion qDef;
        {
            Quaternion q0 = Quaternion.Euler(srcPOV.localRotation);
            Quaternion q1 = Quaternion.Euler(dstPOV.localRotation);

            Quaternion q = Quaternion.Slerp(q0, q1, ratio2);
            qDef = q;
        }

        // Faces from the interpolated position toward dstPOV.lookAtPos, with −Z as the up
        // direction.
        Quaternion qLookat = Quaternion.LookRotation((dstPOV.lookAtPos-newPOV.localPosition).normalized, new Vector3(0.0f,0.0f,-1.0f));

        //	注目点の回転を適応する割合を出す
        //	終了近くに遷移開始と同じ向きに補正する値を入れる
        float ratioLookat = 0.0f;
        {
            float timeRange = 0.5f;

            float timeRangeSec = _interpTime * timeRange;
            // In the second half the blend rises through DefaultEasing. Example: a 1 s duration at
            // 0.75 s gives (0.75 − 0.5)/0.5, so DefaultEasing(0.5).
            if (_timer > timeRangeSec)
            {
                ratioLookat = CCameraTransition_Easing.DefaultEasing((_timer-timeRangeSec)/timeRangeSec);
            }
        }

        Quaternion qLerp = Quaternion.Slerp(qLookat, qDef, ratioLookat);

        newPOV.localRotation = qLerp.eulerAngles;

        //	パースはそのまま値を線形補間
        newPOV.viewPers = Mathf.Lerp(srcPOV.viewPers, dstPOV.viewPers, ratio2);

        return isCompleted;
    }
}
