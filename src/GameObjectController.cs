/*
 * A game-specific controller that hands its framework to each character before adding it to the
 * base list. Its deletion pass lets every train object run its own ExecDeleteObject before
 * requested deletions are terminated and removed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 各ゲーム用のオブジェクトコントローラ
/// </summary>
public class GameObjectController : GameObjectControllerBase
{
	protected GameFrameworkBase _parentFramework;

	public GameObjectController()
	{
	}

	public void SetGameFramework( GameFrameworkBase framework )
	{
		_parentFramework = framework;
	}

	public virtual void AddCharacter( CharacterObject obj )
	{
		obj.SetParentFramework( _parentFramework );
		AddObject( obj );
	}

	public void InsertCharacter( CharacterObject obj, int index )
	{
		obj.SetParentFramework( _parentFramework );
		InsertObject( obj, index);
	}

	public void ExecDeleteGameObject()
	{
		int index = 0;
		while( index < _objectList.Count )
		{
			GameObjectBase curObj = _objectList[ index ];

			{
				// 状況に応じて無効になる列車用キャラクター
				var train = curObj as TrainObject;
				if( train != null )
				{
					train.ExecDeleteObject();
				}
			}

			if( curObj.IsRequestedDelete() )
			{
				curObj.Term();
				_objectList.Remove( curObj );
			}
			else
			{
				// The index grows only when nothing was removed, because Remove shifts the next
				// object into the current slot.
				index++;
			}
		}
	}

}
