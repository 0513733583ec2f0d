/*
 * Camera for moving between floors. It holds the normal position and look-at point and, when
 * enabled, animates the view angle as the normal view angle times a curve over the transition
 * time. When map size correction applies, it also drives the GameFramework size rate that
 * BellaZaSet.Update multiplies into the orthographic size. Activate restarts the timer, Execute
 * advances it by a fixed 1, and Deactivate puts the rate back to 1.
 */
using UnityEngine;

/// <summary>
/// 異階層移動時のカメラ制御.
/// </summary>
public class CCameraGameStageUpdate : CCamera {
	/// <summary>
	/// Set on Activate when the map change flag is OTHER_FLOOR_REV, or through SetReverse.
	/// </summary>
	bool			_isReverse;
	PCE2.CountTimer	_timer = new PCE2.CountTimer(false);

	public CCameraGameStageUpdate() {
		_isReverse = false;
	}

	public override void Init() {
		base.Init();
	}

	public override bool Activate(CameraPOV cache, BellaZa.CAMERA_LABEL prev) {
		_isReverse = GameFramework.Instance.GetMapFramework().GetMapChangeFlag() == GameFramework.ChangeMapFlag.OTHER_FLOOR_REV ? true : false;
		// Restarting the timer makes each transition start from the beginning of the curve.
		_timer.Reset(true);
		return true;
	}

	public override void Deactivate(CameraPOV cache) {
		// Restores the rate to 1 so the orthographic size is not left scaled after the transition.
		if (IsEnableMoveMapSize()) {
			GameFramework.Instance.SetDisablePerspectiveCameraSizeRate(1.0f);
		}
	}

	public override CCameraIF.CAM_STATE Execute(float timeSec) {
		CameraSettingParam param = SingletonMonoBehaviour<CameraManager>.Instance.CameraParam;

		if (param) {
			//※座標は下の階からくるので通常カメラと同座標なのでここでも同じ値を入れる.
			SetLocalPosition(param._normalCamPos);
			
			// 視向ベクトルから求める
			Vector3 direction = param._normalCamLookAt - param._normalCamPos;
			Quaternion rot = Quaternion.LookRotation(direction);
			SetLocalRotation(rot.eulerAngles);
			
			//マップ毎に持っている視野角を遷移させる.
			if (param._isEnableMoveMapViewPers) {
				//※視野角は上の階からくるので上の階の通常カメラと同視野角からスタートさせる.
				AnimationSettingParam animParam = SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();
				// Progress from 0 to 1. For example, timer 15 with a maximum of 30 gives 0.5, and
				// the view angle becomes the normal view angle × curve(0.5).
				float fRate = this._timer.GetTime() / animParam._otherStageTransAnimTimeStayMax;	//全体上で何パーセント進んでいるか
				fRate = Mathf.Clamp01(fRate);
				float fValue = 1f;
				// From progress 1 onward the curve is no longer used and the plain normal view
				// angle applies.
				if (fRate < 1f) {
					fValue = param._moveMapViewPers.Evaluate(fRate);
					SetViewPers(param._normalCamViewPers * fValue);

				}
				else {
					SetViewPers(param._normalCamViewPers);
				}
			}
			else {
				SetViewPers(param._normalCamViewPers);
			}

			if (IsEnableMoveMapSize()) {
				//階移動時のマップサイズのサイズ補正.
				AnimationSettingParam animParam = SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();
				float fRate = this._timer.GetTime() / animParam._otherStageTransAnimTimeStayMax;	//全体上で何パーセント進んでいるか
				fRate = Mathf.Clamp01(fRate);
				float fValue = 1f;
				if (fRate < 1f) {
					fValue = param._moveMapSize.Evaluate(fRate);
				}
				// The rate is written on every call and becomes 1 once progress reaches 1.
				GameFramework.Instance.SetDisablePerspectiveCameraSizeRate(fValue);
			}
		}

		// The timer advances by a fixed 1 per call, not by timeSec.
		this._timer.Update(1);

		return CCameraIF.CAM_STATE.kRUNNING;
	}

	public override CCameraIF Clone() {
		return null;
	}

	/// <summary>
	/// 階移動時のマップサイズを補正する処理を、有効にするかどうか.
	/// マップの大きさが異なるが、パースのついているカメラを利用する、特殊な場合は、マップチップのサイズの都合上、このままでは移動出来ないので、それなりに整合性が取れるように修正する.
	/// 特殊な座標を使用している or ギミックなどで変則的にデバッグを行ってうまくいかないおかしいなど、不都合が起こる可能性がある.
	/// </summary>
	protected bool IsEnableMoveMapSize() {
		// Correction applies only when the settings flag is on and the map change flag is
		// OTHER_FLOOR or OTHER_FLOOR_REV.
		CameraSettingParam param = SingletonMonoBehaviour<CameraManager>.Instance.CameraParam;
		if (!param._isEnableMoveMapSize) {
			return false;
		}

		MapFramework mapFrame = GameFramework.Instance.GetMapFramework();
		if (mapFrame.GetMapChangeFlag() != GameFramework.ChangeMapFlag.OTHER_FLOOR &&
			mapFrame.GetMapChangeFlag() != GameFramework.ChangeMapFlag.OTHER_FLOOR_REV) {
			return false;
		}
		return true;
	}

	public void SetReverse(bool reverse)
	{
		_isReverse = reverse;
	}
}
