/*
 * Shared base for the boss's per-phase states. It holds a mode counter that subclasses restart in
 * Init and advance in Update. It provides helpers that aim the boss model along a direction,
 * optionally tilting the up vector to match the map's world rotation. It also supplies default
 * answers to demo notifications and permission queries, which subclasses override. Its accessor
 * properties reach the character, framework and play info through the parent controller each time
 * they are read.
 */
using UnityEngine;

/// <summary>
/// ボスのステートのベースクラス
/// </summary>
public abstract class StateBossBase : StateBase
{
    //!< モード時間計測用
    protected PCE2.CountTimer _modeCnt = new PCE2.CountTimer(false);

	//--- メソッド---
	/*!
	 * @brief コンストラクタ
	 */
	public StateBossBase()
	{
		_modeCnt.Reset( false );
	}

	/*!
	 * @brief 毎フレーム更新
	 */
	public override void Update()
	{
	}

    //----------------
    protected AnimationSettingParam GetAnimParam()
    {
        return SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();
    }

    //! モデルの回転クォータニオン設定
    protected void SetModelQuat(Vector3 dirVec, Vector3 upVec, bool isOnMap = false)
    {
        // On the map, the up vector is rotated by the framework's world rotation, so the model's
        // roll follows the tilted map rather than world space.
        if (isOnMap == true)
        {
            Quaternion wQuat = Quaternion.identity;
            wQuat.eulerAngles = GameFw.GetWorldRotation();
            upVec = wQuat * upVec;
        }

        Quaternion quat   = Quaternion.identity;
        // SetLookRotation points the model's forward axis along dirVec and keeps its up as close
        // to upVec as it can.
        quat.SetLookRotation(dirVec, upVec);
        CharaObj.ModelQuat = quat;
    }

    //! モデルの回転クォータニオン線形補間設定
    protected void SetModelQuatLerp(Vector3 dirVec1, Vector3 dirVec2, float rate, Vector3 upVec, bool isOnMap = false)
    {
        if (isOnMap == true)
        {
            Quaternion wQuat = Quaternion.identity;
            wQuat.eulerAngles = GameFw.GetWorldRotation();
            upVec = wQuat * upVec;
        }

        Quaternion quat1 = Quaternion.identity;
        quat1.SetLookRotation(dirVec1, upVec);

        Quaternion quat2 = Quaternion.identity;
        quat2.SetLookRotation(dirVec2, upVec);

        // Quaternion.Lerp clamps rate to 0..1, so rate 0 gives the dirVec1 facing, rate 1 gives
        // dirVec2, and rate 0.5 gives a normalized blend halfway between them.
        CharaObj.ModelQuat = Quaternion.Lerp(quat1, quat2, rate);
    }

    //!<  ボス演出通知
    public virtual int NotifyBossDemo(PCE2.NotifyMessageBossAppear msg, int param = 0)
    {
        // The default ignores the message and returns 0; states that take part in the appear demo
        // override it.
        return 0;
    }
    //!<  ボス退場演出通知
    public virtual int NotifyBossDemo(PCE2.NotifyMessageBossExit msg, int param = 0)
    {
        return 0;
    }

	//! マップ移動可能か
	public virtual bool IsEnableMoveMap()
	{
		return true;
	}

    //!<  ReadyGoUI表示するか
    public virtual bool IsEnableShowReadyGo(bool isGo)
    {
        return false;
    }

	//!<  ボスデモスキップ可能か
	public virtual bool IsEnableBossDemoSkip()
	{
		return true;
	}
	//----------------
	public BossCharacterBase CharaObj	{ get { return ((BossStateController)_parentController).GetCharacter(); } }
	public GameFramework GameFw			{ get { return (GameFramework)this.CharaObj.GetParentFramework(); } }
	public GamePlayInfo PlayInfo		{ get { return this.GameFw.GetGamePlayInfo(); } }
	public GameTuningParam Tuning		{ get { return SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam(); } }
    public GameTuningParamGhost TuningGhost { get { return this.PlayInfo.GetTuningParamGhost(); } }
    public AnimationSettingParam AnimSetting { get { return SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam(); } }
};
