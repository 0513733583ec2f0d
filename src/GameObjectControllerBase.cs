/*
 * Keeps an ordered list of game objects, updates them once per call, and removes them in a
 * separate pass after they request deletion. Added or inserted objects get this controller as
 * their parent. Update runs the controller's own PreUpdate, then each object's three hooks front
 * to back or back to front, then PostUpdate. Removal happens in ExecDeleteObject, so objects that
 * request deletion during Update stay in the list until that call.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ゲームオブジェクトコントローラ(基本クラス)
/// </summary>
public class GameObjectControllerBase
{
	protected List<GameObjectBase> _objectList;
	/// <summary>
	/// Starts false, so no object is updated until SetUpdate(true) is called.
	/// </summary>
	protected bool _IsNeedUpdate;
	private bool _IsForward = true;

	public GameObjectControllerBase()
	{
		_objectList = new List<GameObjectBase>();
	}

	public void SetUpdate( bool bUpdate )
	{
		_IsNeedUpdate = bUpdate;
	}

	public void SetUpdateForward( bool isForward )
	{
		_IsForward = isForward;
	}

	public void AddObject( GameObjectBase obj )
	{
		obj.SetParentController( this );
		_objectList.Add( obj );
	}

	public void InsertObject( GameObjectBase obj, int index )
	{
		obj.SetParentController( this );
		_objectList.Insert( index, obj );
	}

	public virtual void DelObject( GameObjectBase obj, bool isForce = false )
	{
		// A forced delete removes the object at once without calling Term; otherwise it is only
		// flagged for ExecDeleteObject.
		if( isForce )
		{
			_objectList.Remove( obj );
		}
		else
		{
			obj.RequestDelete();
		}
	}

	public List<GameObjectBase> GetGameObjectList()
	{
		return _objectList;
	}

	public int GetGameObjectNum()
	{
		return _objectList.Count;
	}

	public GameObjectBase GetGameObject( int index )
	{
		if( index >= 0 && index < _objectList.Count )
		{
			return _objectList[index];
		}
		return null;
	}

	/// <summary>
	/// オブジェクトリスト中から、一致する ID を検索して返す
	/// </summary>
	public GameObjectBase FindGameObject( int id )
	{
		foreach( var obj in _objectList )
		{
			if( obj.IsEqualId( id ) )
			{
				return obj;
			}
		}

		return null;
	}

	public void Term()
	{
		foreach( var obj in _objectList )
		{
			obj.Term();
		}
		_objectList.Clear();
	}

	protected virtual void PreUpdate()
	{
	}

	protected virtual void PostUpdate()
	{
	}

	public void Update()
	{
		PreUpdate();

		if( _IsNeedUpdate )
		{
			if( _IsForward )
			{
				for( int i = 0; i < _objectList.Count; i++ )
				{
					GameObjectBase curObj = _objectList[i];

					curObj.PreUpdate();
					curObj.Update();
					curObj.PostUpdate();
				}
			}
			else
			{
				for( int i = _objectList.Count - 1; i >= 0; i-- )
				{
					GameObjectBase curObj = _objectList[i];

					curObj.PreUpdate();
					curObj.Update();
					curObj.PostUpdate();
				}
			}
		}

		PostUpdate();
	}

	public void ExecDeleteObject()
	{
		int index = 0;
		while( index < _objectList.Count )
		{
			GameObjectBase curObj = _objectList[index];

			if( curObj.IsRequestedDelete() )
			{
				curObj.Term();
				_objectList.Remove( curObj );
			}
			else
			{
				// The index grows only when nothing was removed, because Remove shifts the next
				// object into this slot; with flagged objects at 0 and 1, both are removed while
				// index stays 0.
				index++;
			}
		}
	}

}
