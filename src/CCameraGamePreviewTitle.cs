/*
 * Title preview camera: when the manager's settings exist, each Execute applies their fixed title
 * position, rotation and view angle and reports running. Deactivate loads the cached POV.
 */
using UnityEngine;

/// <summary>
/// タイトルプレビュー用.
/// </summary>
public class CCameraGamePreviewTitle : CCamera {
	public CCameraGamePreviewTitle() { }

	public override void Init() {
		base.Init();
	}

	public override bool Activate(CameraPOV cache, BellaZa.CAMERA_LABEL prev) {
		return true;
	}

	public override void Deactivate(CameraPOV cache) {
		this.SetCameraPOV(cache);
	}

	public override CCameraIF.CAM_STATE Execute(float timeSec) {
		CameraSettingParam param = SingletonMonoBehaviour<CameraManager>.Instance.CameraParam;

		if (param) {
			SetLocalPosition(param._titleCamPos);
			SetLocalRotation(param._titleCamRot);
			SetViewPers(param._titleCamViewPers);
		}

		return CCameraIF.CAM_STATE.kRUNNING;
	}

	public override CCameraIF Clone() {
		return null;
	}
}
