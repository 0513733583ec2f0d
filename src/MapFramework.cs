/*
 * Holds the map objects of the selected course and runs their per-frame update with a shared shake
 * effect. Init reads the course id from the game-mode setting and looks up the course and its
 * course-map tuning. It then creates one MapObject per map through the factory, and each one goes
 * into the controller at the next index. For each index, callers then set an asset name, call
 * SetupData to fetch that name's MapSetting from the attached LoadAssetData, and build models.
 * Update applies the effect's vibration only to the map at the current index.
 */
using UnityEngine;

public class MapFramework : GameFrameworkBase
{

    /// <summary>
    /// Holds the MapObjects in creation order, so each index-based method here addresses the map
    /// made by the matching CreateMap call.
    /// </summary>
    private MapObjectController _mapObjectController;
    private GameObjectFactory _gameObjectFactory;
    private GameFrameworkBase _parentFramework;
    private MapTransEffect _mapTransEffect;
    private int _selectedCourceId = 0;
    private int _curMapIndex = 0;
    private GameFramework.ChangeMapFlag _changeMapFlag = GameFramework.ChangeMapFlag.NONE;

    /// <summary>
    /// Must be set through SetLoadAssetData before SetupData runs, because SetupData reads its
    /// assets from it.
    /// </summary>
    private LoadAssetData _loadAssetData = null;

    public MapFramework() : base()
    {
        _mapObjectController = new MapObjectController();
        _mapObjectController.SetUpdate(true);
        // SetFactory replaces this factory, and CreateMap uses whichever factory is set when it is
        // called.
        _gameObjectFactory = new GameObjectFactory();
        _parentFramework = null;
        _mapTransEffect = new MapTransEffect();
    }

    ~MapFramework()
    {
    }

    public void SetFactory(GameObjectFactory factory)
    {
        _gameObjectFactory = factory;
    }

    public void SetGameFramework(GameFrameworkBase framework)
    {
        _parentFramework = framework;
    }

    public  GameFrameworkBase GetParentGameFramework()
    {
        return _parentFramework;
    }
    
    public int GetMapObjectNum()
    {
        return _mapObjectController.GetGameObjectNum();
    }

    public MapObject GetMapObject(int index)
    {
        GameObjectBase obj = _mapObjectController.GetGameObject(index);
        if (obj != null)
        {
            return (MapObject)obj;
        }
        return null;
    }

    public void SetMapIndex(int newIndex)
    {
        _curMapIndex = newIndex;
    }

    public int GetMapIndex()
    {
        return _curMapIndex;
    }

	/// <summary>
	/// The current map counts among the rest: with 5 maps and index 2 the result is 3.
	/// </summary>
	public int GetRestMapNum()
	{
		int restStageNum = GetMapObjectNum() - GetMapIndex();
		return restStageNum;
	}

    public void SetMapChangeFlag(GameFramework.ChangeMapFlag flag)
    {
        _changeMapFlag = flag;
    }

    public GameFramework.ChangeMapFlag GetMapChangeFlag()
    {
        return _changeMapFlag;
    }

    public void SetLoadAssetData(LoadAssetData data)
    {
        _loadAssetData = data;
    }

    public void UnsetLoadAssetData()
    {
        _loadAssetData = null;
    }

    /// <summary>
    /// Only calls RequestDelete on obj; it does not remove obj from the controller here.
    /// </summary>
    public void DelObject(GameObjectBase obj)
    {
        obj.RequestDelete();
    }

