/*
 * Each Execute applies the settings' normal position, view angle and a rotation aimed at the
 * normal look-at point, and always reports running. Deactivate loads the cached POV.
 */
using UnityEngine;

/// <summary>
/// 特殊カメラ制御.
/// </summary>
public class CCameraGameSpecial : CCamera {
	public CCameraGameSpecial() { }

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
			SetLocalPosition(param._normalCamPos);

			// 視向ベクトルから求める
			Vector3 direction = param._normalCamLookAt - param._normalCamPos;
			// The rotation comes from the position-to-look-at direction with world up, so the
			// camera gets no roll.
			Quaternion rot = Quaternion.LookRotation(direction);
			SetLocalRotation(rot.eulerAngles);

			SetViewPers(param._normalCamViewPers);
		}

		return CCameraIF.CAM_STATE.kRUNNING;
	}

	public override CCameraIF Clone() {
		return null;
	}
}
