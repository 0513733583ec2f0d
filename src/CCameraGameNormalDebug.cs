/*
 * Debug camera moved with pad input. Each Execute places it on a sphere around the origin, using
 * the spherical coordinates in the camera manager's CameraSettingParam. Execute then applies the
 * move mode chosen by _debugMoveType and writes position, rotation, view angle and look-at point
 * to the base CCamera and back into the settings. Pixel and camera-position modes build up an
 * offset in _diffPos that carries over between calls. Character mode instead steps the settings'
 * world test location and rotation.
 */
using UnityEngine;

/// <summary>
/// デバッグ・通常カメラ制御.
/// </summary>
public class CCameraGameNormalDebug : CCamera {
	/// <summary>
	/// Move modes; _debugMoveType picks one and starts at character mode, and nothing in this class
	/// changes it.
	/// </summary>
	const int EX_DEBUG_MOVE_TYPE_OFF = 0;
	const int EX_DEBUG_MOVE_TYPE_PIXEL_POS_TRANSLATE = 1;
	const int EX_DEBUG_MOVE_TYPE_CAMERA_POS_TRANSLATE = 2;
	const int EX_DEBUG_MOVE_TYPE_CHARACTER_TRANSLATE = 3;

	int _debugMoveType = EX_DEBUG_MOVE_TYPE_CHARACTER_TRANSLATE;
	/// <summary>
	/// When true the camera uses world up; when false, up points from the camera back toward the z
	/// axis within the xy plane.
	/// </summary>
	bool _isCameraUp = true;

	/// <summary>
	/// Offset added to the sphere position on every call; it keeps its value across Execute calls.
	/// </summary>
	Vector3 _diffPos = Vector3.zero;
	Vector3 _diffLookAt = Vector3.zero;

	public CCameraGameNormalDebug() { }

	public override void Init() {
		base.Init();
	}

	public override bool Activate(CameraPOV cache, BellaZa.CAMERA_LABEL prev) {
		return true;
	}

	/// <summary>
	/// Deactivate loads the cached POV into this camera.
	/// </summary>
	public override void Deactivate(CameraPOV cache) {
		this.SetCameraPOV(cache);
	}

