/// <summary>
/// ゲームオブジェクト生成クラス
/// </summary>
public class GameObjectFactory 
{
	/// <summary>
	/// Values count up from 0 in declaration order; CreateGameObject maps every one except
	/// OBJ_TYPE_OBJECT to a concrete class.
	/// </summary>
	public enum ObjType
	{
		OBJ_TYPE_OBJECT = 0,
		OBJ_TYPE_MAP,
		OBJ_TYPE_PACMAN,
		OBJ_TYPE_PACMAN_MINIONS,
		OBJ_TYPE_PACMAN_DEAD,
		OBJ_TYPE_GHOST,
		OBJ_TYPE_SLEEP,
		OBJ_TYPE_BOSS,
		OBJ_TYPE_BOSS_MINIONS,
		OBJ_TYPE_MINIONS,
		OBJ_TYPE_TRAIN,
		OBJ_TYPE_STRAY,
		OBJ_TYPE_STRAY_MOB,
		OBJ_TYPE_MOVE_ITEM,
		OBJ_TYPE_MOVE_ITEM_SP,
		OBJ_TYPE_1UP,
		OBJ_TYPE_BOMB,
		OBJ_TYPE_RESULT,
	}

	public GameObjectFactory() 
	{
	}

	/// <summary>
	/// Static, so every factory instance shares one counter; the first object created gets id 1000,
	/// the next 1001.
	/// </summary>
	private static int _objId = 1000;
	public GameObjectBase CreateGameObject( ObjType objType ) 
	{
		GameObjectBase cRet = null;
		// Each case passes the current counter to the new object's constructor, which stores it as
		// the id used by IsEqualId and FindGameObject.
		switch( objType )
		{
			// No class is built for this type, so the method returns null.
			case ObjType.OBJ_TYPE_OBJECT:
				break;

			case ObjType.OBJ_TYPE_MAP:
				cRet = new MapObject( _objId );
				break;

			case ObjType.OBJ_TYPE_PACMAN:
				cRet = new PacmanCharacter( _objId );
				break;

			case ObjType.OBJ_TYPE_PACMAN_MINIONS:
				cRet = new PacmanMinionCharacter( _objId );
				break;

			case ObjType.OBJ_TYPE_PACMAN_DEAD:
				cRet = new PacmanDeadCharacter( _objId );
				break;

			case ObjType.OBJ_TYPE_GHOST:
				cRet = new GhostLeaderCharacter( _objId );
				break;

			case ObjType.OBJ_TYPE_SLEEP:
				cRet = new GhostSleepCharacter( _objId );
				break;

			case ObjType.OBJ_TYPE_BOSS:
				cRet = new BossCharacter( _objId );
				break;

			case ObjType.OBJ_TYPE_BOSS_MINIONS:
				cRet = new BossMinionsCharacter( _objId );
				break;

			case ObjType.OBJ_TYPE_MINIONS:
				cRet = new MinionsCharacter( _objId );
				break;

			case ObjType.OBJ_TYPE_TRAIN:
				cRet = new TrainObject( _objId );
				break;

			case ObjType.OBJ_TYPE_STRAY:
				cRet = new GhostStrayCharacter( _objId );
				break;

			case ObjType.OBJ_TYPE_STRAY_MOB:
				cRet = new GhostStrayMobCharacter( _objId );
				break;

			case ObjType.OBJ_TYPE_MOVE_ITEM:
				cRet = new GhostItemCharacter( _objId );
				break;

			case ObjType.OBJ_TYPE_MOVE_ITEM_SP:
				cRet = new GhostItemSpCharacter( _objId );
				break;

			case ObjType.OBJ_TYPE_1UP:
				cRet = new ItemOneUpCharacter( _objId );
				break;

			case ObjType.OBJ_TYPE_BOMB:
				cRet = new ItemBombCharacter( _objId );
				break;

			case ObjType.OBJ_TYPE_RESULT:
				cRet = new ResultCharacter( _objId );
				break;
		}
		// The counter grows even when null is returned, so OBJ_TYPE_OBJECT or an unlisted value
		// still uses up an id; requesting OBJ_TYPE_OBJECT and then OBJ_TYPE_MAP gives the map id
		// 1001.
		_objId++;
		return cRet;
	}
}