    public void Update()
    {
        _mapObjectController.Update();
        // The effect is stepped before its offsets are read, so the shake applied is this frame's.
        _mapTransEffect.Update();

        Vector3 vibOffset = _mapTransEffect.VibOffset;
        Vector3 vibRotOffset = _mapTransEffect.VibRotOffset;

        for (int index = 0; index < GetMapObjectNum(); index++)
        {
            MapObject mapObj = _mapObjectController.GetGameObject(index) as MapObject;
            if (mapObj != null)
            {
                // Only the current map shakes: x and y are offset, z is left alone, and rotation
                // is replaced by the effect's rotation. Every other map is reset to its plain
                // position and zero rotation, so a map that stops being current keeps no leftover
                // shake.
                if (index == _curMapIndex)
                {
                    Vector3 vibPos = mapObj.Pos;

                    vibPos.x += vibOffset.x;
                    vibPos.y += vibOffset.y;

                    mapObj.PosWithVib = vibPos;
                    mapObj.Rot = vibRotOffset;
                }
                else
                {
                    mapObj.PosWithVib = mapObj.Pos;
                    mapObj.Rot = Vector3.zero;
                }
            }
        }
    }

    public void Term()
    {
        _mapObjectController.Term();
    }

    public MapObject CreateMap()
    {
        // The parent is set before the object is added. The cast assumes the factory returns a
        // MapObject for OBJ_TYPE_MAP.
        GameObjectBase obj = _gameObjectFactory.CreateGameObject(GameObjectFactory.ObjType.OBJ_TYPE_MAP);
        obj.SetParentFramework(this);
        _mapObjectController.AddObject(obj);
        return (MapObject)obj;
    }

    public bool Init()
    {
        GameTuningParam tuningParam = Framework.Instance.GetGameTuningParam();

        _selectedCourceId = Property.Instance.GameSetting.GetGameModeSetting().GetCourceId();
        GameTuningParamCource courceParam = tuningParam.GetTuningParamCource(_selectedCourceId);
        if (courceParam == null)
        {
            return false;
        }
		// This is set before the course-map lookup, so it keeps its value even when Init then
		// returns false.
		MapModelManager.Instance.IsBreakMap = courceParam.IsBossAppear();

        GameTuningParamCourceMap courceMapParam = tuningParam.GetTuningParamCourceMap(courceParam.courceMapId);
        if (courceMapParam == null)
        {
            return false;
        }
        int mapNum = courceMapParam.GetMapNum();
        // Appends without clearing, so each successful Init call adds mapNum more maps.
        for (int index = 0; index < mapNum; index++)
        {
            CreateMap();
        }

        return true;
    }
    public void SetupData(int index)
    {
        // Indexes at or past the map count are ignored.
        if (index < _mapObjectController.GetGameObjectList().Count)
        {
            MapObject mapObj = (MapObject)_mapObjectController.GetGameObjectList()[index];

            // The asset name stored by SetAssetName is the lookup key.
            MapSetting data = _loadAssetData.GetAsset<MapSetting>(mapObj.AssetName);
            Setup(index, data);
        }
    }

    public void SetAssetName(int index, string name )
    {
        if (index < _mapObjectController.GetGameObjectList().Count)
        {
            MapObject mapObj = (MapObject)_mapObjectController.GetGameObjectList()[index];
            mapObj.AssetName = name;
        }
    }

    public void Setup(int index, MapSetting data)
    {
        if (index < _mapObjectController.GetGameObjectList().Count)
        {
            MapObject mapObj = (MapObject)_mapObjectController.GetGameObjectList()[index];
            mapObj.Setup(data, index);
        }
    }

    public void SetupModel(int index)
    {
        // Unlike Setup, this has no range check, so index must name an existing map.
        MapObject mapObj = (MapObject)_mapObjectController.GetGameObjectList()[index];
        mapObj.SetupModel();
        mapObj.SetupJumpLine();
    }

    public void ReleaseMapObj(int index, bool bModelRelease = true)
    {
        if (index >= 0)
        {
            MapObject mapObj = GetMapObject(index);
            if (mapObj != null)
            {
                mapObj.Release(bModelRelease);
            }
        }
    }

    public void SetupMapCharacterModel(int index)
    {
        MapObject mapObj = (MapObject)_mapObjectController.GetGameObjectList()[index];
        mapObj.SetupMapCharacterModel();
    }

    public void StartVibration( Direction.DIR dir, int level, MapTransEffect.VibType vibType, float animTime)
    {
        _mapTransEffect.StartVibration(dir, level, vibType, animTime);
    }

}
