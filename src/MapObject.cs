/*
 * Holds one maze and its play state: Setup turns a MapSetting into a grid of MapBlockParam, pairs
 * jump gimmicks, sorts passable blocks into 4x4 region groups, and derives warp bounds and
 * junction points in world units centred on the grid. Update does nothing until Setup has run; for
 * the current map only, it spreads block model setup over frames, advances the power-cookie/fruit
 * state machine from the eaten-cookie ratio, animates wall reversal during power-up and places a
 * bomb when the cookies run out. Conversions map block indices (row y grows downward) to world
 * positions (y up, grid centre at origin), and distance and road-search helpers wrap through the
 * warp edges. Release tears the grid down and can unregister the shared model, while SetFadeOut
 * and UpdateFadeout fade the walls and can hand the map back to MapFramework for release.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PCE2;
using PCE2.MapData;
using Define = PCE2.Define;

/// <summary>
/// マップオブジェクト
/// </summary>
public class MapObject : GameObjectBase
{
    /// <summary>
    /// Builds the fadeout timer once per object; SetFadeOut restarts it with Reset(true) and
    /// UpdateFadeout polls it every Update.
    /// </summary>
    public MapObject(int id) : base(id)
    {
        _fadeoutTimer = new CountTimer(false);
        return;
    }

    /// <summary>
    /// Splits the map into 4x4 regions for _MapBlockParamPassGroup. It is also the per-frame model
    /// setup budget and the per-region cap on 1UP candidates.
    /// </summary>
    static int MapDivideUnit = 4;
    /// <summary>
    /// Number of block models that must report a successful SetupModel before UpdateBlockModelSetup
    /// stops for the current frame.
    /// </summary>
    static int ModelSetupStep = MapDivideUnit;
    /// <summary>
    /// Upper bound on 1UP candidate positions, 4 regions x 4 regions x 4 blocks each.
    /// </summary>
    static int OneUpAppearListMax = MapDivideUnit * MapDivideUnit * MapDivideUnit; // 64

    ~MapObject()
    {
        return;
    }

    //セットアップ状態
    private bool _isSetup = false;

    //フェイズ情報
    public int _MapIndex;

    //セットアップ設定
    private MapSetting _MapSetting = null;

    //モデル
    private MapModel _Model = null;
    /// <summary>
    /// Becomes true once the floor base alpha has been applied to a finished model in
    /// StorePosToModel; Release clears it when the model is dropped.
    /// </summary>
    private bool _modelSetup = false;
    private int _modelColorIdx = 0;

    //フェイズマップ情報
    public MapBlockParam[,] _MapBlockParamTable = null;
    /// <summary>
    /// Cursor into _MapBlockSetupList; it advances across frames until the list is used up, then
    /// both are reset.
    /// </summary>
    private int _MapBlockSetupIndex = 0;

    //ジャンプブロックリスト（移送状態を走させる為、リストを保持しておく）
    public List<MapBlockParam> _MapBlockParamJump = new List<MapBlockParam>(64);
    //経路探索の無駄を減らすためにグループを保持しておく
    public List<MapBlockParam>[,] _MapBlockParamPassGroup = new List<MapBlockParam>[MapDivideUnit, MapDivideUnit];

    /// <summary>
    /// Blocks whose character models still need building, filled by SetupMapCharacterModel and
    /// drained a few per frame by UpdateBlockModelSetup.
    /// </summary>
    private List<MapBlockParam> _MapBlockSetupList = new List<MapBlockParam>(256);

    //配置個数
    //クッキー総数
    public int _CookieCnt;
    /// <summary>
    /// _CookieCnt and _CookieTotal both include the extra cookies; GetCookieCnt and GetCookieTotal
    /// subtract _ExCookieTotal unless asked to include them.
    /// </summary>
    public int _CookieTotal;
    public int _ExCookieTotal;
    /// <summary>
    /// Counted in Setup from blocks holding MIDORI, MIDORI_BOMB or MIDORI_POW.
    /// </summary>
    public int _SleepGhostTotal;

    //マップのブロックサイズ
    public Vector2 _MapBlockSize;
    //オフセット（左上指定のため）
    public Vector2 _MapBlockOffset;
    //巣の入り口位置
    protected Vector2 _NestBlockPos;
    //フルーツの出現位置
    public Vector2 _FruitBlockPos;
    //パックマンの開始位置 ( ブロックごとの座標 )
    public Vector2 _PacmanHomeBlockPos;
    //ワープ情報
    public Vector2 _WarpBlockMin;
    public Vector2 _WarpBlockMax;
    /// <summary>
    /// World-space warp bounds, set in Setup 0.6 units inside the warp blocks; on y the "min" side
    /// is the top, so its y is larger than max.y.
    /// </summary>
    public Vector3 _WarpPosMin;
    public Vector3 _WarpPosMax;
    /// <summary>
    /// Absolute width and height between the warp bounds, used by CheckDistanceWarp as the
    /// wrap-around length.
    /// </summary>
    public Vector3 _WarpPosSize;

    //ジャンクション
    public Vector3[] _JunctionsPos = new Vector3[8];
    //着地可能位置
    public List<Vector3> _LandingPos = new List<Vector3>(16);

    //フルーツ出現状態
    enum FruitAppearState
    {
        WAIT_NONE = 0,
        WAIT_POW_APPEAR,
        WAIT_POW_EAT,
        WAIT_FRUIT_APPEAR,
        WAIT_FRUIT_EAT,
        EAT_ALL,
    }
    /// <summary>
    /// Progress of the bonus item on the fruit block; UpdateFruitState only moves it forward, and
    /// Setup resets it to WAIT_POW_APPEAR or WAIT_FRUIT_APPEAR.
    /// </summary>
    private FruitAppearState _fruitAppearState;

    //爆弾の配置状態
    private bool _isBombAppear = false;

    //食べられるかどうか
    private bool _isEatable = false;
    //ドットが食べられるかどうか
    private bool _isEatableCookie = false;

    //フェードアウト
    private float _fadeoutTime = 0f;
    private AnimationCurve _fadeoutCurve = null;
    private bool _isFadeoutDestroy = false;
    /// <summary>
    /// Runs while a fadeout set by SetFadeOut is in progress; its time is compared against
    /// _fadeoutTime.
    /// </summary>
    private CountTimer _fadeoutTimer;

    //ゴーストの縄張りスプレーの効果中か
    private bool _isAngryGhostTerritoryMode = false;

    //マップ座標算出時使用変数
    private static ulong[] _checkedFlag = new ulong[1024]; //マップデータのブロック数よりシンプルに大きくとる
    /// <summary>
    /// Bitset of visited blocks for GetRoadDistance, one bit per block (1024 x 64 bits). Being
    /// static, it is shared by every MapObject, so searches must not overlap.
    /// </summary>
    private static List<Vector2> _checkPoint = new List<Vector2>(256);
    private static List<Vector2> _rsltPoint = new List<Vector2>(256);
    /// <summary>
    /// Reused direction buffer, filled by Direction.GetDirList for both GetRoadDistance and
    /// FindSpace.
    /// </summary>
    private static List<Direction.DIR> _dirList = new List<Direction.DIR>(4);

	//壁透けが設定できたかどうか
	private bool _isSetWallAlpha = false;

    //受信した時間 (コンバートするなら設定されている )
    public long _convDateTime;

    /// <summary>
    /// Order matters: the fadeout runs for any map that is set up, but model setup, fruit, power-up
    /// walls, bomb and colour only run for the current map.
    /// </summary>
    public override void Update()
    {
        if (!_isSetup)
        {
            return;
        }
        base.Update();

        //フェードアウト
        UpdateFadeout();

        //カレント以外は余計な処理をさせない
        if (GameFw != null)
        {
            // A map that is fading out behind the current one stops here, so it never touches
            // shared fruit, bomb or cookie state.
            if (GameFw.GetCurrentMapObj() != this)
            {
                return;
            }
        }

        //モデル準備処理
        UpdateBlockModelSetup();

        //フルーツ
        UpdateFruitState();
        //パワーアップに伴うマップ調整
        UpdateMapPowerupState();
        //爆弾チェック
        CheckAppearBombStock();

        //配色設定
        if (_Model != null)
        {
            // Re-reads the maze colour setting every frame and only pushes it to the model when it
            // changes.
            int idx = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetMazeColorIdx();
            if (_modelColorIdx != idx)
            {
                _modelColorIdx = idx;
                _Model.SetWallColor(_modelColorIdx);
            }
        }
    }

    /// <summary>
    /// Copies position and rotation to the model after all objects have moved this frame.
    /// </summary>
    public override void PostUpdate()
    {
        base.PostUpdate();

        //モデルに座標の反映
        StorePosToModel();

        return;
    }

    /// <summary>
    /// Release runs with its default, so the shared model is unregistered as well.
    /// </summary>
    public override void Term()
    {
        base.Term();
        Release();
        return;
    }

    //ObjTypeを返す
    public override Define.ObjType GetObjType()
    {
        return Define.ObjType.Map;
    }

    public int GetMapBlockWidth()
    {
        // Width in blocks from Setup's m_MapWidth; the cast drops the fraction, which is zero
        // here.
        return (int)_MapBlockSize.x;
    }

    public int GetMapBlockHeight()
    {
        return (int)_MapBlockSize.y;
    }

    /// <summary>
    /// World position to block index, rounding to the nearest block and clamping into the grid.
    /// With a 28x31 map the offset is (14,15): world (0.4,-0.3) gives x = 14 + floor(0.9) = 14 and
    /// y = 15 + ceil(-0.2) = 15, while x = -14.6 gives 14 + floor(-14.1) = -1, clamped to 0.
    /// </summary>
    public Vector2 GetBlockPos(Vector3 pos)
    {
        Vector2 blockPos = Vector2.zero;
        blockPos.x = Mathf.Clamp(_MapBlockOffset.x + Mathf.FloorToInt(pos.x + 0.5f), 0, _MapBlockSize.x - 1);
        blockPos.y = Mathf.Clamp(_MapBlockOffset.y + Mathf.CeilToInt(-pos.y - 0.5f), 0, _MapBlockSize.y - 1);
        return blockPos;
    }

    /// <summary>
    /// Inverse of GetBlockPos with z = 0: on a 28x31 map block (14,15) maps to the origin and block
    /// (0,0) to (-14,15).
    /// </summary>
    public Vector3 GetPos(Vector2 blockPos)
    {
       Vector3 pos = new Vector3(blockPos.x - _MapBlockOffset.x, _MapBlockOffset.y - blockPos.y);
       return pos;
    }

    /// <summary>
    /// Scales a world position by the block counts, so a full map width maps to a span of 1.
    /// </summary>
    public Vector3 GetPosRate(Vector3 pos)
    {
        Vector3 posRate = pos;
        posRate.x /= GetMapBlockWidth();
        posRate.y /= GetMapBlockHeight();
        return posRate;
    }

    /// <summary>
    /// Indexes as [row y, column x] with no bounds check, so the Vector2 must already be inside the
    /// grid; returns null only before Setup or after Release.
    /// </summary>
    public MapBlockParam GetBlockParam(Vector2 blockPos)
    {
        if (_MapBlockParamTable == null)
        {
            return null;
        }
        return _MapBlockParamTable[(int)blockPos.y, (int)blockPos.x];
    }

    /// <summary>
    /// Goes through GetBlockPos, so out-of-map positions clamp to an edge block instead of failing.
    /// </summary>
    public MapBlockParam GetBlockParam(Vector3 pos)
    {
        return GetBlockParam(GetBlockPos(pos));
    }

    /// <summary>
    /// Manhattan distance in which each axis can take the shorter way through the warp. With a warp
    /// width of 26, an x gap of 24 counts as |26 - 24| = 2.
    /// </summary>
    public float GetDistance(Vector3 pos1, Vector3 pos2)
    {
        Vector3 dist = pos1 - pos2;
        CheckDistanceWarp(ref dist);
        return dist.x + dist.y;
    }

    public Vector2 GetNestBlockPos()
    {
        return _NestBlockPos;
    }

    public Vector2 GetPacmanHomeBlockPos()
    {
        return _PacmanHomeBlockPos;
    }

    public Vector2 GetFruitBlockPos()
    {
        return _FruitBlockPos;
    }

    public Vector2 GetWarpBlockMin()
    {
        return _WarpBlockMin;
    }

    public Vector2 GetWarpBlockMax()
    {
        return _WarpBlockMax;
    }
    
    /// <summary>
    /// Cycles through ten fruit indices as the accumulated map index grows, e.g. map 13 gives 3.
    /// BOSS and TIME rules always use index 3.
    /// </summary>
    public int GetFruitIndex()
    {
        int fruitIndex = PlayInfo.AccumMapIndex % 10;

        GameTuningParamCource tuning = PlayInfo.GetTuningParamCource();
        if( tuning != null)
        {
            if(tuning.GetGameRule() == Property.GameSettingParam.GameRule.BOSS || tuning.GetGameRule() == Property.GameSettingParam.GameRule.TIME)
            {
                fruitIndex = 3; // さくらんぼ（クイズモード固定）
            }
        }

        return fruitIndex;
    }

    /// <summary>
    /// WAIT_NONE and EAT_ALL keep the Fruit default. The boss last-map check runs after the switch,
    /// so it overrides every state.
    /// </summary>
    public DisplayGame.Controll.NextAppearItemType GetNextAppearItemType()
    {
        var type = DisplayGame.Controll.NextAppearItemType.Fruit;

        switch (_fruitAppearState)
        {
            case FruitAppearState.WAIT_POW_APPEAR: type = DisplayGame.Controll.NextAppearItemType.PowerCookie; break;
            case FruitAppearState.WAIT_POW_EAT: type = DisplayGame.Controll.NextAppearItemType.PowerCookie; break;
            case FruitAppearState.WAIT_FRUIT_APPEAR: type = DisplayGame.Controll.NextAppearItemType.Fruit; break;
            case FruitAppearState.WAIT_FRUIT_EAT: type = DisplayGame.Controll.NextAppearItemType.Fruit; break;
        }

        // VerE15: チェック用に登録したSpパワーコンマップでは、出現アイテムを変える
        if (IsShowSpPowerCookieMap())
        {
			type = DisplayGame.Controll.NextAppearItemType.PowerCookie;
        }

        return type;
    }

    /// <summary>
    /// Turns the eaten ratio into gauge progress toward the next item. With an appear rate of 0.75,
    /// eating 0.5 of the cookies gives 0.5 / 0.75 = 0.67. When the next item is fruit and that
    /// ratio passes 1, it is rescaled over the remainder, e.g. eating 0.9 gives (0.9 - 0.75) / 0.25
    /// = 0.6. A remainder of 0 is replaced by 1 so the division stays finite.
    /// </summary>
    public float GetEatCookieRateForNextAppearItem()
    {
        float rateForAppear = GetEatCookieRateForAppear();
        float rateForNextAppear = GetEatCookieRate() / rateForAppear;

        switch (GetNextAppearItemType())
        {
        default:
        // パワーが出現する場合は生値でOK
        case DisplayGame.Controll.NextAppearItemType.PowerCookie:
        break;
        // 果物が出現する場合は100%の値に(0.75→1.0)に対応させるため値を変換する
        case DisplayGame.Controll.NextAppearItemType.Fruit:
            if (rateForNextAppear > 1)
            {
                float remindRate = 1 - rateForAppear;
                if(remindRate == 0) remindRate = 1;
                rateForNextAppear = (GetEatCookieRate() - rateForAppear) / remindRate;
            }
        break;
        }
        
        return Mathf.Clamp01(rateForNextAppear);
    }

	/// <summary>
	/// Returns the shared _LandingPos list itself, so the result is overwritten by the next call.
	/// It keeps walkable junctions that are at least chkRange from pos (half the map height when
	/// range is negative) and hands them back farthest first.
	/// </summary>
	public void GetLandingPos(out List<Vector3> landingPos, Vector3 pos, float range = -1)
    {
        // 未指定ならパックマンを中心に取る
        float chkRange = range; // 着陸禁止半径
        if (chkRange < 0) chkRange = _MapBlockSize.y / 2;

        landingPos = _LandingPos;
        landingPos.Clear();

        foreach (var jpos in _JunctionsPos)
        {
            // 着陸禁止半径にいたらスルー 
            if ((pos - jpos).magnitude < chkRange) continue;

            var block = GetBlockParam(GetBlockPos(jpos));
            if (block == null) continue; // 存在しない

            if (block.CheckAttr(MapParam.Attr.kPacmanCanWalk))
            {
                landingPos.Add(jpos);
                // 今回は範囲外からの往復はしないので、一番近い場所にする
                landingPos.Sort((x, y) => {
                    var dx = (x - pos).magnitude;
                    return dx.CompareTo((y - pos).magnitude);
                });
            }

            if (landingPos.Count >= _JunctionsPos.Length) landingPos.RemoveAt(0); // 一番遠いものは無視
        }

        // 見つからなかったら範囲を0にして再チャレンジ
        if (range < 0 && landingPos.Count <= 0)
        {
            GetLandingPos(out landingPos, pos, 0);
        }
        else
        {
            // 今回は範囲外からの往復はしないので、反転させて使用する
            landingPos.Reverse();
        }
    }

	/// <summary>
	/// Models are compared by name, so two maps that registered the same setting share a mesh; both
	/// _Model fields must be non-null.
	/// </summary>
	public bool IsSameMapModel(MapObject o)
	{
		return _Model.name == o._Model.name;
	}

	/// <summary>
	/// Starts a wall fade over fadeoutTime driven by the curve and releases block character models
	/// at once. UpdateFadeout does the per-frame work and, when isDestroy is set, releases the
	/// whole map at the end.
	/// </summary>
	public void SetFadeOut(float fadeoutTime, AnimationCurve fadeoutCurve, bool isDestroy)
	{
		_fadeoutTime = fadeoutTime;
		_fadeoutCurve = fadeoutCurve;
		_isFadeoutDestroy = isDestroy;

		_fadeoutTimer.Reset(true);

		ReleaseMapCharacterModel();
	}

	/// <summary>
	/// The flag tells StorePosToModel not to overwrite the alpha with the floor base value in this
	/// PostUpdate; StorePosToModel clears it again every frame.
	/// </summary>
	public void SetWallAlpha(float rate)
	{
		Model.SetWallAlpha(rate);
		_isSetWallAlpha = true;
	}

    public void SetupModel()
    {
        // The manager registers by setting, so maps built from one MapSetting can end up with the
        // same model (see IsSameMapModel).
        _Model = Singleton<MapModelManager>.Instance.Register(_MapSetting);
        _Model.SetVisibleAllCookie(true);

        // Stores the colour index now so the per-frame check in Update does not repaint straight
        // away.
        _modelColorIdx = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetMazeColorIdx();
        _Model.SetWallColor(_modelColorIdx);
    }

    /// <summary>
    /// True only once a model exists and has finished loading.
    /// </summary>
    public bool IsModelSetuped()
    {
        if (_Model != null)
        {
            if (_Model.IsDone)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Draws one line per linked jump pair. SetupJumpGimmick sets _drawLine only on the block that
    /// found its partner, so a two-way pair is not drawn twice; requires _Model to be set.
    /// </summary>
    public void SetupJumpLine()
    {
        foreach (MapBlockParam blockParam in _MapBlockParamJump)
        {
            if (blockParam._drawLine)
            {
                LineGraphics obj = _Model.GetJumpLine(blockParam._pos);

                obj.SetJumpLine(blockParam._pos, blockParam._jumpTgtBlockParam._pos, SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam()._GimmickJumpPacmanHeight);
            
            }
        }
    }

    /// <summary>
    /// Releases each block that has a setup model and queues it again, so the models are rebuilt
    /// over the next frames by UpdateBlockModelSetup instead of all in one frame.
    /// </summary>
    public void SetupMapCharacterModel()
    {
        _Model = Singleton<MapModelManager>.Instance.Register(_MapSetting); //とりあえず取得
        if (_MapBlockParamTable != null)
        {
            _MapBlockSetupList.Clear();
            _MapBlockSetupIndex = 0;
            foreach(MapBlockParam param in _MapBlockParamTable)
            {
                if (param.HasSetupModel())
                {
                    param.Release(GameFw);
                    _MapBlockSetupList.Add(param);
                }
            }
        }

        SetupJumpLine();
    }

    /// <summary>
    /// Frees only the character objects on blocks; the grid and the maze model stay, so the map can
    /// still fade out.
    /// </summary>
    public void ReleaseMapCharacterModel()
    {
        if (_MapBlockParamTable != null)
        {
            foreach (MapBlockParam param in _MapBlockParamTable)
            {
                param.ReleaseCharaObj(GameFw);
            }
        }
    }

    /// <summary>
    /// Tear-down order: the fruit item is hidden while the grid still exists, then lists and blocks
    /// are cleared, then the model is unregistered only when bModelRelease is set. The pass groups
    /// are nulled here and rebuilt by Setup, and _isSetup becomes false, so Update stops until the
    /// next Setup.
    /// </summary>
    public void Release(bool bModelRelease = true)
    {
        // フルーツのチェック
        var fruitBlock = GetBlockParam(_FruitBlockPos);
        if (fruitBlock != null)
        {
            // 余計な物を非表示にしておく
            fruitBlock.HideItem();
        }

        // リスト・現在地のリセット
        _MapBlockParamJump.Clear();
        _MapBlockSetupList.Clear();
        _MapBlockSetupIndex = 0;

        if (_MapBlockParamTable != null)
        {
            foreach (MapBlockParam param in _MapBlockParamTable)
            {
                param.Release(GameFw);
            }
        }
        _MapBlockParamTable = null;

        //通り道保持用配列を解放
        _MapBlockParamPassGroup = null;

        if (bModelRelease && _Model != null)
        {
            // MAP_DESTROY_END is only sent when the model is actually unregistered.
            GameFw.Notify(GameFramework.NotifyLabel.MAP_DESTROY_END);
            Singleton<MapModelManager>.Instance.Unregister(_Model.name);
            _Model = null;

            _modelSetup = false;
        }

        _isSetup = false;
        _isBombAppear = false;
        _isAngryGhostTerritoryMode = false;
    }
    
    /// <summary>
    /// Must run before Update does anything, since _isSetup is set only at the very end. Any
    /// earlier grid is replaced, not released, so callers use Release first when reusing the
    /// object.
    /// </summary>
    public void Setup(MapSetting setting, int mapIndex)
    {
        _MapIndex = mapIndex;
        _MapSetting = setting;

        int tblW = setting.m_MapWidth;
        int tblH = setting.m_MapHeight;
        _MapBlockSize = new Vector2(tblW, tblH);
        // Integer halves, e.g. a 28x31 map gets offset (14,15), which places block (14,15) at
        // world origin in GetPos.
        _MapBlockOffset = new Vector2(tblW / 2, tblH / 2);
        _MapBlockParamTable = new MapBlockParam[tblH, tblW];

        _MapBlockParamJump.Clear();

        // Every slot of the 4x4 array gets its own list, so the [x,y] order used while filling
        // does not matter for the [row,column] lookup below.
        _MapBlockParamPassGroup = new List<MapBlockParam>[MapDivideUnit, MapDivideUnit];
        for (int y = 0; y < MapDivideUnit; ++y)
        {
            for (int x = 0; x < MapDivideUnit; ++x)
            {
                _MapBlockParamPassGroup[x, y] = new List<MapBlockParam>();
            }
        }

        _NestBlockPos = new Vector2(setting.m_NestPosX, setting.m_NestPosY);
        _FruitBlockPos = new Vector2(setting.m_FruitPosX, setting.m_FruitPosY);
        _PacmanHomeBlockPos = new Vector2(setting.m_PacmanPosX, setting.m_PacmanPosY);

        _WarpBlockMin = new Vector2(setting.m_WarpXMin, setting.m_WarpYMin);
        _WarpBlockMax = new Vector2(setting.m_WarpXMax, setting.m_WarpYMax);

        // Always fills all 8 junction slots; missing map entries fall back to block (0,0).
        for (int i = 0; i < 8; ++i)
        {
            _JunctionsPos[i] = GetPos (new Vector2(
                                                    (i < setting.m_JunctionsX.Length) ? setting.m_JunctionsX[i] : 0,
									                (i < setting.m_JunctionsY.Length) ? setting.m_JunctionsY[i] : 0
													));
        }

        // Moves the warp edges 0.6 units toward the centre. For warp blocks (0,0) and (27,30) on a
        // 28x31 map, min becomes (-13.4, 14.4), max becomes (12.4, -14.4), and the size is (25.8,
        // 28.8).
        _WarpPosMin = GetPos(_WarpBlockMin) + new Vector3( 0.6f, -0.6f);
        _WarpPosMax = GetPos(_WarpBlockMax) - new Vector3( 0.6f, -0.6f);
        _WarpPosSize = _WarpPosMax - _WarpPosMin;
        _WarpPosSize.x = Mathf.Abs(_WarpPosSize.x);
        _WarpPosSize.y = Mathf.Abs(_WarpPosSize.y);

        // The remaining count starts equal to the total, which includes the extra cookies.
        _CookieCnt = _CookieTotal = setting.m_CookieNum;
        _ExCookieTotal = setting.m_ExCookieNum;
        _SleepGhostTotal = 0;

        // Region size rounded up so every block lands in one of the 4 bands. Height 31 gives 8
        // rows per band (y / 8 = 0..3), and width 28 gives 7 columns (x / 7 = 0..3).
        int divMapH = (tblH + (MapDivideUnit - 1)) / MapDivideUnit;
        int divMapW = (tblW + (MapDivideUnit - 1)) / MapDivideUnit;
        for (int y = 0; y < tblH; ++y)
        {
            for (int x = 0; x < tblW; ++x)
            {
                var blockInfo = ArrayExtensions.GetDataFrom2D(setting.m_BlockBuffer, x, y, tblW);

                var mapblockparam = new MapBlockParam();
                mapblockparam.SetParentMapObject(this);
                mapblockparam._elemMap = blockInfo.m_Item;
                mapblockparam._elemGimmick = blockInfo.m_Gimmick;
                mapblockparam._elemChara = blockInfo.m_Object;
                mapblockparam._pos = blockInfo.m_GridPos;
                mapblockparam._gimmickId = -1;

                // The map data cannot place fruit; the fruit block is filled only by
                // UpdateFruitState.
                if (mapblockparam._elemChara == PCE2.MapData.MapCharacter.FRUIT)
                {
                    // マップデータからは果物を配置できない
                    mapblockparam._elemChara = PCE2.MapData.MapCharacter.NOTHING;
                }

                // ジャンプ (永続)
                if (mapblockparam._elemGimmick == PCE2.MapData.MapGimmick.SRT_JUMP)
                {
                    // A remaining count of -1 marks an unlimited jump.
                    mapblockparam._jumpRemainCnt = -1;
                    mapblockparam._gimmickId = blockInfo.m_GimmickId;
                    _MapBlockParamJump.Add(mapblockparam);
                }
                // ジャンプ (一回だけ)
                else if (mapblockparam._elemGimmick == PCE2.MapData.MapGimmick.SRT_JUMP_ONCE)
                {
                    // A one-time jump becomes a plain SRT_JUMP with one use left, so the pairing
                    // and transfer code only need to handle one kind.
                    mapblockparam._elemGimmick = PCE2.MapData.MapGimmick.SRT_JUMP; // マップ移送先としてジャンプと等しく扱う
                    mapblockparam._jumpRemainCnt = 1;
                    mapblockparam._gimmickId = blockInfo.m_GimmickId;
                    _MapBlockParamJump.Add(mapblockparam);
                }
                // ジャンプ終端
                else if (mapblockparam._elemGimmick == PCE2.MapData.MapGimmick.END_JUMP)
                {
                    // Jump ends join the list so SetupJumpGimmick can use them as targets; they
                    // never get a target of their own.
                    mapblockparam._jumpRemainCnt = -1;
                    mapblockparam._gimmickId = blockInfo.m_GimmickId;
                    _MapBlockParamJump.Add(mapblockparam);
                }

                if(mapblockparam._elemChara == PCE2.MapData.MapCharacter.MIDORI ||
                    mapblockparam._elemChara == PCE2.MapData.MapCharacter.MIDORI_BOMB ||
                    mapblockparam._elemChara == PCE2.MapData.MapCharacter.MIDORI_POW)
                {
                    _SleepGhostTotal++;     // 寝ているゴーストの総数をカウント
                }

                _MapBlockParamTable[y, x] = mapblockparam;

                // Only PASS and PASS_GHOST blocks join a region group; GetOneUpAppearPos looks for
                // 1UP spots among them.
                if (mapblockparam._elemMap == PCE2.MapData.MapItem.PASS || mapblockparam._elemMap == PCE2.MapData.MapItem.PASS_GHOST)
                {
                    List<MapBlockParam> group = _MapBlockParamPassGroup[y / divMapH, x / divMapW];
                    group.Add(mapblockparam);
                }
            }
        }

        // ジャンプ位置チェック
        SetupJumpGimmick();

        //フルーツ出現状態
        if (IsAppearPCookieMap())
        {
            // Power-cookie maps show a power cookie before the fruit; other maps go straight to
            // waiting for the fruit.
            _fruitAppearState = FruitAppearState.WAIT_POW_APPEAR;
        }
        else
        {
            _fruitAppearState = FruitAppearState.WAIT_FRUIT_APPEAR;
        }

        //食べられる
        _isEatable = true;
        _isEatableCookie = true;

        //パワーアップに伴う処理
		_powerUpChangeTimer.Reset (false);

        _isAngryGhostTerritoryMode = false;

        var cource = PlayInfo.GetTuningParamCource();
        // Only the first map of a course whose boss appears with its demo not skipped starts
        // pushed back on z.
        if (_MapIndex == 0 && cource != null && cource.IsBossAppear() && !cource.IsSkipBossDemo(false))
        {
            // ボス戦時 : 配置時にマップを奥へ移動させておく
            _Pos.z = -200;
        }

        //テストのプレイイベントを受信した時間
        _convDateTime = setting.m_ConvertDateTime;

		_isSetWallAlpha = false;
        // Set last so Update cannot see a half-built grid.
        _isSetup = true;
    }

    /// <summary>
    /// Links jump blocks that share a gimmick id. A start block that finds a partner points to it
    /// and draws the line; if the partner is not an END_JUMP, it points back without a line, which
    /// also makes the outer loop skip it later. With more than two blocks on one id, the last match
    /// scanned is the one kept.
    /// </summary>
    public void SetupJumpGimmick()
    {
        // ビジュアルチェック
        foreach (MapBlockParam a in _MapBlockParamJump)
        {
            if (a._jumpTgtBlockParam != null || a._elemGimmick == PCE2.MapData.MapGimmick.END_JUMP)
            {
                // 移送先がすでに設定されているのでスルー
                continue;
            }

            foreach (MapBlockParam b in _MapBlockParamJump)
            {
                // 同じIDでないか
                if (a == b || a._gimmickId != b._gimmickId)
                {
                    continue;
                }

                // 移送先と移送先を接続
                a._jumpTgtBlockParam = b;
                a._drawLine = true;

                if (b._elemGimmick != PCE2.MapData.MapGimmick.END_JUMP)
                {
                    b._jumpTgtBlockParam = a;
                    b._drawLine = false;
                }
            }
        }
    }

    /// <summary>
    /// Wraps a world position past a warp edge to the opposite edge. Because world y points up,
    /// being above the top (pos.y &gt; min.y) sends the position to the bottom bound and the other
    /// way round.
    /// </summary>
    public Vector3 CheckWarpMove(Vector3 pos)
    {
        
        Vector3 rePos = pos;
        if (pos.x < _WarpPosMin.x)
        {
            rePos.x = _WarpPosMax.x;
        }
        else if (_WarpPosMax.x < pos.x)
        {
            rePos.x = _WarpPosMin.x;
        }
        if (pos.y > _WarpPosMin.y)
        {
            rePos.y = _WarpPosMax.y;
        }
        else if (_WarpPosMax.y > pos.y)
        {
            rePos.y = _WarpPosMin.y;
        }
        return rePos;
    }

    /// <summary>
    /// Wraps a block index at or beyond a warp edge to one block inside the opposite edge. With x
    /// warp blocks 0 and 27, x = 0 or -1 becomes 26 and x = 27 becomes 1.
    /// </summary>
    public Vector2 CheckWarpMove(Vector2 blockPos)
    {
        Vector2 rePos = blockPos;
        if (blockPos.x <= _WarpBlockMin.x)
        {
            rePos.x = _WarpBlockMax.x - 1;  // -1はブロックによって補正するため
        }
        else if (_WarpBlockMax.x <= blockPos.x)
        {
            rePos.x = _WarpBlockMin.x + 1;  // -1はブロックによって補正するため
        }
        if (blockPos.y <= _WarpBlockMin.y)
        {
            rePos.y = _WarpBlockMax.y - 1;  // -1はブロックによって補正するため
        }
        else if (_WarpBlockMax.y <= blockPos.y)
        {
            rePos.y = _WarpBlockMin.y + 1;  // -1はブロックによって補正するため
        }
        return rePos;
    }

    /// <summary>
    /// Takes absolute values first, then keeps the shorter of the direct gap and the gap through
    /// the warp on each axis.
    /// </summary>
    public void CheckDistanceWarp(ref Vector3 dist)
    {
        dist.x = Mathf.Abs(dist.x);
        dist.y = Mathf.Abs(dist.y);
        dist.x = Mathf.Min(Mathf.Abs(_WarpPosSize.x - dist.x), dist.x);
        dist.y = Mathf.Min(Mathf.Abs(_WarpPosSize.y - dist.y), dist.y);
    }

    /// <summary>
    /// Block version of CheckDistanceWarp, with the wrap length taken as max - min - 1 and never
    /// negative. Callers pass absolute differences: with warp x 0..27, a gap of 24 becomes min(26 -
    /// 24, 24) = 2.
    /// </summary>
    public void CheckBlockDistanceWarp(ref Vector2 blockDist)
    {
        Vector2 blockSize = _WarpBlockMax - _WarpBlockMin - Vector2.one;
        blockDist.x = Mathf.Min(Mathf.Max(blockSize.x - blockDist.x, 0), blockDist.x);
        blockDist.y = Mathf.Min(Mathf.Max(blockSize.y - blockDist.y, 0), blockDist.y);
    }

    /// <summary>
    /// Breadth-first search over walkable blocks that returns how many steps reach endPos, or -1.
    /// It gives up early when even the warp-aware Manhattan distance is over maxDistance, and also
    /// when no walkable block is left to expand.
    /// </summary>
    public int GetRoadDistance(Vector2 startPos, Vector2 endPos, int maxDistance, Direction.DIR beginDir)
    {
        if (startPos == endPos) return 0;

        Vector2 dist = startPos - endPos;
        dist.x = Mathf.Abs(dist.x);
        dist.y = Mathf.Abs(dist.y);
        CheckBlockDistanceWarp(ref dist);
        if ((int)(dist.x + dist.y) > maxDistance) return -1;

        // Clears only as many bitset words as the grid needs, e.g. 28 * 31 = 868 blocks gives 868
        // / 64 + 1 = 14 words.
        Array.Clear(_checkedFlag, 0, GetMapBlockHeight() * GetMapBlockWidth() / 64 + 1);

        _checkPoint.Clear();
        _checkPoint.Add(startPos);

        int chk = ((int)startPos.y) * GetMapBlockWidth() + (int)startPos.x;
        // Marks the start as visited so the search never steps back into it.
        _checkedFlag[chk / 64] |= (ulong)1 << (chk & 63);

        Direction.GetDirList(ref _dirList, Direction.DIR.RIGHT, false);
        for(var x = 0; x < maxDistance; ++x)
        {
            _rsltPoint.Clear();
            foreach (var p in _checkPoint)
            {
                foreach (var d in _dirList)
                {
                    // On the first step only beginDir is tried, unless it is NOTHING.
                    if (x == 0 && d != beginDir && beginDir != Direction.DIR.NOTHING) continue;
                    // Block rows grow downward, so the direction's Y is negated before stepping,
                    // and the warp wrap is applied at once.
                    var next = p + new Vector2(Direction.GetDirX(d), -Direction.GetDirY(d));
                    next = CheckWarpMove(next);

                    // The target is checked before walkability, so an unwalkable endPos can still
                    // be reached from a walkable neighbour.
                    if (next == endPos) return x + 1;  // 見つかった

                    chk = ((int)next.y) * GetMapBlockWidth() + (int)next.x;
                    if((_checkedFlag[chk / 64] & ((ulong)1 << (chk & 63))) == 0)
                    {
                        _checkedFlag[chk / 64] |= (ulong)1 << (chk & 63);
                        // Every new block is marked visited, but only walkable ones are expanded
                        // in the next round; the table must exist, as the result is used without a
                        // null check.
                        if (GetBlockParam(next).CheckAttr(MapParam.Attr.kPacmanCanWalk)) _rsltPoint.Add(next);
                    }
                }
            }
            // When a round adds no new blocks, the search stops early instead of looping on to
            // maxDistance.
            if (_rsltPoint.Count <= 0) break; // 辿れる通路が無かった
            _checkPoint.Clear();			
			for (int i=0;i<_rsltPoint.Count;++i)
			{
				_checkPoint.Add(_rsltPoint[i]);
			}
        }

        // 最大距離まで近づけない or 辿れる通路が見つからなかった
        return -1;
    }

    /// <summary>
    /// Searches outward from startPos for a block with checkAttr, trying each direction in _dirList
    /// at distances 1 to 99. The world-space probes are clamped by GetBlockParam(Vector3), so they
    /// stay inside the map. On failure it returns false and spacePos holds the last probe.
    /// </summary>
    public bool FindSpace(ref Vector3 spacePos, Vector3 startPos, Direction.DIR startDir, MapParam.Attr checkAttr)
    {
        spacePos = startPos;

        // 現在地がチェック通過OKであれば位置補正の必要なし。一歩下がる必要もなし
        if (GetBlockParam(spacePos).CheckAttr(checkAttr)) return true;

        Direction.GetDirList(ref _dirList, startDir, false);
        for (int i = 1; i < 100; ++i)
        {
            for (int j = 0; j < _dirList.Count; ++j)
            {
                var nextDir = _dirList[j];
                spacePos.x = startPos.x + (i * Direction.GetDirX(nextDir));
                spacePos.y = startPos.y + (i * Direction.GetDirY(nextDir));

                if (GetBlockParam(spacePos).CheckAttr(checkAttr)) 
                { 
                    return true;
                }
            }
        }

        return false;
    }

    //フルーツが現在出現しているかどうか
    public bool IsAppearFruit()
    {
        // Also true while fruit is still pending when it is ready to show: no regular cookies are
        // left, or, on maps without a power cookie, the eaten ratio has reached the appear rate.
        if (_fruitAppearState == FruitAppearState.WAIT_FRUIT_EAT || _fruitAppearState == FruitAppearState.EAT_ALL)
        {
            return true;
        }
        else if (_fruitAppearState == FruitAppearState.WAIT_FRUIT_APPEAR)
        {
            if ((GetCookieCnt() == 0) || ((IsAppearPCookieMap() == false) && (GetEatCookieRate() >= GetEatCookieRateForAppear())))
            {
                return true;
            }
        }
        return false;
    }

    //モデルのセットアップをフレーム作る
    private void UpdateBlockModelSetup()
    {
        // Processes queued blocks until ModelSetupStep of them report success; blocks whose
        // SetupModel returns false are passed over without counting. When the queue is used up, it
        // and the cursor are reset.
        if(_MapBlockSetupList == null)
        {
            return;
        }
        if(_MapBlockSetupIndex >= _MapBlockSetupList.Count)
        {
            return;
        }

        int setupCount = 0;

        while (_MapBlockSetupIndex < _MapBlockSetupList.Count)
        {
            MapBlockParam param = _MapBlockSetupList[_MapBlockSetupIndex];
            if (param.SetupModel(GameFw))
            {
                if (++setupCount >= ModelSetupStep)
                {
                    ++_MapBlockSetupIndex;
                    return;
                }
            }
            ++_MapBlockSetupIndex;
        }

        if (_MapBlockSetupIndex >= _MapBlockSetupList.Count)
        {
            _MapBlockSetupList.Clear();
            _MapBlockSetupIndex = 0;
        }
    }

    //フルーツの更新
    private void UpdateFruitState()
    {
        // Items are placed on the single fruit block, and the state only advances while power-up
        // is off.
        var param = GetBlockParam(_FruitBlockPos);
        if (param == null)
        {
            DebugLog.LogWarning(LogLevel.Level0, "パラメータが null です");
            return;
        }

        // パワー状態 ならば戻る
        if (PlayInfo.IsPowerup())
        {
            // パワー状態の時は配置されない
            return;
        }

        switch (_fruitAppearState)
        {
            case FruitAppearState.WAIT_POW_APPEAR:
            {
                if (GetEatCookieRate() >= GetEatCookieRateForAppear())
                {
                    // Placing POW here does not hide the cookies, unlike the fruit case below.
                    param._elemChara = PCE2.MapData.MapCharacter.POW;
                    param.ShowItem();
                    // パワーアイテムが出現したときはクッキーを消さなくて良い。
                    _fruitAppearState = FruitAppearState.WAIT_POW_EAT;

                    // クエスト計測更新
                    QuestController.NotifyGaugeMax();
                }
                break;
            }
            case FruitAppearState.WAIT_POW_EAT:
            {
                // Eating an item leaves the block at NOTHING, which moves the state on.
                if (param._elemChara == PCE2.MapData.MapCharacter.NOTHING)
                {
                    _fruitAppearState = FruitAppearState.WAIT_FRUIT_APPEAR;
                }
                break;
            }
            case FruitAppearState.WAIT_FRUIT_APPEAR:
            {
                if (IsAppearFruit())
                {
                    // The boss course's last map shows a power cookie where other maps show fruit.
                    param._elemChara = (IsShowSpPowerCookieMap()) ? MapCharacter.POW : MapCharacter.FRUIT;
                    param.ShowItem();
                    _fruitAppearState = FruitAppearState.WAIT_FRUIT_EAT;

                    // クエスト計測更新
                    QuestController.NotifyGaugeMax();

                    // Game rules can hide all cookies once the fruit is out; SetEatableCookie does
                    // that through the model.
                    if (PlayInfo.GetTuningParamGameRule().isHideCookieByAppearFruit)
                    {
                        SetEatableCookie(false);
                    }
                }
                break;
            }
            case FruitAppearState.WAIT_FRUIT_EAT:
            {
                if (param._elemChara == PCE2.MapData.MapCharacter.NOTHING)
                {
                    _fruitAppearState = FruitAppearState.EAT_ALL;
                }
                break;
            }
        }

        return;
    }

    //パワーアップに伴うマップの状態
    private void UpdateMapPowerupState()
    {
        // Runs only after ChangePowerup has restarted the timer. The rate goes from 0 to 1 over 15
        // timer units, then the timer stops; power-up drives the walls toward reversed and
        // otherwise back.
        if(_powerUpChangeTimer.IsRunning())
        {
            _powerUpChangeTimer.Update();
			const float time = 15;
			float rate = Mathf.Clamp01(_powerUpChangeTimer.GetTime() / time);
            // パワーカウントと一緒に進めたい為
            if (rate >= 1)
            {
                _powerUpChangeTimer.Stop();
            }

            //パワー状態になったら
            Model.SetReverseWall(PlayInfo.IsPowerup() ? rate : (1.0f - rate));
        }

        return;
    }

    //最後の一個になったら爆弾を配置する
    private void CheckAppearBombStock()
    {
        if(_isBombAppear)
        {
            return;
        }

        // Counts extra cookies too, so the bomb is created only when every cookie is gone.
        // _isBombAppear is reset only by Release, so it appears once per setup.
        if (GetCookieCnt(true) == 0)
        {
            GameFw.CreateBombItem();
            _isBombAppear = true;
        }

        return;
    }

    //食べられるかどうか設定
    public void SetEatable(bool flag)
    {
        // Showing or hiding the fruit block follows the flag; when enabling, only an item that is
        // out and not yet eaten is shown again.
        _isEatable = flag;

        if (flag)
        {
            var param = GetBlockParam(_FruitBlockPos);
            if (param != null)
            {
                if (_fruitAppearState == FruitAppearState.WAIT_POW_EAT || _fruitAppearState == FruitAppearState.WAIT_FRUIT_EAT)
                {
                    // ボーナスが出現しているならば表示
                    param.ShowItem();
                }
            }
        }
        else
        {
            var block = GetBlockParam(_FruitBlockPos);
            if (block != null)
            {
                // 余計な物を非表示にしておく
                block.HideItem();
            }
        }
    }

    //ドットが食べられるかどうか
    public void SetEatableCookie(bool flag)
    {
        // Returns before storing the flag, so with no model _isEatableCookie keeps its old value.
        if (Model == null)
        {
			// VerE14:リトライ時にNull例外となるので、nullの時に抜けるように修正
            return;
        }

        _isEatableCookie = flag;

        Model.SetVisibleAllCookie(flag);
    }

    //とりあえずのゴーストが通った足跡
    public void ShowGhostPass(bool flag)
    {
        if (Model == null)
        {
            // VerE14:リトライ時にNull例外となるので、nullの時に抜けるように修正
            return;
        }

        // The footprints show only when both the caller and the game rule allow them.
        var gRule = PlayInfo.GetTuningParamGameRule();
        if (flag && gRule.isShowGhostPass)
        {
            Model.SetVisibleGhostPass(true);
        }
        else
        {
            Model.SetVisibleGhostPass(false);
        }
    }

	/// <summary>
	/// Restarts the wall animation; its direction is read each frame from PlayInfo.IsPowerup() in
	/// UpdateMapPowerupState.
	/// </summary>
	public void ChangePowerup (bool start)
	{
        _powerUpChangeTimer.Reset (true);
    }

    //カウント
    public void ChangeCookieCount(int diff)
    {
        // Stays at 0 or above even with a large negative diff.
        _CookieCnt = Mathf.Max(0, _CookieCnt + diff);
    }

    /// <summary>
    /// Eaten share of cookies, 1.0 when none remain. With 220 total, 20 extra and 70 left, the
    /// regular view gives 1 - 50 / 200 = 0.75; the Max(1, ...) avoids dividing by zero.
    /// </summary>
    public float GetEatCookieRate(bool incExCookie = false)
    {
        float fRate = 0.0F;

        if (GetCookieCnt(incExCookie) == 0)
        {
            fRate = 1.0f;
        }
        else
        {
			fRate = 1.0F - Mathf.Clamp01((float)GetCookieCnt(incExCookie) / Mathf.Max(1, GetCookieTotal(incExCookie)));
        }

        return fRate;
    }

    public int GetCookieCnt(bool incExCookie = false)
    {
		int cookieCnt = Mathf.Max (0, _CookieCnt - (incExCookie ? 0 : _ExCookieTotal));
        
        return cookieCnt;
    }

    public int GetCookieTotal(bool incExCookie = false )
    {
        int cookieTotal = Mathf.Max(0, _CookieTotal - (incExCookie ? 0 : _ExCookieTotal));
        
        return cookieTotal;
    }

    //フルーツ出現状態
    public float GetEatCookieRateForAppearParam()
    {
        // 200 is the fallback when the map has no tuning entry; GetEatCookieRateForAppear reads it
        // as fruit only when every cookie is eaten.
        float eatCookieRatio = 200.0F;
        
        GameTuningParamMap tuning = PlayInfo.GetTuningParamMap(_MapIndex);
        if(tuning == null)
        {
            return eatCookieRatio;
        }

        eatCookieRatio = tuning.eatEsaRateForPowerCookieToAppear;

        return eatCookieRatio;
       
    }

    /// <summary>
    /// Reads the tuning value as a percentage: 100 and 200 mean 1.0, values above 100 drop the 100,
    /// and the result is clamped to 0..1. For example 60 gives 0.6 and 175 gives 0.75.
    /// </summary>
    public float GetEatCookieRateForAppear()
    {
        float eatCookieRatio = GetEatCookieRateForAppearParam();
		if (eatCookieRatio == 100.0F || eatCookieRatio == 200.0F)
        {
            return 1.0F;
        }
		else if (eatCookieRatio > 100.0F)
		{
			eatCookieRatio -= 100.0F;
		}
		eatCookieRatio = Mathf.Clamp01(eatCookieRatio / 100.0F);
        return eatCookieRatio;
    }

    public bool IsAppearPCookieMap()
    {
        // Values up to 100.99 mean a power cookie comes before the fruit; larger values such as
        // 175 or 200 mean fruit only.
        bool isResult = (GetEatCookieRateForAppearParam() <= 100.99F);
        return isResult;
    }
    
    /// <summary>
    /// Applies position (including vibration) and rotation on top of the framework's world
    /// transform. Once per model, when loading finishes, it sets the floor base alpha unless
    /// SetWallAlpha was called this frame.
    /// </summary>
    protected virtual void StorePosToModel()
    {
        if (_Model != null)
        {
            //モデルに座標の反映
            _Model.Position = PosWithVib + GameFramework.Instance.GetWorldLocation();
            Quaternion quat = Quaternion.identity;
            quat.eulerAngles = Rot + GameFramework.Instance.GetWorldRotation();
            _Model.Rotation = quat;

            //モデルが作成されたら床透過
            if (_modelSetup == false)
            {
                if (_Model.IsDone)
                {
					if (_isSetWallAlpha == false)
					{
						// Set only on the frame the alpha is applied; a frame with a wall fade
						// leaves it false so the check repeats next frame.
						_modelSetup = true;
						// ボスの場合 透過の値を変更
						float alpha = PlayInfo.GetTuningParamCource().GetGameRule() == Property.GameSettingParam.GameRule.BOSS ? 
							SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam()._FloorBaseAlphaRateBoss :  SingletonMonoBehaviour<Framework>.Instance.GetAnimationSettingParam()._FloorBaseAlphaRate;

						_Model.SetFloorBaseAlpha(Mathf.Clamp01(alpha));
                        // The same alpha is copied to RenderOffScreenRT.
                        RenderOffScreenRT.FloorAlpha = alpha;
					}
                }
            }
			// Cleared every frame, so SetWallAlpha only holds back the floor alpha for the
			// PostUpdate that follows it.
			_isSetWallAlpha = false;
        }

        return;
    }

    private bool IsShowSpPowerCookieMap()
    {
        bool isResult = false;

        // True only under the BOSS rule on the last map in the map framework.
        if(Singleton<Property>.Instance.GameSetting.Rule == Property.GameSettingParam.GameRule.BOSS && _MapIndex == GameFw.GetMapFramework().GetMapObjectNum() - 1)
        {
            isResult = true;
        }

        return isResult;
    }

    /// <summary>
    /// Picks a 1UP spot among passable blocks whose distance from pos is within rangeWidth of
    /// range. It takes at most 4 per region and 64 in all, and skips blocks within 2 units of a
    /// warp bound on either axis. The pick is floor(|randomSeed| * 10) mod count, then moves 5
    /// places per appearNumber: with 12 candidates, seed 0.37 and appearNumber 2 gives 3, then 8,
    /// then 1.
    /// </summary>
    public Vector3 GetOneUpAppearPos(Vector3 pos, float range, float rangeWidth = 2.0f, float randomSeed = 0.0f, int appearNumber = 0)
    {
        Vector3 appearPos = Vector3.zero;
        _oneUpAppearList.Clear();

        // 最も理想の距離にある通路に配置すると、斜め向きの狭い場所などの配置ができない時もあるので、そういう場合は自分に一番近い通路を取るために、絶対値を比べる
        float minDiff = float.MaxValue;

        foreach (var mpg in _MapBlockParamPassGroup)
        {
            if (mpg == null) continue;
            if (mpg.Count <= 0) continue;

            Vector3 appear = mpg[mpg.Count / 2]._pos;
            // Fallback is the middle block of the first non-empty region, used when no candidate
            // fits.
            if (appearPos == Vector3.zero) appearPos = appear; // ゼロベクトルはありえないので最初の時にいれておく

            float dist = (appear - pos).magnitude;

            if (Mathf.Abs(dist - range) >= minDiff) continue;

            int foundCnt = 0;
            foreach (var mp in mpg)
            {
                Vector3 chkPos = mp._pos;
                float dist2 = (chkPos - pos).magnitude;
                float distDiff = Mathf.Abs(dist2 - range);
                if (distDiff < rangeWidth)
                {
                    // ワープ付近は邪魔なので避ける。
                    float offset = 2;
                    if (Mathf.Abs(chkPos.x - _WarpPosMin.x) < offset ||
                        Mathf.Abs(chkPos.x - _WarpPosMax.x) < offset ||
                        Mathf.Abs(chkPos.y - _WarpPosMin.y) < offset ||
                        Mathf.Abs(chkPos.y - _WarpPosMax.y) < offset)
                    {
                        continue;
                    }
                    
                    _oneUpAppearList.Add(chkPos);

                    if (++foundCnt >= MapDivideUnit || _oneUpAppearList.Count >= OneUpAppearListMax) break;
                }
            }
            if (_oneUpAppearList.Count >= OneUpAppearListMax) break;
        }

        // Max(..., 1) keeps the modulo valid when the list is empty; the fallback is used in that
        // case.
        int num = (int)(Mathf.Abs(randomSeed) * 10)  % Mathf.Max(_oneUpAppearList.Count, 1);

        int size = Mathf.Max(_oneUpAppearList.Count, 1);
        for (int i=0; i<appearNumber; ++i)
        { 
            num = (num +1 + MapDivideUnit) % size;
        }

        appearPos = (_oneUpAppearList.Count > 0) ? _oneUpAppearList[num] : appearPos;
        
        return appearPos;
    }

    /// <summary>
    /// Checks for the end before sampling, so the last frame releases instead of drawing. The timer
    /// advances after the alpha is applied, so each frame shows the previous time.
    /// </summary>
    protected void UpdateFadeout()
    {
        if (!_fadeoutTimer.IsRunning())
        {
            return;
        }

        if (_fadeoutTimer.GetTime() >= _fadeoutTime)
        {
            _fadeoutTimer.Stop();
            if (_isFadeoutDestroy)
            {
                MapFramework mapFw = GameFramework.Instance.GetMapFramework();
                MapObject disableMapObj = mapFw.GetMapObject(_MapIndex);
                MapObject enableMapObj = GameFramework.Instance.GetCurrentMapObj();

                //フェードアウトさせたマップとカレント同士のモデルが同じだったらMeshの開放はしない
                bool isModelRelease = enableMapObj.IsSameMapModel(disableMapObj) == false;
                mapFw.ReleaseMapObj(_MapIndex, isModelRelease);
            }
            return;
        }
        float fadeRate = _fadeoutTimer.GetTime() / _fadeoutTime;
        // The curve output is clamped to 0..1 before it reaches the walls.
        float alpha = _fadeoutCurve.Evaluate(fadeRate);
        alpha = Mathf.Clamp01(alpha);
        SetWallAlpha(alpha);
        _fadeoutTimer.Update();
    }
    
    //Acccessor
    public MapModel Model
    {
        get { return _Model; }
    }

    public string AssetName { get; set; }

    public Vector3 Pos
    {
        get { return _Pos; }
        set { _Pos = value; }
    }

    public Vector3 Rot
    {
        get { return _Rot; }
        set { _Rot = value; }
    }

    public Vector3 PosWithVib
    {
        get { return _PosWithVib; }
        set { _PosWithVib = value; }
    }

    public bool Eatable
    {
        get{
            return _isEatable;
        }
    }

    public bool EatableCookie
    {
        get {
            return _isEatableCookie;
        }
    }
    protected Vector3 _Pos = Vector3.zero;
    protected Vector3 _Rot = Vector3.zero;
    protected Vector3 _PosWithVib = Vector3.zero;

    //ゴーストの縄張りスプレーの効果中かどうか
    public bool IsAngryGhostTerritoryMode
    {
        get { return _isAngryGhostTerritoryMode; }
        set { _isAngryGhostTerritoryMode = value; }
    }

    /// <summary>
    /// Drives the wall-reverse animation; ChangePowerup restarts it and UpdateMapPowerupState stops
    /// it at full rate.
    /// </summary>
    private PCE2.CountTimer _powerUpChangeTimer = new PCE2.CountTimer(false);

    //最後に箱出現させた配置位置（いろいろ面倒なので検証用）
    private List<Vector3> _oneUpAppearList = new List<Vector3>(OneUpAppearListMax + 1);

    /// <summary>
    /// Casts the parent framework on every access, so it fails if the parent is not a MapFramework.
    /// </summary>
    public MapFramework MapFw
    {
        get {
            var gameObj = GetParentFramework();
            return (MapFramework)gameObj;
        }
    }

    /// <summary>
    /// Walks MapFw to its parent game framework on every access, so PlayInfo and GameFw depend on
    /// both parents being set.
    /// </summary>
    public GameFramework GameFw
    {
        get {
            var gameObj = MapFw.GetParentGameFramework();
            return (GameFramework)gameObj;
        }
    }

    public GamePlayInfo PlayInfo
    {
        get {
            return GameFw.GetGamePlayInfo();
        }
    }

    public GameTuningParam Tuning
    {
        get {
            return SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
        }
    }

	public GameTuningParamGhost TuningGhost
	{
		get {
			return PlayInfo.GetTuningParamGhost();
		}
	}
};
