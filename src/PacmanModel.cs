/*
 * Drives a Pacman's visible model. It holds the instantiated GameObject with separate 2D and 3D
 * sub-models and chooses which one is active. It orients the model from the owner's direction and
 * the skin name, and forwards animation requests to the active animator. Instantiate must run
 * first, since it sets m_Data, m_User and the skin. SetMode then picks the animator, and until a
 * mode other than hide is chosen, all walk and action requests are ignored. Destroy either
 * destroys or deactivates the GameObject and drops every reference.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PCE2;
using PCE2.Define;
using PCE2.Pacman.Animation;
using PCE2.Model.Animation;
using CharaMode = PCE2.CharacterModel.CharaMode;

public class PacmanModel : CharacterModelBase
{
	
	private PacmanModelData				m_Data;
	private PacmanModelAnimation		m_NowAnimator;
	private CharacterObject				m_User;
	private string						m_Skin = string.Empty;
	
	/// <summary>
	/// Angles in degrees applied about Z (or Y for the "bh" skin) per direction. NOTHING shares
	/// LEFT's 180.
	/// </summary>
	private static readonly Dictionary<Direction.DIR, float>	RotDir;
	
	static PacmanModel()
	{
		Dictionary<Direction.DIR, float> dic = new Dictionary<Direction.DIR, float>();
		dic.Add( Direction.DIR.NOTHING,	180.0f );
		dic.Add( Direction.DIR.UP,		90.0f );
		dic.Add( Direction.DIR.DOWN,	270.0f );
		dic.Add( Direction.DIR.RIGHT,	0.0f );
		dic.Add( Direction.DIR.LEFT,	180.0f );
		RotDir = dic;
	}
	
	
	public PacmanModel() : base()
	{
	}
	
	public override void Instantiate( GameObject iObject, CharacterObject iUser, bool isDelete, int iDuration, int iOffset )
	{
		m_Model = iObject;
		m_Data = iObject.GetComponent<PacmanModelData>();
		m_Model.SetActive( true );
		m_IsDelete = isDelete;
		m_Skin = Singleton<CharacterModelManager>.Instance.m_NowSkinName;
		m_Duration = iDuration;
		m_Offset = iOffset;
		m_ForceUpdate = false;
		m_User = iUser;
	}
	
	public override void Destroy()
	{
		if ( m_IsDelete )
		{
			UnityEngine.Object.Destroy( m_Model );
		}
		else
		{
			if ( m_Model != null )
				m_Model.SetActive( false );
		}
		
		m_User = null;
		m_Model = null;
		m_Data = null;
		m_NowAnimator = null;
	}
	
	public override void Update( int iUpdateCnt )
	{
		// Animation advances once every m_Duration + 1 counts, shifted by m_Offset. Example:
		// duration 2, offset 1 runs at counts 2, 5, 8. m_ForceUpdate lets one call through and is
		// then cleared.
		if ( ( iUpdateCnt + m_Offset ) % ( m_Duration + 1 ) != 0 && !m_ForceUpdate ) { return; }
		m_ForceUpdate = false;
		
		if( m_NowAnimator != null && m_Mode != CharaMode.ModeHide ) { m_NowAnimator.UpdateAnimation( m_Duration ); }
	}
	
	public override Transform GetEffectPivot()
	{
		if( m_Mode == CharaMode.Mode2D )
		{
			// Every mode other than 2D, including hide, uses the 3D pivot.
			return m_Data.m_Model2D.m_Effect.transform;
		}
		else
		{
			return m_Data.m_Model3D.m_Effect.transform;
		}
	}
	
	public string GetSkinName()
	{
		return m_Skin;
	}
	
	public void ResetRotate()
	{
		m_Data.m_Model3D.m_Animation.transform.localRotation = Quaternion.identity;
	}
	
	public override void SetModelDir()
	{
		if( m_User == null ) { return; }
		
		bool isBF = ( m_Skin == "bf" );
		
		// In 3D only the "bf" skin has its rotation reset; other skins keep whatever rotation is
		// already set.
		if( m_Mode == CharaMode.Mode3D )
		{
			if( isBF )
			{
				m_Model.transform.localRotation = Quaternion.identity;
			}
			return;
		}
		
		float charaRot		= GameFramework.Instance.GetSlantCharaRotX();
		float rotDir		= RotDir[ m_User.CurrDir ];
		Vector3 rot			= Vector3.zero;
		
		bool isBH = ( m_Skin == "bh" );
		// For vertical travel, the up or down vector is tilted about Z by the slant angle, with
		// "bf" using the Pacmania value. The model's +X axis is then turned onto that vector, and
		// the X tilt is applied on top. Example: UP with zero slant gives a 90 degree turn about
		// Z, then charaRot about X.
		if( m_User.CurrDir == Direction.DIR.UP || m_User.CurrDir == Direction.DIR.DOWN )
		{
			Quaternion quatZ = Quaternion.identity;
			Vector3 slantRot = Vector3.zero;
			if( isBF )
			{
				slantRot.z = GameFramework.Instance.GetSlantPacmaniaRotZ();
			}
			else
			{
				slantRot.z = GameFramework.Instance.GetSlantCharaRotZ();
			}
			quatZ.eulerAngles = slantRot;
			
			Vector3 ver = ( m_User.CurrDir == Direction.DIR.UP ) ? Vector3.up : Vector3.down;
			ver = quatZ * ver;
			
			Quaternion quatVer = Quaternion.identity;
			quatVer.SetFromToRotation( Vector3.right, ver );		// (1, 0, 0) を ver へ回転
			Quaternion quat = Quaternion.identity;
			quat.eulerAngles = new Vector3( charaRot, 0.0f, 0.0f );
			
			rot = ( quat * quatVer ).eulerAngles;
		}
		else
		{
			rot.x += charaRot;
			// For the "bh" skin facing LEFT or NOTHING, the 180 degrees turn about Y instead of Z.
			if ( isBH && ( m_User.CurrDir == Direction.DIR.NOTHING || m_User.CurrDir == Direction.DIR.LEFT ) )
			{
				rot.y = rotDir;
			}
			else
			{
				rot.z = rotDir;
			}
		}
		
		if( isBH )
		{
			// The "bh" skin is flipped vertically through the owner's ModelScale when facing down,
			// and restored for every other direction.
			if( m_User.CurrDir == Direction.DIR.DOWN )
			{
				m_User.ModelScale = new Vector3( 1.0f, -1.0f, 1.0f );
			}
			else
			{
				m_User.ModelScale = new Vector3( 1.0f, 1.0f, 1.0f );
			}
		}
		
		if( isBF )
		{
			// The "bf" skin ignores the computed X tilt and always uses 60 degrees.
			rot.x = 60.0f;
		}
		
		m_Model.transform.localEulerAngles = rot;
	}
	
	public override void SetRotationDir( Vector3 iDir )
	{
		m_Model.transform.localRotation = Quaternion.LookRotation( iDir );
	}
	
	public override void SetRotationEuler( Vector3 iEuler )
	{
		m_Model.transform.localEulerAngles = iEuler;
	}
	
	public override void SetRotationQuaternion( Quaternion iQuaternion )
	{
		m_Model.transform.localRotation = iQuaternion;
	}
		
	public override void SetMode( CharaMode iMode )
	{
		// Requesting the current mode again does not restart the animator.
		if( m_Mode == iMode ) { return; }
		
		m_Mode = iMode;
		bool is2DMode = ( m_Mode == CharaMode.Mode2D ) ? true : false;
		
		if( !is2DMode )
		{
			// Leaving 2D clears any rotation left on the 3D animation node.
			m_Data.m_Model3D.m_Animation.transform.localRotation = Quaternion.identity;
		}
		m_Data.m_Model2D.m_Root.SetActive( is2DMode );
		m_Data.m_Model3D.m_Root.SetActive( !is2DMode );
		
		m_NowAnimator = is2DMode ? m_Data.m_Model2D.m_Animator : m_Data.m_Model3D.m_Animator;
		m_NowAnimator.Play();
	}

	public void SetOrderInLayer( int iLayerNum )
	{
		// Only the renderers of the active set are changed; the other set keeps its sorting order.
		PCE2.PacmanModel.ModelData model = m_Mode == CharaMode.Mode2D ? m_Data.m_Model2D : m_Data.m_Model3D;
		
		MeshRenderer[] renderers = model.m_Root.GetComponentsInChildren<MeshRenderer>();
		foreach ( MeshRenderer renderer in renderers )
		{
			renderer.sortingOrder = iLayerNum;
		}
	}
	
	public void BreakAnimation()
	{
		if( m_NowAnimator == null || m_Mode == CharaMode.ModeHide )
		{
			return;
		}
		
		m_NowAnimator.Stop();
		
		m_Data.m_Model3D.m_Animation.transform.localRotation = Quaternion.identity;
	}
	
	public void SetWalkPattern( int iPattern )
	{
		if( m_NowAnimator == null || m_Mode == CharaMode.ModeHide )
		{
			return;
		}
		
		// The +1 maps GetWalkPattern's 0..2 onto walk entries 1..3. Entry 0, WalkStop, is reached
		// only by passing -1.
		m_NowAnimator.SetWalkPattern( iPattern + 1 );
	}
	
	public void SetAction( PacmanActionList iAction )
	{
		if( m_NowAnimator == null || m_Mode == CharaMode.ModeHide )
		{
			return;
		}
		
		m_NowAnimator.SetAction( iAction );
	}
	
	public void SetCommonAction( PacmanCommonActionList iAction )
	{
		if( m_NowAnimator == null || m_Mode == CharaMode.ModeHide )
		{
			return;
		}
		
		m_NowAnimator.SetCommonAction( iAction );
	}
	
	public void SetGeneralAction( GeneralActionList iAction )
	{
		if( m_NowAnimator == null || m_Mode == CharaMode.ModeHide )
		{
			return;
		}
		
		m_NowAnimator.SetGeneralAction( iAction );
	}
	
	public void SetMoveMapAction( MoveMapActionList iAction )
	{
		if( m_NowAnimator == null || m_Mode == CharaMode.ModeHide )
		{
			return;
		}
		
		m_NowAnimator.SetMoveMapAction( iAction );
	}
}
