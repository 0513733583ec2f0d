/*
 * Plays a map's break-apart animation without the physics engine. BreakPartsController.Activate
 * shows the break pattern, hides the other map groups and gives every break part a BreakParts
 * component with a random push and spin. Each later controller Update then steps every part once,
 * until End drops the list. BreakParts keeps its own velocity and spin and moves its transform by
 * hand.
 */
using UnityEngine;
using System.Collections.Generic;

public class BreakParts : MonoBehaviour
{
	private Vector3		_moveVec;
	private Vector3		_torque;

	private float	_weight = 1.0f;
	private static float _gravity = -9.8f;

	// 初速度を設定する
	public void Activate( Vector3 forceVec, Vector3 torque )
	{
		// 速度 = 力/重さ
		Vector3 velocity = forceVec / _weight;

		// 速度を実際のfpsに合わせる
		float frameTime		= GlobalTimer.GetFramePerSecInv();

		// Velocity is scaled by the frame time here and again in UpdateMove. With weight 1 and a
		// frame time of 1/60, a z force of -1200 gives -20 here and a move of about -0.33 per
		// step.
		_moveVec	= velocity * frameTime;
		_torque		= torque;
	}

	public void UpdateMove()
	{
		float frameTime = GlobalTimer.GetFramePerSecInv();

		// 力を加える
		_moveVec	= new Vector3( _moveVec.x, _moveVec.y + _gravity * frameTime, _moveVec.z );

		// 座標を動かす
		transform.position += ( _moveVec * frameTime );

		// 回転を加える
		Vector3	torq	= _torque * frameTime;
		transform.rotation *= Quaternion.Euler( torq );
	}
}

public class BreakPartsController
{
	private List<BreakParts>	_partsList;

	public void Activate( MapModel mapModel )
	{
		if( mapModel == null ) { return; }

		// 割れるマップのみ表示する
		mapModel.ModelRoot.m_BreakPattern.SetActive( true );

		// パーツを取得して設定する
		_partsList			= new List< BreakParts >();
		List< GameObject > partsObj	= mapModel.GetBreakParts();
		foreach( GameObject obj in partsObj )
		{
			BreakParts	breakParts	= obj.GetComponent<BreakParts>();
			if( breakParts == null )
			{
				breakParts	= obj.AddComponent<BreakParts>();
			}

			_partsList.Add( breakParts );
		}

		// ギミック以外を非表示にする
		mapModel.ModelRoot.m_Cookie.SetActive( false );
		mapModel.ModelRoot.m_Gimmick.SetActive( false );
		mapModel.ModelRoot.m_Combine.SetActive( false );
		mapModel.ModelRoot.m_Floor.SetActive( false );
		mapModel.ModelRoot.m_Other.SetActive( false );

		// パーツに力を加える
		foreach( BreakParts parts in _partsList )
		{
			// 適当に加える
			float forceX	= Random.Range(-200.0f,	+200.0f );
			float forceY	= Random.Range(-100.0f, +100.0f );
			// Z is always between -1500 and -1000, so every part flies toward negative z.
			float forceZ	= Random.Range(-1500.0f, -1000.0f );
			Vector3 forceVec	= new Vector3( forceX, forceY, forceZ );

			float torqueX	= Random.Range(-90.0f,	+90.0f );
			float torqueY	= Random.Range(-90.0f,	+90.0f );
			float torqueZ	= Random.Range(-90.0f,	+90.0f );
			Vector3	torque	= new Vector3( torqueX, torqueY, torqueZ );
			parts.Activate( forceVec, torque );
		}

		// 爆発エフェクトを再生する
		mapModel.PlayBreakEffect();
	}

	public void End()
	{
		_partsList	= null;
	}

	public void Update()
	{
		if( _partsList == null ) { return; }

		foreach( BreakParts parts in _partsList )
		{
			parts.UpdateMove();
		}
	}
}
