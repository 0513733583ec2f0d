/*
 * Turns Pacman animation requests into clip numbers and plays them through the base class, gated
 * by layer. A request is dropped when the current layer level is above the request's layer. An
 * accepted request sets the level to its own layer. Walk and action requests go through
 * PlayAction; common, general and move-map requests go through PlayCommon.
 */
using UnityEngine;
using PCE2.Pacman.Animation;
using PCE2.Model.Animation;

public class PacmanModelAnimation : ModelAnimationBase
{
	private PacmanAnimationList					m_State = PacmanAnimationList.Die;
	
	private static readonly PacmanAnimationList[]		WalkDirStateList;
	private static readonly PacmanAnimationList[]		ActionStateList;
	private static readonly PacmanCommonAnimationList[]	CommonActionStateList;
	
	public PacmanModelAnimation ()
	{
	}
	
	static PacmanModelAnimation()
	{
		// Indexed by the walk pattern from PacmanModel, so it only accepts 0..3; any other index
		// throws.
		WalkDirStateList = new PacmanAnimationList[] {	PacmanAnimationList.WalkStop,
														PacmanAnimationList.Walk_0,
														PacmanAnimationList.Walk_1,
														PacmanAnimationList.Walk_2
													};
		
		// Indexed by the numeric value of PacmanActionList, so the order here must follow that
		// enum.
		ActionStateList = new PacmanAnimationList[] {	PacmanAnimationList.Jump,
														PacmanAnimationList.Die,
														PacmanAnimationList.GalagaMoveMap01,
														PacmanAnimationList.GalagaMoveMap02,
														PacmanAnimationList.GalagaMoveMap03,
														PacmanAnimationList.GalagaMoveMap04,
														PacmanAnimationList.GalagaMoveMap05,
														PacmanAnimationList.DigDugMoveMap01,
														PacmanAnimationList.DigDugMoveMap02,
														PacmanAnimationList.DigDugMoveMap03,
														PacmanAnimationList.DigDugMoveMap04,
														PacmanAnimationList.DigDugMoveMap05
													};
		
		// Twenty-three entries, indexed by the numeric value of PacmanCommonActionList.
		CommonActionStateList = new PacmanCommonAnimationList[] {	PacmanCommonAnimationList.SmallBomJump_01,
																	PacmanCommonAnimationList.SmallBomJump_02,
																	PacmanCommonAnimationList.MiddleBomJump_01,
																	PacmanCommonAnimationList.MiddleBomJump_02,
																	PacmanCommonAnimationList.LargeBomJump_01,
																	PacmanCommonAnimationList.LargeBomJump_02,
																	PacmanCommonAnimationList.SmallGimmickJump_01,
																	PacmanCommonAnimationList.SmallGimmickJump_02,
																	PacmanCommonAnimationList.MiddleGimmickJump_01,
																	PacmanCommonAnimationList.MiddleGimmickJump_02,
																	PacmanCommonAnimationList.LargeGimmickJump_01,
																	PacmanCommonAnimationList.LargeGimmickJump_02,
																	PacmanCommonAnimationList.AirLaunch_01,
																	PacmanCommonAnimationList.AirLaunch_02,
																	PacmanCommonAnimationList.AirEating_01,
																	PacmanCommonAnimationList.AirEating_02,
																	PacmanCommonAnimationList.AirEating_03,
																	PacmanCommonAnimationList.AirEating_04,
																	PacmanCommonAnimationList.AirEating_05,
																	PacmanCommonAnimationList.AirEating_06,
																	PacmanCommonAnimationList.AirEating_07,
																	PacmanCommonAnimationList.AirEating_08,
																	PacmanCommonAnimationList.AirLanding_01
																};
	}
	
	public void SetWalkPattern( int iPattern )
	{
		// Walk is rejected whenever a higher layer, such as an action, currently holds the level.
		if( (int)m_CurLayerLevel > (int)AnimationLayer.Walk ) { return; }
		
		m_CurLayerLevel = AnimationLayer.Walk;
		
		int state = (int)WalkDirStateList[ iPattern ];
		PlayAction( state );
	}
	
	public void SetAction( PacmanActionList iAction )
	{
		if( (int)m_CurLayerLevel > (int)AnimationLayer.Action ) { return; }
		
		m_CurLayerLevel = AnimationLayer.Action;
		
		int state = (int)ActionStateList[ (int)iAction ];
		PlayAction( state );
	}
	
	public void SetCommonAction( PacmanCommonActionList iAction )
	{
		if( (int)m_CurLayerLevel > (int)AnimationLayer.Action ) { return; }
		
		m_CurLayerLevel = AnimationLayer.Action;
		
		int state = (int)CommonActionStateList[ (int)iAction ];
		PlayCommon( state );
	}
	
	public void SetGeneralAction( GeneralActionList iState )
	{
		if( (int)m_CurLayerLevel > (int)AnimationLayer.Action )	{ return; }
		
		m_CurLayerLevel = AnimationLayer.Action;
		
		int state = (int)ModelAnimationBase.GeneralStateList[ (int)iState ];
		// General values are shifted up by 23, the same as the entry count of
		// CommonActionStateList. For example, a GeneralStateList value of 0 plays common clip 23.
		// Keep this offset in step with that table.
		PlayCommon( state + 23 );
	}
	
	public void SetMoveMapAction( MoveMapActionList iState )
	{
		// Move-map requests use their own layer, so they can override an action when the MoveMap
		// layer ranks above Action.
		if( (int)m_CurLayerLevel > (int)AnimationLayer.MoveMap )	{ return; }
		
		m_CurLayerLevel = AnimationLayer.MoveMap;
		
		int state = (int)ModelAnimationBase.MoveMapStateList[ (int)iState ];
		PlayCommon( state + 23 );
	}
}