	public override CCameraIF.CAM_STATE Execute(float timeSec) {
		CameraSettingParam param = SingletonMonoBehaviour<CameraManager>.Instance.CameraParam;

		if (param) {
			Vector3 vPos = Vector3.zero;
			Vector3 vLookAt = Vector3.zero;
			Vector3 vRot;

			// x is elevation, y is azimuth and z is radius. For example (0,0,10) gives position
			// (10,0,0), and elevation 90 gives about (0,10,0).
			float distToTarget = param._debugNormalCamSphericalCoord.z;
			float phi = param._debugNormalCamSphericalCoord.y * Mathf.Deg2Rad;
			float theta = param._debugNormalCamSphericalCoord.x * Mathf.Deg2Rad;

			float fV_Tmp = Mathf.Cos(theta);
			vPos.y = distToTarget * Mathf.Sin(theta);
			vPos.x = distToTarget * Mathf.Cos(phi) * fV_Tmp;
			vPos.z = distToTarget * Mathf.Sin(phi) * fV_Tmp;

			// The branches below test only the sign: right and up count when positive, left and
			// down count when negative.
			float analog_R = Pce2Input.SystemInput.GetAnalog(HumanInput.SystemInputLabel.RIGHT);
			float analog_L = Pce2Input.SystemInput.GetAnalog(HumanInput.SystemInputLabel.LEFT);
			float analog_U = Pce2Input.SystemInput.GetAnalog(HumanInput.SystemInputLabel.UP);
			float analog_D = Pce2Input.SystemInput.GetAnalog(HumanInput.SystemInputLabel.DOWN);
			float analog_RSR = Pce2Input.SystemInput.GetAnalog(HumanInput.SystemInputLabel.RSR);
			float analog_RSL = Pce2Input.SystemInput.GetAnalog(HumanInput.SystemInputLabel.RSL);
			float analog_RSU = Pce2Input.SystemInput.GetAnalog(HumanInput.SystemInputLabel.RSU);
			float analog_RSD = Pce2Input.SystemInput.GetAnalog(HumanInput.SystemInputLabel.RSD);
			bool trigL_R1 = Pce2Input.SystemInput.IsLevel(HumanInput.SystemInputLabel.R1);
			bool trigL_L1 = Pce2Input.SystemInput.IsLevel(HumanInput.SystemInputLabel.L1);
			bool trigL_R2 = Pce2Input.SystemInput.IsLevel(HumanInput.SystemInputLabel.R2);
			bool trigL_L2 = Pce2Input.SystemInput.IsLevel(HumanInput.SystemInputLabel.L2);

			switch (_debugMoveType) {
			case EX_DEBUG_MOVE_TYPE_OFF:
				break;
			case EX_DEBUG_MOVE_TYPE_PIXEL_POS_TRANSLATE:
				// Each call adds analog × 5 to the x or y offset, so holding full right adds 5 per
				// Execute; timeSec is not used.
				const float fMOVE_PIXEL = 5f;
				if (analog_R > 0) {
					_diffPos.x += analog_R * fMOVE_PIXEL;
				}
				if (analog_L < 0) {
					_diffPos.x += analog_L * fMOVE_PIXEL;
				}
				if (analog_U > 0) {
					_diffPos.y += analog_U * fMOVE_PIXEL;
				}
				if (analog_D < 0) {
					_diffPos.y += analog_D * fMOVE_PIXEL;
				}
				break;
			case EX_DEBUG_MOVE_TYPE_CAMERA_POS_TRANSLATE:
				const float fROT = 3f;
				// The current offset vector is turned 3 degrees per call, about the back axis or
				// about a right axis derived from it. The difference from the plain sphere
				// position is stored back, so _diffPos holds the turn.
				Vector3 after = (vPos - vLookAt) + _diffPos;
				if (analog_R > 0) {
					after = Quaternion.AngleAxis(-fROT, Vector3.back) * after;
				}
				if (analog_L < 0) {
					after = Quaternion.AngleAxis(fROT, Vector3.back) * after;
				}
				if (analog_U > 0) {
					Quaternion rot = Quaternion.FromToRotation(Vector3.back, after);
					Vector3 right = rot * Vector3.right;
					after = Quaternion.AngleAxis(-fROT, right) * after;
				}
				if (analog_D < 0) {
					Quaternion rot = Quaternion.FromToRotation(Vector3.back, after);
					Vector3 right = rot * Vector3.right;
					after = Quaternion.AngleAxis(fROT, right) * after;
				}
				_diffPos = after - (vPos - vLookAt);
				break;
			case EX_DEBUG_MOVE_TYPE_CHARACTER_TRANSLATE:
				// Steps of 1 per call for each held input. Position steps are reversed against the
				// stick: right lowers x.
				const float fACC = 1f;
				if (analog_R > 0) {
					param._worldTestLocation.x -= fACC;
				}
				if (analog_L < 0) {
					param._worldTestLocation.x += fACC;
				}
				if (analog_U > 0) {
					param._worldTestLocation.y -= fACC;
				}
				if (analog_D < 0) {
					param._worldTestLocation.y += fACC;
				}
				if (trigL_L1) {
					param._worldTestLocation.z += fACC;
				}
				if (trigL_R1) {
					param._worldTestLocation.z -= fACC;
				}
				if (analog_RSR > 0) {
					param._worldTestRotation.y += fACC;
				}
				if (analog_RSL < 0) {
					param._worldTestRotation.y -= fACC;
				}
				if (analog_RSU > 0) {
					param._worldTestRotation.x -= fACC;
				}
				if (analog_RSD < 0) {
					param._worldTestRotation.x += fACC;
				}
				if (trigL_L2) {
					param._worldTestRotation.z += fACC;
				}
				if (trigL_R2) {
					param._worldTestRotation.z -= fACC;
				}
				break;
			}

			// The offset is applied after the mode switch, so this call's input takes effect in
			// the same frame.
			vPos += _diffPos;

			if (_isCameraUp) {
				vRot = Quaternion.LookRotation(vLookAt - vPos, Vector3.up).eulerAngles;
			} else {
				Vector3 vUp = new Vector3(-vPos.x, -vPos.y, 0);
				vRot = Quaternion.LookRotation(vLookAt - vPos, vUp).eulerAngles;
			}

			// _debugNormalCamLookAtPos moves only the final position; the rotation was computed
			// toward the origin and does not change with it.
			this.SetLocalPosition(vPos + param._debugNormalCamLookAtPos);
			this.SetLocalRotation(vRot);
			this.SetViewPers(param._debugNormalCamViewPers);
			this.SetLookatPoint(vLookAt);

			// 結果を反映
			param._debugNormalCamPos = _localPos;
			param._debugNormalCamRot = _localRot;

			// Pressing RU logs the current position and rotation.
			if (Pce2Input.SystemInput.IsTrig(HumanInput.SystemInputLabel.RU)) {
				Debug.Log("Pos(" + _localPos.x + "," + _localPos.y + "," + _localPos.z + ") Rot(" + _localRot.x + "," + _localRot.y + "," + _localRot.z + ") " );
			}
		}


		// Always reports running; this camera never ends by itself.
		return CCameraIF.CAM_STATE.kRUNNING;
	}

	public override CCameraIF Clone() {
		return null;
	}
}
