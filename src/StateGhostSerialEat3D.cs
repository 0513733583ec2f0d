/*
 * Plays a ghost's serial-eat jump in 3D. Init scales the model, then runs the setup pass of the
 * routine chosen by the current serial-eat set's _execId from _execTbl, which holds only Exec00.
 * Each Update switches the model to 3D once, at a frame staggered by train index, and runs the
 * same routine's update pass. Exec00 sets the flight timing from the ghost's train index and the
 * train length. It then moves the ghost along a curve and turns the model by its direction and the
 * world rotation. Term restores a unit model scale.
 */
using UnityEngine;

public class StateGhostSerialEat3D : StateGhostBase
{
	protected ExecuteFunc[] _execTbl;

	public int _flyIndex;
	public int _flyNum;
	private float _flyTime;
	private float _flyTimeMax;
	public Vector3 _flyBeginPos = new Vector3();
	public Vector3 _flyEndPos = new Vector3();
	public float _flyInterval = 3f;
	public float _flyHeight = 45f;

	/// <summary>
	/// Ensures the switch to 3D and the air-launch action happen only once per Init.
	/// </summary>
	private bool _isChangeModel;
	private float _ghostAngle;

	public StateGhostSerialEat3D()
	{
		_modeCnt.Reset(false);

		_execTbl = new ExecuteFunc[]
		{
			Exec00,
		};
	}

	// 初期化処理
	public override void Init()
	{
		_isChangeModel = false;
		AnimationSettingParam animParam = GetAnimParam();
		float serialEatMinionsScale = animParam._SerialEatMinionsScale;
		CharaObj.ModelScale = new Vector3(serialEatMinionsScale, serialEatMinionsScale, serialEatMinionsScale);
		SerialEatSetParam setParam = GetSerialEatSetParam();
		ExecuteFunc execTbl = _execTbl[setParam._execId];
		execTbl(true);
		_modeCnt.Reset(true);
	}
	
	// 更新処理
	public override void Update()
	{
		// Models switch to 3D staggered by train index, three more ghosts each tick (train index
		// / 3, by integer division).
		if (!_isChangeModel && _modeCnt.GetTime() >= CharaObj.GetTrainIndex() / 3)
		{
			CharaObj.SetModelMode3D();
			if (CharaObj.Model != null)
			{
				CharaObj.Model.SetCommonAction(PCE2.Ghost.Animation.GhostCommonActionList.AirLaunch_01);
				CharaObj.Model.SetForceUpdateFlag(true);
			}
			_isChangeModel = true;
		}
		SerialEatSetParam setParam = this.GetSerialEatSetParam();
		ExecuteFunc execTbl = this._execTbl[setParam._execId];
		execTbl(false);
		_modeCnt.Update(1);
	}

	// ステート終了時、次のステートを設定できる最後のタイミング
	public override void Term()
	{
		CharaObj.ModelScale = new Vector3(1f, 1f, 1f);
	}

	public Vector3 GetFlyBeginPos()
	{
		return _flyBeginPos;
	}

	public Vector3 GetFlyEndPos()
	{
		return _flyEndPos;
	}

	public float GetFlyHeight()
	{
		return _flyHeight;
	}

	protected SerialEatSetParam GetSerialEatSetParam()
	{
		int serialEatId = GameFramework.Instance.GetSerialEatId();
		SerialEatSetParam result = GetAnimParam()._serialEatNormalSetId[serialEatId];
		return result;
	}

