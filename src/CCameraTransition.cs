using UnityEngine;

public abstract class CCameraTransition {
	protected float _interpTime;
	protected int _state;
	protected string _name;

	// 上書きする時間
	private float	_OverwriteInterpolateTime;
	// 時間を上書きするか？
	private bool	_OverwriteInterpolateTimeEnable;

	public CCameraTransition() {
		_state = 0;
		_interpTime = 0.0f;
		Name = string.Empty;
		_OverwriteInterpolateTime = 0.0f;
		_OverwriteInterpolateTimeEnable = false;
	}

	public CCameraTransition(string name) {
		_state = 0;
		_interpTime = 0.0f;
		Name = name;
		_OverwriteInterpolateTime = 0.0f;
		_OverwriteInterpolateTimeEnable = false;
	}

	public CCameraTransition(CCameraTransition other) {
		_state = other._state;
		_interpTime = other._interpTime;
		Name = other._name;
		_OverwriteInterpolateTime = other._OverwriteInterpolateTime;
		_OverwriteInterpolateTimeEnable = other._OverwriteInterpolateTimeEnable;
	}

	/// <summary>
	/// 名前を取得.
	/// </summary>
	public string Name {
		get {
			return _name;
		}
		set {
			_name = value;
		}
	}


	/// <summary>
	/// 実行.
	/// </summary>
	/// <param name="timeSec">更新間隔時間[秒数]</param>
	/// <param name="srcPOV">切り替え元POV</param>
	/// <param name="dstPOV">切り替え先POV</param>
	/// <param name="newPOV">切り替え後新POV</param>
	/// <returns>終了通知・ false: 未終了, true: 終了</returns>
	public bool Execute(float timeSec, CameraPOV srcPOV, CameraPOV dstPOV, ref CameraPOV newPOV) {
		CameraPOV srcPov = srcPOV;
		CameraPOV dstPov = dstPOV;
		// Blending works in absolute positions; the destination world offset is subtracted again
		// afterwards so the result is relative to the destination.
		srcPov.localPosition += srcPov.worldPos;
		dstPov.localPosition += dstPov.worldPos;

		// Init runs only on the first Execute after construction or Reset.
		if (_state == 0) {
			Init(srcPov, dstPov);

			// 切り替え時間を時間でかけて上書き
			if (_OverwriteInterpolateTimeEnable) {
				// The override replaces whatever time Init computed.
				_interpTime = _OverwriteInterpolateTime;
			}

			_state++;
		}

		// 切り替え時間を時間でかけて上書きの場合
		if (_OverwriteInterpolateTimeEnable) {
			// 切り替え時間を０秒の場合
			if (_interpTime == 0.0f) {
				newPOV = dstPOV;
				return true;
			}
		}

		bool retVal = Update(timeSec, srcPov, dstPov, ref newPOV);
		newPOV.localPosition -= dstPOV.worldPos;
		newPOV.worldPos = dstPOV.worldPos;

		return retVal;
	}

	/// <summary>
	/// 切り替え時間を時間でかけて上書きの設定.
	/// </summary>
	/// <param name="InterpolateTime">秒数</param>
	public void OverwriteInterpolateTime( float InterpolateTime ) {
		// Stored in the same unit as Init's time, the value multiplied by the inverse frame rate.
		_OverwriteInterpolateTime = InterpolateTime * GlobalTimer.GetFramePerSecInv();
		_OverwriteInterpolateTimeEnable = true;
	}

	/// <summary>
	/// リセット.
	/// </summary>
	public virtual void Reset() {
		_state = 0;
		_interpTime = 0.0f;

		_OverwriteInterpolateTime = 0.0f;
		_OverwriteInterpolateTimeEnable = false;
	}

	/// <summary>
	/// クローン生成.
	/// </summary>
	public abstract CCameraTransition Clone();
	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="srcPOV">切り替え元POV</param>
	/// <param name="destPOV">切り替え先POV</param>
	public abstract void Init(CameraPOV srcPOV, CameraPOV destPOV);
	/// <summary>
	/// 更新.
	/// </summary>
	/// <param name="timeSec">更新間隔時間[秒数]</param>
	/// <param name="srcPOV">切り替え元POV</param>
	/// <param name="destPOV">切り替え先POV</param>
	/// <param name="newPOV">切り替え後新POV</param>
	/// <returns>終了通知・ false: 未終了, true: 終了</returns>
	public abstract bool Update(float timeSec, CameraPOV srcPOV, CameraPOV destPOV, ref CameraPOV newPOV);
}
