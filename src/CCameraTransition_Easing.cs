/*
 * Transition that blends position, rotation and view angle from a source POV to a destination POV.
 * The duration is the settings' _transitionEasingTime times GlobalTimer.GetFramePerSecInv, and the
 * blend follows a two-part power curve. _timer adds up timeSec until it reaches the duration. TYPE
 * chooses the full curve, only its first or second half, or a variant where rotation or position
 * finishes first.
 */
using UnityEngine;

public class CCameraTransition_Easing : CCameraTransition {
	public enum TYPE {
		kDEFAULT,
		kBEGIN,
		kEND,
		kPrecRot,
		kPrecTransPers,
	};
	TYPE _type;

	/// <summary>
	/// Elapsed time; Reset clears it and Clone copies it.
	/// </summary>
	float _timer;

	public CCameraTransition_Easing(TYPE type) {
		_type = type;
		_timer = 0.0f;
	}

	public CCameraTransition_Easing(CCameraTransition_Easing other) : base(other) {
		_type = other._type;
		_timer = other._timer;
	}


	public override void Reset() {
		base.Reset();
		_timer = 0.0f;
	}

	public override CCameraTransition Clone() {
		return new CCameraTransition_Easing(this);
	}

	public override void Init(CameraPOV srcPOV, CameraPOV destPOV) {
		CameraSettingParam param = SingletonMonoBehaviour<CameraManager>.Instance.CameraParam;

		// If the settings are missing, the duration falls back to 1.0.
		_interpTime = param ? param._transitionEasingTime * GlobalTimer.GetFramePerSecInv() : 1.0f;
		_timer = 0.0f;
	}

	public override bool Update(float timeSec, CameraPOV srcPOV, CameraPOV dstPOV, ref CameraPOV newPOV) {
		bool retval = false;

		_timer += timeSec;
		// Finishes on the first call where the timer exceeds the duration; a timer exactly equal
		// to it finishes on the next call.
		if ( _timer > _interpTime ) {
			_timer = _interpTime;
			retval = true;
		}

		// A duration of 0 jumps straight to the end value.
		float ratio = (_interpTime > 0.0f) ? _timer / _interpTime : 1.0f;
		// Strength -30 makes each half of the curve a power of 3.7, as worked out in SingleEasing.
		float easingValue = -30f;

		float p_ratio, r_ratio;


		switch (_type) {
		case TYPE.kDEFAULT:
		default:
			p_ratio = CCameraTransition_Easing.Easing(easingValue, ratio, 0.5f, 0.5f);
			r_ratio = p_ratio;
			break;

		case TYPE.kBEGIN:
			// kBEGIN uses only the first half of the curve, stretched to 0..1: ratio 1 becomes
			// 0.5, which gives 0.5, and doubled gives 1.
			ratio *= 0.5f;
			p_ratio = CCameraTransition_Easing.Easing(easingValue, ratio, 0.5f, 0.5f);
			p_ratio *= 2;
			r_ratio = p_ratio;
			break;

		case TYPE.kEND:
			// kEND uses only the second half: ratio 0 becomes 0.5, which gives 0.5, and (0.5 -
			// 0.5) × 2 = 0.
			ratio = 0.5f + ratio * 0.5f;
			p_ratio = CCameraTransition_Easing.Easing(easingValue, ratio, 0.5f, 0.5f);
			p_ratio = (p_ratio - 0.5f) * 2;
			r_ratio = p_ratio;
			break;

		case TYPE.kPrecRot:
			//回転を先にしたバージョン
			p_ratio = CCameraTransition_Easing.Easing(easingValue, ratio, 0.5f, 0.5f);
			// Rotation reaches its destination at half time, while position and view angle take
			// the full time.
			r_ratio = CCameraTransition_Easing.Easing(easingValue, Mathf.Clamp01(ratio * 2), 0.5f, 0.5f);
			break;

		case TYPE.kPrecTransPers:
			//座標・視野角を先にしたバージョン
			p_ratio = CCameraTransition_Easing.Easing(easingValue, Mathf.Clamp01(ratio * 2), 0.5f, 0.5f);
			r_ratio = CCameraTransition_Easing.Easing(easingValue, ratio, 0.5f, 0.5f);
			break;
		}

		// 座標
		newPOV.localPosition = Vector3.Lerp(srcPOV.localPosition, dstPOV.localPosition, p_ratio);

		// 回転
		newPOV.localRotation = Quaternion.Slerp(Quaternion.Euler(srcPOV.localRotation), Quaternion.Euler(dstPOV.localRotation), r_ratio).eulerAngles;

		// 視野角
		newPOV.viewPers = Mathf.Lerp(srcPOV.viewPers, dstPOV.viewPers, p_ratio);

		return retval;
	}

	/// <summary>
	/// 単発のイージング計算
	/// </summary>
	/// <param name="Start">イージングの開始値</param>
	/// <param name="End">イージングの終了値</param>
	/// <param name="Ratio">イージングの強度（-1.0〜+1.0）</param>
	/// <param name="Time">イージングタイム（0.0〜1.0</param>
	private static float SingleEasing(float Start, float End, float Ratio, float Time)
	{
		// イージング強度
		float EASING_POWER = 10;

		// イージングが掛かる率を算出
		if(Ratio <= 0) {
			// With Ratio -30 the exponent is (1-10)/100 × -30 + 1 = 3.7, so the value starts
			// slowly: Time^3.7.
			float Eval = (1 - EASING_POWER) / 100 * Ratio + 1;
			return Start + (End - Start) * Mathf.Pow(Time, Eval);
		} else {
			// With Ratio 30 the exponent is also 3.7, but it is applied to 1 - Time, so the value
			// starts fast and slows near End.
			float Eval = (EASING_POWER - 1) / 100 * Ratio + 1;
			return End - (End - Start) * Mathf.Pow(1 - Time, Eval);
		}
	}
	/// <summary>
	/// イージングを計算する
	/// </summary>
	/// <param name="EasingValue">イージングの強度（-1.0〜+1.0）</param>
	/// <param name="TimeRatio">時間（0.0〜1.0）</param>
	/// <param name="CenterX">イージングの中心・X</param>
	/// <param name="CenterY">イージングの中心・Y</param>
	public static float Easing(float EasingValue, float TimeRatio, float CenterX, float CenterY)
	{
		// 時間が進んでいない場合は値が変化してないので戻る
		if(TimeRatio <= 0) return 0;
		
		// 時間が終点を超えている場合はそのまま線形で
		if(TimeRatio >= 1) return 1;
		
		// イージング
		if(TimeRatio < CenterX) {
			// 中心までの時間
			float EasingTime = TimeRatio / CenterX;
			
			// イージング計算
			float Ans = SingleEasing(0, CenterY, EasingValue, EasingTime);
			// Below CenterX the curve rises from 0 to CenterY with the slow start. For example,
			// strength -30 and TimeRatio 0.25 give EasingTime 0.5 and 0.5 × 0.5^3.7 ≈ 0.038.
			return Ans;
		} else {
			// 中心から先の時間
			float EasingTime = (TimeRatio - CenterX) / (1 - CenterX);
			
			// イージング計算
			float Ans = SingleEasing(CenterY, 1, -EasingValue, EasingTime);
			// Past CenterX the strength is negated so the curve slows toward 1, which makes it
			// symmetric about the center; TimeRatio 0.75 gives about 0.962.
			return Ans;
		}
	}

	public static float DefaultEasing(float TimeRatio)
	{
		// Strength -20 gives an exponent of 2.8, a gentler curve than the -30 used by Update.
		return Easing(-20, TimeRatio, 0.5f, 0.5f);
	}
};