	private void Exec00(bool isInit)
	{
		AnimationSettingParam animParam = GetAnimParam();
		GhostCharacterBase ghost = CharaObj;
		if (isInit)
		{
			// As set here, begin and end are equal, so only the height term moves the ghost.
			_flyBeginPos = ghost.Pos;
			_flyEndPos = ghost.Pos;
			_flyInterval = 3f;
			_flyIndex = ghost.GetTrainIndex();
			TrainController trainController = ghost.GetParentController() as TrainController;
			int trainNum;
			if (trainController != null)
			{
				trainNum = trainController.GetGameObjectNum();
			}
			else
			{
				trainNum = 0;
			}
			_flyNum = trainNum;
			_flyHeight = animParam._SerialEat00JumpHeight;
			float jumpTimeMin = animParam._SerialEat00JumpTimeMin;
			float jumpTimeMax = animParam._SerialEat00JumpTimeMax;
			// Later ghosts jump longer, 3 frames per index, capped at the maximum. With min 20,
			// max 40 and index 4, the result is 32.
			_flyTime = Mathf.Min(jumpTimeMax, jumpTimeMin + _flyIndex * _flyInterval);
			if (_flyNum > 0)
			{
				_flyTimeMax = Mathf.Min(jumpTimeMax, jumpTimeMin + (_flyNum - 1) * _flyInterval);
				// For a long train the times spread evenly instead. With min 20, max 40, 10 ghosts
				// and index 4, 20+20*0.4 gives 28, which beats 32.
				if (_flyTimeMax >= jumpTimeMax)
				{
					_flyTime = Mathf.Min(_flyTime, jumpTimeMin + (jumpTimeMax - jumpTimeMin) * ((float)_flyIndex / _flyNum));
				}
			}
			int charaSkinId = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCharaSkinId();
			// Skin ids 2, 0 and 4 take a tilt angle from the serial-eat settings; every other skin
			// gets none.
			if (charaSkinId == 2 || charaSkinId == 0 || charaSkinId == 4)
			{
				SerialEatSettingParam serialEatSettingParam = SingletonMonoBehaviour<Framework>.Instance.GetSerialEatSettingParam();
				_ghostAngle = serialEatSettingParam._serialEatGhostAngle;
			}
			else
			{
				_ghostAngle = 0f;
			}
		}
		else
		{
			// Progress is frames since Init over this ghost's jump time, clamped so the ghost
			// holds its end pose afterwards.
			float t = Mathf.Clamp01(_modeCnt.GetTime() / _flyTime);
			float t2 = animParam._SerialEat00JumpGhostAnimCurve.Evaluate(t);
			float dx = _flyEndPos.x - _flyBeginPos.x;
			float dy = _flyEndPos.y - _flyBeginPos.y;
			float dz = _flyEndPos.z - _flyBeginPos.z;
			ghost.PosX = _flyBeginPos.x + dx * t;
			ghost.PosY = _flyBeginPos.y + dy * t;
			ghost.PosZ = _flyBeginPos.z + dz * t - _flyHeight * t2;
			Quaternion q = Quaternion.identity;
			q.SetFromToRotation(Vector3.up, Vector3.back);
			Quaternion rhs = Quaternion.identity;
			rhs.eulerAngles = GameFramework.Instance.GetWorldRotation();
			Vector3 forward = Vector3.zero;
			switch (ghost.CurrDir)
			{
			case Direction.DIR.RIGHT:
				forward = Quaternion.Euler(0f, 0f, this._ghostAngle) * Vector3.left;
				break;
			case Direction.DIR.LEFT:
				forward = Quaternion.Euler(0f, 0f, -this._ghostAngle) * Vector3.right;
				break;
			case Direction.DIR.UP:
			{
				// For vertical directions the tilt sign flips depending on which side of X zero
				// the jump started.
				float upAngle = _flyBeginPos.x > 0f ? -this._ghostAngle : this._ghostAngle;
				Quaternion rotation = Quaternion.Euler(0f, 0f, upAngle);
				forward = rotation * Vector3.down;
				break;
			}
			case Direction.DIR.DOWN:
			{
				float downAngle = _flyBeginPos.x > 0f ? this._ghostAngle : -this._ghostAngle;
				Quaternion rotation2 = Quaternion.Euler(0f, 0f, downAngle);
				forward = rotation2 * Vector3.up;
				break;
			}
			}
			Quaternion modelQuat = Quaternion.identity;
			// The model looks along the opposite of forward. Its up vector is world up after the
			// world rotation and then the up-to-back rotation.
			modelQuat.SetLookRotation(-forward, q * rhs * Vector3.up);
			ghost.ModelQuat = modelQuat;
		}
	}

	protected delegate void ExecuteFunc(bool isInit);
}
