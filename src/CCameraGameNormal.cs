/*
 * Fixed gameplay camera. Each frame it takes the normal position, look-at direction and field of
 * view from CameraManager's setting parameters and keeps reporting kRUNNING. Activation does
 * nothing, and deactivation adopts the POV it is given.
 */
using UnityEngine;

/// <summary>
/// ゲーム中カメラクラス
/// ノーマル
/// </summary>
public class CCameraGameNormal : CCamera
{
    public override void Init()
    {
        base.Init();
    }

    public override bool Activate(CameraPOV cache, BellaZa.CAMERA_LABEL prev)
    {
        return true;
    }

    public override void Deactivate(CameraPOV cache)
    {
        SetCameraPOV(cache);
    }

    public override CCameraIF.CAM_STATE Execute(float timeSec)
    {
        CameraSettingParam cameraParam = CameraManager.Instance.CameraParam;

        // When this check fails, nothing is set and the camera keeps its previous pose.
        if (cameraParam)
        {
            SetLocalPosition(cameraParam._normalCamPos);
            Vector3 dir = cameraParam._normalCamLookAt - cameraParam._normalCamPos;
            Quaternion q = Quaternion.LookRotation(dir);
            SetLocalRotation(q.eulerAngles);
            float viewPers = cameraParam._normalCamViewPers;
            SetViewPers(viewPers);
        }

        return CCameraIF.CAM_STATE.kRUNNING;
    }

    public override CCameraIF Clone()
    {
        return null;
    }
}
