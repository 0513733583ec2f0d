/*
 * Moves a ghost through a special 3D flight during a serial eat. The constructor fills two tables
 * of step handlers. Init scales the model, picks a handler and calls it once with true to set up
 * the flight, then restarts the timer. Update switches the model to 3D after a delay that depends
 * on the ghost's place in the train, calls the handler with false to move it, and then advances
 * the timer by one. Exec00 to Exec04 take the ghost from a start to an end point over _flyTime
 * along an animation curve. Exec10 takes its target and timing from the shared SerialEatUtil and
 * turns the ghost toward the camera with a swing.
 */
using System.Collections.Generic;
using UnityEngine;

public class StateGhostSerialEat3DSp : StateGhostBase 
{
	/// <summary> 
	/// 特殊3D中のキャラクター
	/// </summary>
	public StateGhostSerialEat3DSp()
	{
		// 計時開始
		_modeCnt.Reset(false);

		// 関数テーブル初期化
		_execTbl = new ExecuteFunc[]
		{
			Exec00,
			Exec01, 
			Exec02,
			Exec03,
			Exec04,
		};
	
		// Serial-eat handler table; Init uses it whenever IsUseSerialEatSettingParam returns true.
		_execTbl2 = new ExecuteFunc[]
		{
			Exec10, 
		};
	}
	#region オーバーライド

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Init()
	{
		// Clears the one-time 3D switch so Update can run it again for this entry.
		_isChangeModel = false;


		// モデルのスケールを決める
		AnimationSettingParam param = GetAnimParam();
		// One uniform scale on all three axes.
		float scale = param._SerialEatSpMinionsScale;
		CharaObj.ModelScale = new Vector3(scale, scale, scale);


		// This check always returns true, so Exec10 is chosen and the per-id table lookup is not
		// reached.
		if(IsUseSerialEatSettingParam())
		{
			// 連食時に使用する実行処理を設定
			_execFunc = _execTbl2[0];
		}
		else
		{
			// The id in the setting picks one of Exec00 to Exec04.
			SerialEatSetParam setParam = GetSerialEatSetParam();

			// 通常の実行処理を設定
			_execFunc = _execTbl[setParam._execId];
		}

		// 初期化
		_execFunc(true);

		// 計時開始
		_modeCnt.Reset(true);
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	public override void Update()
	{
		// Runs the switch only once; the flag is set after the model changes.
		if(_isChangeModel == false)
		{
			// 列の順番に応じて3Dモデルに切り替える
			int trainIndex = CharaObj.GetTrainIndex();	
			int divNum = 3;
			// Integer division happens before the result becomes a float, so train indexes 0 to 2
			// give 0, and 3 to 5 give 1. Ghosts therefore switch in groups of three, one time unit
			// apart.
			float time = trainIndex / divNum;

			// The timer was reset in Init, so the delay is counted from the start of this state.
			if(time <= _modeCnt.GetTime())
			{
				CharaObj.SetModelMode3D();

				// モーションを再生
				if(CharaObj.Model != null)
				{
					// The air launch motion starts right after the 3D switch, and forcing updates
					// keeps it animating.
					CharaObj.Model.SetCommonAction(PCE2.Ghost.Animation.GhostCommonActionList.AirLaunch_01);
					CharaObj.Model.SetForceUpdateFlag(true);
				}

				_isChangeModel = true;
			}
		}

		// 実行
		_execFunc(false);

		// ゲーム時間計測
		_modeCnt.Update(1);
	}

	public override void Term()
	{

	}
	#endregion

	/// <summary>
	/// 連食時特殊データを使用するか
	/// </summary>
	/// <returns>使用する場合にはtrue,しない場合はfalse</returns>
	private bool IsUseSerialEatSettingParam()
	{
		// Fixed result that keeps Init on the Exec10 path.
		return true;
	}

	// 飛行
	public int _flyIndex = 0;
	/// <summary>
	/// Flight parameters set by each handler's init step: start and end points, curve height, and
	/// an index and interval that are always reset to zero.
	/// </summary>
	public int _flyNum = 0;
	public Vector3 _flyBeginPos = new Vector3();
	public Vector3 _flyEndPos = new Vector3();
	public float _flyInterval = 3.0f;
	public float _flyHeight = 45.0f;
	private float _flyTime = 0.0f;
	/// <summary>
	/// Full flight duration. Exec10 sets _flyTime directly and leaves _flyTimeMax unchanged.
	/// </summary>
	private float _flyTimeMax = 0.0f;

	// モデル切り替え
	private bool _isChangeModel = false;

	// 角度
	protected Quaternion _rotation;
	protected Quaternion _initQuaternion = Quaternion.identity;
	/// <summary>
	/// A step handler is called with true once from Init to set up, and with false on each Update.
	/// </summary>
	protected delegate void ExecuteFunc(bool isInit);
	protected ExecuteFunc[] _execTbl;
	protected ExecuteFunc[] _execTbl2;
	protected ExecuteFunc _execFunc;

	// ジャンプデータ
	private SerialEatJumpUpData _jumpUpData;
	/// <summary>
	/// Jump curve and timing, plus working data, both taken from SerialEatUtil when Exec10 sets up.
	/// </summary>
	private SerialEatWorkingData	_workingData;

	

	/// <summary>
	/// 飛行開始点を取得
	/// </summary>
	/// <returns>飛行開始点</returns>
	public Vector3 GetFlyBeginPos()
	{
		return _flyBeginPos;
	}

	/// <summary>
	/// 飛行終点を取得
	/// </summary>
	/// <returns>飛行終点</returns>
	public Vector3 GetFlyEndPos()
	{
		return _flyEndPos;
	}


	/// <summary>
	/// 飛行のジャンプ高さを取得
	/// </summary>
	/// <returns>飛行のジャンプ高さ</returns>
	public float GetFlyHeight()
	{
		return _flyHeight;
	}


	/// <summary>
	/// 連食時の特殊設定を取得
	/// </summary>
	/// <returns>連食時の特殊設定</returns>
	protected SerialEatSetParam GetSerialEatSetParam()
	{
		// パックマンの連食時何匹目か
		int serialEatId = GameFramework.Instance.GetSerialEatId();

		// 対応する設定を取得
		SerialEatSetParam param = 
			GetAnimParam()._serialEatSpecialSetId[serialEatId];

		// The serial-eat id indexes the special-setting array in the animation parameters
		// directly.
		return param;
	}

	protected Vector3 GetCameraDirVec()
	{
		// カメラベクトルを求める
		CCameraPOV pov = SingletonMonoBehaviour<CameraManager>.Instance.GetPOV();
		// Vector from the camera's look-at point to its position.
		Vector3 dirVec = pov.RawPOV.localPosition - pov.RawPOV.lookAtPos;

		return dirVec;
	}

	protected void SetModelQuat(Vector3 dirVec)
	{
		Quaternion rotQuat = Quaternion.identity;
		// Builds the rotation that turns Vector3.back onto dirVec, so the model's back axis points
		// along that direction.
		rotQuat.SetFromToRotation(Vector3.back, dirVec);
		CharaObj.ModelQuat = rotQuat;
	}

	#region 実行処理

	private void Exec00(bool isInit)
	{
		AnimationSettingParam param = GetAnimParam();
		GhostCharacterBase character = CharaObj;
		
		if(isInit == true)
		{
			// The seed plus the train index gives each ghost its own angle. Unity's Cos and Sin
			// take radians.
			float rang = character.RandomSeed + character.GetTrainIndex();
			float deg = 180 + rang % 90;
			float fx = Mathf.Cos(rang) * param._SerialEatSp00JumpRange;
			float fy = Mathf.Sin(rang) * param._SerialEatSp00JumpRange + param._SerialEatSp00JumpHeight;

			// 飛行パラメータ設定
			_flyBeginPos = character.Pos;
			// The end point uses the values directly and is not an offset from the start. For
			// example, with rang 2 and range 10, fx is about -4.16 and fy is about 9.09 plus the
			// jump height.
			_flyEndPos = new Vector3(fx * Mathf.Cos(deg), fx * Mathf.Sin(deg), 0);
			_flyInterval = 0.0f;
			_flyIndex = 0;
			_flyNum = 0;
			_flyHeight = fy;

			// 飛行時間
			float min    = param._SerialEatSp00JumpTimeMin;
			float max    = param._SerialEatSp00JumpTimeMax;
			// Because _flyIndex and _flyInterval are both zero, this equals the smaller of min and
			// max; for example, min 0.5 and max 1.0 give 0.5.
			_flyTime     = Mathf.Min(max,  min + _flyIndex * _flyInterval);
			_flyTimeMax  = _flyTime;
		}
		else
		{
			// 飛行時間を0〜1に正規化
			float rate = Mathf.Clamp01(_modeCnt.GetTime() / _flyTime);
			
			// 高さの割合
			float height = param._SerialEatSp00JumpGhostAnimCurve.Evaluate(rate);

			// 移動量
			Vector3 dist = _flyEndPos - _flyBeginPos;

			// 座標更新
			character.PosX = _flyBeginPos.x + dist.x * rate;
			character.PosY = _flyBeginPos.y + dist.y * rate;
			// The curve value scales _flyHeight and is subtracted from the start z, so the height
			// peaks where the curve does.
			character.PosZ = _flyBeginPos.z - _flyHeight * height;

			// モデルの向きを設定
			SetModelQuat(dist);
		}
	}
	
	private void Exec01(bool isInit)
	{
		AnimationSettingParam param = GetAnimParam();
		GhostCharacterBase character = CharaObj;
		
		if(isInit == true)
		{
			float rang = character.RandomSeed + character.GetTrainIndex();
			// Unlike Exec00, the range is not scaled by the seed, so only the direction differs
			// from ghost to ghost.
			float deg = (180 + rang % 90) * Mathf.Rad2Deg;
			float fx = param._SerialEatSp01JumpRange;
			float fy = param._SerialEatSp01JumpHeight;

			// 飛行パラメータ設定
			_flyBeginPos = character.Pos;
			_flyEndPos = new Vector3(fx * Mathf.Cos(deg), fx * Mathf.Sin(deg), 0.0f);
			_flyInterval = 0.0f;
			_flyIndex = 0;
			_flyNum = 0;
			_flyHeight = fy;

			// 飛行時間
			float min    = param._SerialEatSp01JumpTimeMin;
			float max    = param._SerialEatSp01JumpTimeMax;
			_flyTime     = Mathf.Min(max,  min + _flyIndex * _flyInterval);
			_flyTimeMax  = _flyTime;
		}
		else
		{
			// 飛行時間を0〜1に正規化
			float rate = Mathf.Clamp01(_modeCnt.GetTime() / _flyTime);
			
			// 高さの割合
			float height = param._SerialEatSp01JumpGhostAnimCurve.Evaluate(rate);

			// 移動量
			Vector3 dist = _flyEndPos - _flyBeginPos;

			// 座標更新
			character.PosX = _flyBeginPos.x + _flyEndPos.x * rate;
			// Here the end point is added to the start as an offset, while dist is used only for
			// the facing.
			character.PosY = _flyBeginPos.y + _flyEndPos.y * rate;
			character.PosZ = _flyBeginPos.z - _flyHeight * height;

			// モデルの向きを設定
			SetModelQuat(dist);
		}
	}

	private void Exec02(bool isInit)
	{
		AnimationSettingParam param = GetAnimParam();
		GhostCharacterBase character = CharaObj;
		
		if(isInit == true)
		{
			float rang = character.RandomSeed + character.GetTrainIndex();
			float deg = (180 + rang % 90) * Mathf.Rad2Deg;
			float fx = param._SerialEatSp02JumpRange;
			float fy = param._SerialEatSp02JumpHeight;
			// The end point's z is lowered by the jump height, and y stays at zero.
			Vector3 initPos = new Vector3(fx * Mathf.Cos(deg), 0.0f, fx * Mathf.Sin(deg) - fy);
			
			// 飛行パラメータ設定
			_flyBeginPos = character.Pos;
			_flyEndPos = initPos;
			_flyInterval = 0.0f;
			_flyIndex = 0;
			_flyNum = 0;
			_flyHeight = 0.0f;

			// 飛行時間
			float min    = param._SerialEatSp02JumpTimeMin;
			float max    = param._SerialEatSp02JumpTimeMax;
			_flyTime     = Mathf.Min(max,  min + _flyIndex * _flyInterval);
			_flyTimeMax  = _flyTime;
		}
		else
		{
			// 飛行時間を0〜1に正規化
			float rate = Mathf.Clamp01(_modeCnt.GetTime() / _flyTime);
			
			// 高さの割合
			float height = param._SerialEatSp02JumpGhostAnimCurve.Evaluate(rate);

			// 移動量
			Vector3 dist = _flyEndPos - _flyBeginPos;

			// 座標更新
			character.PosX = _flyBeginPos.x + dist.x * rate;
			character.PosY = _flyBeginPos.y + dist.y * rate;
			// With _flyHeight at zero, the curve value scales the whole change in z rather than
			// adding an arc.
			character.PosZ = _flyBeginPos.z + dist.z * height;

			// モデルの向きを設定
			SetModelQuat(dist);
		}
	}

	private void Exec03(bool isInit)
	{
		AnimationSettingParam param = GetAnimParam();
		GhostCharacterBase character = CharaObj;
		
		if(isInit == true)
		{
			// 飛行パラメータ設定
			_flyBeginPos = character.Pos;
			_flyEndPos = character.Pos;
			// Only z changes, so dist has no x or y part and the ghost rises in place.
			_flyEndPos.z = -param._SerialEatSp03JumpHeight;
			_flyInterval = 0.0f;
			_flyIndex = 0;
			_flyNum = 0;
			_flyHeight = 0.0f;

			// 飛行時間
			float min    = param._SerialEatSp03JumpTimeMin;
			float max    = param._SerialEatSp03JumpTimeMax;
			_flyTime     = Mathf.Min(max,  min + _flyIndex * _flyInterval);
			_flyTimeMax  = _flyTime;
		}
		else
		{
			// 飛行時間を0〜1に正規化
			float rate = Mathf.Clamp01(_modeCnt.GetTime() / _flyTime);
			
			// 高さの割合
			float height = param._SerialEatSp03JumpGhostAnimCurve.Evaluate(rate);

			// 移動量
			Vector3 dist = _flyEndPos - _flyBeginPos;

			// 座標更新
			character.PosX = _flyBeginPos.x + dist.x * rate;
			character.PosY = _flyBeginPos.y + dist.y * rate;
			// With no horizontal travel, the model is turned along the z axis alone.
			character.PosZ = _flyBeginPos.z + dist.z * height;

			// モデルの向きを設定
			SetModelQuat(dist);
		}
	}

	/// <summary>
	/// 列になって飛行する
	/// </summary>
	/// <param name="isInit">初期化か</param>
	private void Exec04(bool isInit)
	{
		AnimationSettingParam param = GetAnimParam();
		GhostCharacterBase character = CharaObj;
		
		// 初期化
		if(isInit == true)
		{
			// 飛行パラメータ設定
			Vector3 targetPos = Vector3.zero;
			int trainIndex = character.GetTrainIndex();
			// Each train slot is rotated by a further fixed step; for example, a 30 degree step at
			// index 2 gives 60 degrees, so the target is (0.5R, 0.866R).
			float deg = param._SerialEatSp04GhostDegree * Mathf.Deg2Rad * trainIndex;
			
			targetPos.x = Mathf.Cos(deg) * param._SerialEatSp04JumpRange;
			targetPos.y = Mathf.Sin(deg) * param._SerialEatSp04JumpRange;
			// Each later ghost in the train ends a fixed extra height above the previous one.
			targetPos.z = -(param._SerialEatSp04JumpHeight + trainIndex * param._SerialEatSp04GhostDiffHeight);


			_flyBeginPos = character.Pos;
			_flyEndPos = targetPos; 
			_flyInterval = 0.0f;
			_flyIndex = 0;
			_flyNum = 0;
			_flyHeight = 0.0f;

			// 飛行時間
			float min    = param._SerialEatSp04JumpTimeMin;
			float max    = param._SerialEatSp04JumpTimeMax;
			_flyTime     = Mathf.Min(max,  min + _flyIndex * _flyInterval);
			_flyTimeMax  = _flyTime;
		}
		// 更新
		else
		{
			// 飛行時間を0〜1に正規化
			float rate = Mathf.Clamp01(_modeCnt.GetTime() / _flyTime);
			
			// 高さの割合
			float height = param._SerialEatSp04JumpGhostAnimCurve.Evaluate(rate);
			
			// Clamping keeps a curve overshoot from carrying z past the end point.
			height = Mathf.Clamp01(height);
			
			// 移動量
			Vector3 dist = _flyEndPos - _flyBeginPos;

			// 座標更新
			character.PosX = _flyBeginPos.x + dist.x * rate;
			character.PosY = _flyBeginPos.y + dist.y * rate;
			character.PosZ = _flyBeginPos.z + dist.z * height;

			// 次のゴーストの方へモデルを向ける
			Vector3 prevGhostPos = Vector3.zero;
			List<GameObjectBase> objList = character.GetParentTrainObject().GetTrainController().GetGameObjectList();
			foreach(GhostTrainCharacterBase otherGhostChara in objList)
			{
				// Looks for the ghost one place further back in the train. If there is none, the
				// point stays at zero and the ghost faces the world origin.
				if(character.GetTrainIndex() + 1 == otherGhostChara.GetTrainIndex())
				{
					prevGhostPos = otherGhostChara.Pos;
					break;
				}
			}

			SetModelQuat(prevGhostPos - character.Pos);
		}
	}
	

	#endregion


	#region 連食実行処理

	/// <summary>
	/// 現在の到着地点を保存
	/// </summary>
	private void StoreFlyEndPos()
	{
		GhostCharacterBase character = CharaObj;
		int trainIndex = character.GetTrainIndex();
		// The target comes from SerialEatUtil according to the ghost's train index.
		_flyEndPos = GameFramework.Instance.GetSerialEatUtil().GetGhostPos(trainIndex);
	}


	/// <summary>
	///	飛行中のゴースト位置と向きを更新
	/// </summary>
	private void StoreGhostPos()
	{
		GhostCharacterBase character = CharaObj;
		
		// Once the timer passes _flyTime, the ghost is held exactly at the end point.
		if(_modeCnt.GetTime() < _flyTime)
		{
			// 飛行時間を0〜1に正規化
			float rate = Mathf.Clamp01(_modeCnt.GetTime() / _flyTime);
			
			// ジャンプカーブの高さ
			float height = _jumpUpData._jumpUpCurve.Evaluate(rate);

			// 移動量
			Vector3 dist = _flyEndPos - _flyBeginPos;

			character.PosX = _flyBeginPos.x + dist.x * rate;
			character.PosY = _flyBeginPos.y + dist.y * rate;
			character.PosZ = _flyBeginPos.z + dist.z * height;
		}
		else
		{
			character.Pos = _flyEndPos;
		}

		// モデルの向きを設定
		SerialEatUtil seu = GameFramework.Instance.GetSerialEatUtil();
		// The swing parameters are read again every frame from the current SerialEatUtil data.
		SerialEatGhostSwingParam swingData = seu.GetCurSwingData();
		CCameraPOV pov = SingletonMonoBehaviour<CameraManager>.Instance.GetPOV();
		CameraPOV cam = pov.RawPOV;


		// 各ゴーストの向きをカメラベクトルに向ける
		Vector3 dirVec = character.Pos - cam.localPosition;
		
		// カメラの方向を向く回転
		Quaternion rotLookCam = Quaternion.LookRotation(dirVec, Vector3.back);

		// ゆらゆらする動き
		float ghostSwingDeg = (_modeCnt.GetTime() + character.GetTrainIndex()) * swingData._speedRotate;
		// The yaw grows with time, offset by the train index so the ghosts swing out of step. For
		// example, time 10, index 2 and speed 3 give 36 degrees. The roll comes from
		// SerialEatUtil.
		Quaternion rotQuater = Quaternion.identity;
		rotQuater.eulerAngles = new Vector3(0, ghostSwingDeg, seu.GetGhostAngleZ());

		// ゆらゆら回転を 向き調整回転に合成
		CharaObj.ModelQuat = rotLookCam * rotQuater;
	}
	
	// 連食時の移動
	private void Exec10(bool isInit)
	{
		if(isInit == true)
		{
			SerialEatUtil seu = GameFramework.Instance.GetSerialEatUtil();
			_jumpUpData = seu.GetCurGhostJumpUpData();
			_workingData = seu.GetCurWorkingData();

			// 飛行パラメータ設定
			_flyBeginPos = CharaObj.Pos;
	
			// 到着地点を保存
			StoreFlyEndPos();

			// The flight length comes from the shared jump data, not the min and max settings.
			_flyTime = _jumpUpData._jumpUpTime;

			
			Quaternion rotYZ = Quaternion.identity;	// 上方向を奥方向に向ける回転
			rotYZ.SetFromToRotation(Vector3.up, Vector3.back);

			Quaternion rotWorld = Quaternion.identity;	// ワールドの回転
			rotWorld.eulerAngles = GameFramework.Instance.GetWorldRotation();
			// Points the model downward, with an up vector that first turns up into back and then
			// applies the world rotation.
			CharaObj.ModelQuat = Quaternion.LookRotation(Vector3.down,  rotYZ * rotWorld * Vector3.up);
			_initQuaternion = CharaObj.ModelQuat;
			_rotation = seu.GetGhostRot();
		}
		else
		{
			// 現在位置を保存
			StoreGhostPos();
		}
	}
#endregion

}
