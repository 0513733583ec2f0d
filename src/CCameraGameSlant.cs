/*
 * Each Execute places the camera at the settings' normal position and turns it toward the normal
 * look-at point. Unlike CCameraGameSpecial it sets no view angle, so the base camera's current
 * value is kept.
 */
using UnityEngine;

/// <summary>
/// Slant用.
/// </summary>
public class CCameraGameSlant : CCamera {
	public CCameraGameSlant() { }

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
			// LookRotation uses world up, so the camera gets no roll.
			Quaternion rot = Quaternion.LookRotation(direction);
			SetLocalRotation(rot.eulerAngles);
		}

		return CCameraIF.CAM_STATE.kRUNNING;
	}

	public override CCameraIF Clone() {
		return null;
	}
}
