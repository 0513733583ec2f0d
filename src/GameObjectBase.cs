/*
 * Holds the state shared by every game object: an integer id used for equality checks, a
 * delete-request flag, and links to the owning framework and controller. Subclasses report their
 * type and override the per-frame hooks, which the controller calls as PreUpdate, Update, then
 * PostUpdate.
 */
using UnityEngine;

/// <summary>
/// ゲームオブジェクト基本クラス
/// </summary>
public abstract class GameObjectBase
{
	public int _objId;
	protected bool _IsRequestedDelete;
	protected GameFrameworkBase _parentFramework;
	protected GameObjectControllerBase _parentController;

	public abstract PCE2.Define.ObjType GetObjType();

	public GameObjectBase( int id )
	{
		_objId = id;
	}

	public bool IsRequestedDelete()
	{
		return _IsRequestedDelete;
	}

	public virtual void SetParentFramework( GameFrameworkBase framework )
	{
		_parentFramework = framework;
	}

	public GameFrameworkBase GetParentFramework()
	{
		return _parentFramework;
	}

	public void SetParentController( GameObjectControllerBase controller )
	{
		_parentController = controller;
	}

	public GameObjectControllerBase GetParentController()
	{
		return _parentController;
	}

	public bool IsEqualId( int id )
	{
		if( id == _objId )
		{
			return true;
		}
		return false;
	}

	public bool IsEqual( GameObjectBase obj )
	{
		return IsEqualId( obj._objId );
	}

	public virtual void PreUpdate()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void PostUpdate()
	{
	}

	public virtual void Term()
	{
	}

	/// <summary>
	/// Only sets the flag; the owning controller's deletion pass later calls Term and removes the
	/// object from its list.
	/// </summary>
	public void RequestDelete()
	{
		_IsRequestedDelete = true;
	}
}
