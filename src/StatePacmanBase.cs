/*
 * Base for Pacman states. It provides a timer reset on construction and a helper that orients the
 * model. Its boss-demo hooks reply 0 and report the demo incomplete unless a state overrides them.
 * Its accessors reach the character, framework, play info and tuning through the owning
 * controller.
 */
using UnityEngine;
using PCE2;

public abstract class StatePacmanBase : StateBase
{
	protected PCE2.CountTimer _modeCnt = new PCE2.CountTimer( false );
	
	
	public StatePacmanBase() : base()
	{
		_modeCnt.Reset( false );
	}

	protected void SetModelQuat( Vector3 dirVec, Vector3 upVec, bool isOnMap = false )
	{
		if ( isOnMap == true )
		{
			Quaternion quat	= Quaternion.identity;
			quat.eulerAngles = GameFw.GetWorldRotation();
			
			// On the map, the up vector is first turned by the world rotation so the model follows
			// the tilted map.
			upVec = ( quat * upVec );
		}
		
		Quaternion quatRot	= Quaternion.identity;
		// The direction is negated, so the model's forward axis points away from the given
		// direction.
		quatRot.SetLookRotation( -1.0f * dirVec, upVec );
		
		Pacman.ModelQuat = quatRot;
	}
	
	/// <summary>
	/// BossDemo制御用
	/// </summary>
	public virtual int NotifyBossDemo( PCE2.NotifyMessageBossAppear msg, int param = 0 )
	{
		return 0;
	}
	
	/// <summary>
	/// BossDemo制御用
	/// </summary>
	public virtual int NotifyBossDemo( PCE2.NotifyMessageBossExit msg, int param = 0 )
	{
		return 0;
	}
	
	/// <summary>
	/// デモ再生が完了しているか
	/// </summary>
	public virtual bool IsCompleteBossDemo()
	{
		return false;
	}
	
	#region アクセサ
	/// <summary>
	/// Resolved through the owning controller's character. It is null when that character is not a
	/// PacmanCharacter, and the accessors below depend on it.
	/// </summary>
	public		PacmanCharacter	Pacman				{	get { return ((PacmanStateController)_parentController ).GetPacmanCharacter() as PacmanCharacter;	}	}
	public		GameFramework	GameFw				{	get { return (GameFramework)Pacman.GetParentFramework();					}	}
	public		GamePlayInfo	PlayInfo			{	get { return GameFw.GetGamePlayInfo();										}	}
	public		GameTuningParam	Tuning				{	get { return SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();		}	}
	public		AnimationSettingParam	AnimSetting	{	get { return SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam();	}	}
	#endregion
}
