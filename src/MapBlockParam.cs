/*
 * Holds the state of one map cell: its terrain item, gimmick and placed character, its 3×3
 * neighbour grid, its position and any ghost model created for it. GetAttr merges those three
 * layers into one flag set, and CheckAttr and CheckEatEsa build on it to answer movement and
 * eating queries. SetupModel creates a ghost model through the GameFramework, and Release or
 * ReleaseCharaObj later hand it back to DelObject. ShowItem and HideItem display a timed pickup
 * either as an item ghost or as a plain model, and _isItemGhost records which path was taken so
 * that hiding and eating follow the same choice.
 */
using PCE2.MapData;
using UnityEngine;

public class MapBlockParam {
  /// <summary>
  /// When null, GetAttr treats power-up as off, ShowItem and HideItem do nothing, and SetupModel
  /// passes null to CreateSleepGhost.
  /// </summary>
  public MapObject _parentMapObj = null;

  //基本マップ要素
  public MapItem _elemMap;

  //ギミック
  public MapGimmick _elemGimmick = MapGimmick.NOTHING;

  //キャラ配置
  public MapCharacter _elemChara = MapCharacter.NOTHING; 

  /// <summary> プロパティは下記のように設定されている
  /// ─3  │ ─2  │ ─1
  /// ────┼────┼────
  ///  3  │ 0  │ 1
  /// ────┼────┼────
  ///  4  │ 2  │ 5
  /// </summary>
  public MapBlockParam[,] _surround;

  ///< キャラが生成された位置
  public Vector2 _pos;
  ///< このマス内で利用するキャラモデル
  public GameObjectBase _charaObj = null;
  /// <summary>
  /// Only Reset writes this here; it is set back to 0 there.
  /// </summary>
  public int _gimmickId = 0;
  ///ジャンプマスの残り回数　-1は無制限
  public int _jumpRemainCnt = -1;

  /// <summary>
  /// Only Reset writes this here; it is set back to false there.
  /// </summary>
  public bool _drawLine = false;
  ///ジャンプマスの飛び先
  public MapBlockParam _jumpTgtBlockParam = null;

  /// <summary>
  /// ShowItem sets this when the pickup spawns as an item ghost. While it is set, CheckEatEsa
  /// ignores the cell unless called with eatItemGhost, and HideItem removes item characters instead
  /// of models.
  /// </summary>
  public bool _isItemGhost = false;

  public MapBlockParam() {
  }

  public void SetParentMapObject(MapObject mapObj) {
    _parentMapObj = mapObj;
  }

  //! モデルが必要か
  public bool HasSetupModel() {
    // Only the ghost character kinds need a model, so pickups and NOTHING fall through and return
    // false.
    bool ret = false;
    switch( _elemChara ) {
    case MapCharacter.ESA:     case MapCharacter.ESA_EX: 
    case MapCharacter.POW:     case MapCharacter.FRUIT:
    case MapCharacter.SPPOW:  case MapCharacter.BOMB:
      //no have data
      break;
    case MapCharacter.AKABEI:   case MapCharacter.PINKY:
    case MapCharacter.AOSUKE:   case MapCharacter.GUZUTA:
    case MapCharacter.MIDORI:   case MapCharacter.MIDORI_POW: case MapCharacter.MIDORI_BOMB: case MapCharacter.MIDORI_DEEP:
      ret = true;
      break;
    }
    return ret;
  }

  //! キャラクターモデルの作成（完了した場合 true）
  public bool SetupModel( GameFramework gameFw ) {
    bool ret = false;
    if( gameFw == null ) return ret;
    
    // Set for every ghost kind except MIDORI_DEEP, whose position is assigned inside its own case
    // on the GhostSleepCharacter.
    bool has_pos = false;
    switch( _elemChara ) {
    case MapCharacter.ESA:     case MapCharacter.ESA_EX:
    case MapCharacter.POW:     case MapCharacter.FRUIT:
    case MapCharacter.SPPOW:  case MapCharacter.BOMB:
      //no have data
      break;
    case MapCharacter.AKABEI:
      _charaObj = gameFw.CreateStrayMobGhost( GhostCharacterBase.ColorType.kAkabei, _pos );
      has_pos = true;
      ret = true;
      break;
    case MapCharacter.PINKY:
      _charaObj = gameFw.CreateStrayMobGhost( GhostCharacterBase.ColorType.kPinky, _pos );
      has_pos = true;
      ret = true;
      break;
    case MapCharacter.AOSUKE:
      _charaObj = gameFw.CreateStrayMobGhost( GhostCharacterBase.ColorType.kAosuke, _pos );
      has_pos = true;
      ret = true;
      break;
    case MapCharacter.GUZUTA:
      _charaObj = gameFw.CreateStrayMobGhost( GhostCharacterBase.ColorType.kGuzuta, _pos );
      has_pos = true;
      ret = true;
      break;
    case MapCharacter.MIDORI: case MapCharacter.MIDORI_POW: case MapCharacter.MIDORI_BOMB:
      _charaObj = gameFw.CreateSleepGhost( _parentMapObj );
      has_pos = true;
      ret = true;
      break;
    case MapCharacter.MIDORI_DEEP: {
      _charaObj = gameFw.CreateSleepGhost( _parentMapObj );

      ret = true;
      // Deep sleep applies only when the created object really is a GhostSleepCharacter; otherwise
      // ret stays true but no position or hit count is set.
      GhostSleepCharacter ghost = _charaObj as GhostSleepCharacter;
      if (ghost != null) {
        ghost.Pos = _pos;
        ghost.SetDeepSleep( Tuning._DeepSleepGhostHitCount );
      }
    }
    break;
    }

    // Position is applied after the switch because CreateSleepGhost takes no position, unlike
    // CreateStrayMobGhost.
    if( has_pos ) {
      CharacterObject chara = _charaObj as CharacterObject;
      if( chara != null ) {
        chara.Pos = _pos;
      }
    }

    return ret;
  }


  public void Release( GameFramework gameFw ) {
    ReleaseCharaObj( gameFw );
    // Clearing the jump target drops the link to the other jump cell, so CheckJump on this cell
    // returns false afterwards.
    _jumpTgtBlockParam = null;
  }


  public void ReleaseCharaObj( GameFramework gameFw ) {
    // Does nothing when no model was created or no framework is given.
    if( _charaObj == null || gameFw == null ) return;
    
    gameFw.DelObject( _charaObj );
    // Nulling after DelObject stops a second Release from deleting the same object twice.
    _charaObj = null;
  }


  public void Reset() {
    // INV_WALL matches no case in GetAttr, so a reset cell grants no walk flags.
    _elemMap = PCE2.MapData.MapItem.INV_WALL;
    _elemGimmick = PCE2.MapData.MapGimmick.NOTHING;
    _elemChara = PCE2.MapData.MapCharacter.NOTHING;
    // A fresh array with every neighbour null until the map fills it in.
    _surround = new MapBlockParam[ 3, 3 ];
    _pos = Vector2.zero;
    _isItemGhost = false;
    // Only the reference is dropped here; DelObject is called only by ReleaseCharaObj, so call
    // Release first if a model exists.
    _charaObj = null;
    _gimmickId = 0;
    _jumpRemainCnt = -1;
    _drawLine = false;
    _jumpTgtBlockParam = null;
  }

  public MapParam.Attr GetAttr( Direction.DIR iDir = Direction.DIR.NOTHING, bool enableGhostFilter=false ) {
    MapParam.Attr attr = MapParam.Attr.kNothing;
    
    // Terrain grants walk flags first, so the gimmick switch below can clear kGhostCanWalk from
    // them; swapping the order would undo that filter.
    switch( _elemMap ) {
    case MapItem.PASS: case MapItem.PASS_GHOST:
      attr |= MapParam.Attr.kPacmanCanWalk | MapParam.Attr.kGhostCanWalk | MapParam.Attr.kGhostCanLanding;
      break;
    case PCE2.MapData.MapItem.NEST_ENTER:
      attr |= MapParam.Attr.kPacmanCanWalk | MapParam.Attr.kGhostCanWalk | MapParam.Attr.kGhostCanLanding;
      break;
    case PCE2.MapData.MapItem.NEST:
      attr |= MapParam.Attr.kGhostCanWalk | MapParam.Attr.kGhostNest;
      break;
    }

    // With no parent map, power-up is taken as off, so the filters still block ghosts.
    bool pow = (_parentMapObj!=null) ? _parentMapObj.PlayInfo.IsPowerup(): false;
    switch( _elemGimmick ) {
    case MapGimmick.WARP_X:   attr |= MapParam.Attr.kPacmanWarpX;     break;
    case MapGimmick.WARP_Y:   attr |= MapParam.Attr.kPacmanWarpY;     break;
    case MapGimmick.SLOW:     attr |= MapParam.Attr.kGhostSlow; break;
    // Example: a PASS cell with FILTER_U, enableGhostFilter true, iDir LEFT and no power-up yields
    // kPacmanCanWalk, kGhostCanLanding and no kGhostCanWalk; with iDir UP, kGhostCanWalk stays.
    case PCE2.MapData.MapGimmick.FILTER_U:  
      //ゴーストはフィルター属性を持っていないものとする
      if( enableGhostFilter && (iDir != Direction.DIR.UP) && (pow == false) ) attr &= ~MapParam.Attr.kGhostCanWalk;
      break;
    case PCE2.MapData.MapGimmick.FILTER_D:  
      if( enableGhostFilter && (iDir != Direction.DIR.DOWN) && (pow == false) ) attr &= ~MapParam.Attr.kGhostCanWalk; 
      break;
    case PCE2.MapData.MapGimmick.FILTER_L:  
      if( enableGhostFilter && (iDir !=  Direction.DIR.LEFT) && (pow == false) ) attr &= ~MapParam.Attr.kGhostCanWalk; 
      break;
    case PCE2.MapData.MapGimmick.FILTER_R:  
      if( enableGhostFilter && (iDir !=  Direction.DIR.RIGHT) && (pow == false) ) attr &= ~MapParam.Attr.kGhostCanWalk; 
      break;
    case PCE2.MapData.MapGimmick.FILTER_ANY:  
      // kGhostNoEntry is added even when enableGhostFilter is false; only the removal of
      // kGhostCanWalk depends on the filter flag and power-up.
      attr |= MapParam.Attr.kGhostNoEntry;
      if( enableGhostFilter && (pow == false) ) attr &= ~MapParam.Attr.kGhostCanWalk; 
      break;

    }

    switch( _elemChara ) {
    // BOMB is marked eatable here, but CheckEatEsa has no case for it and returns kNothing.
    case MapCharacter.ESA:     case MapCharacter.ESA_EX:
    case MapCharacter.POW:     case MapCharacter.FRUIT:
    case MapCharacter.SPPOW:  case MapCharacter.BOMB:
      attr |= MapParam.Attr.kPacmanCanEat;
      break;
    }

    return attr;
  }

  public bool CheckAttr( MapParam.Attr checkAttr, Direction.DIR iDir = Direction.DIR.NOTHING, bool enableGhostFilter =false ) {
    // True when any one of the requested bits is present, not all of them; asking for
    // kPacmanCanWalk | kGhostNest on a NEST cell returns true.
    bool ret = ( (GetAttr( iDir, enableGhostFilter ) & checkAttr) != 0 );

    return ret;
  }

  //! パックマンが移動時に食べたえさを調べる
  public MapParam.EatEsaKind CheckEatEsa( MapParam.EatEsaKind filter = MapParam.EatEsaKind.kAll, bool eatItemGhost=false ) {
    MapParam.EatEsaKind ret_kind = MapParam.EatEsaKind.kNothing;

    // Eating an item ghost clears the flag, so the pickup can be consumed below in the same call.
    if( eatItemGhost ) {
      _isItemGhost = false;
    }
    else if( _isItemGhost ) {
      //未補足フラグの立っているアイテムゴーストなら無視する
      return ret_kind;
    }

    // Called with default arguments, so direction filters never affect eatability.
    bool canEat = CheckAttr( MapParam.Attr.kPacmanCanEat );
    if( canEat ) {
      switch( _elemChara ) {
      case MapCharacter.ESA: case MapCharacter.ESA_EX:
        {
          // Normal pellets follow EatableCookie, while POW, FRUIT and SPPOW follow Eatable.
          if( !_parentMapObj.EatableCookie ) {
            return MapParam.EatEsaKind.kNothing;
          }
          // When the filter lacks this kind, the pellet stays on the cell and kNothing is
          // returned.
          if( filter.HasFlag( MapParam.EatEsaKind.kCookie ) ) {
            ret_kind = MapParam.EatEsaKind.kCookie;
            _elemChara = MapCharacter.NOTHING;
            //パックマンモデルに通知
            if( _parentMapObj.Model != null ) _parentMapObj.Model.DestroyCookie( _pos );

          }
        }
        break;
      case MapCharacter.POW:  
        {
          if( !_parentMapObj.Eatable ) {
            return MapParam.EatEsaKind.kNothing;
          }
          if( filter.HasFlag( MapParam.EatEsaKind.kPow ) ) {
            ret_kind = MapParam.EatEsaKind.kPow;
            _elemChara = MapCharacter.NOTHING;
            CharacterModelManager.Instance.HidePCookie();
          }
        }
        break;
      case MapCharacter.FRUIT:   
        {
          if( !_parentMapObj.Eatable ) {
            return MapParam.EatEsaKind.kNothing;
          }
          if( filter.HasFlag( MapParam.EatEsaKind.kFruit ) ) {
            ret_kind = MapParam.EatEsaKind.kFruit;
            _elemChara = MapCharacter.NOTHING;
            // The fruit model is chosen by the parent's fruit index, the same index ShowItem used
            // to show it.
            if (_parentMapObj != null) CharacterModelManager.Instance.HideFruits( _parentMapObj.GetFruitIndex() );
          }
        }
        break;
      case MapCharacter.SPPOW:
        {
          if( !_parentMapObj.Eatable ) {
            return MapParam.EatEsaKind.kNothing;
          }
          if( filter.HasFlag( MapParam.EatEsaKind.kSpPow ) ) {
            ret_kind = MapParam.EatEsaKind.kSpPow;
            _elemChara = MapCharacter.NOTHING;
            CharacterModelManager.Instance.HideSPCookie();
          }
        }
        break;

      }
    }

    return ret_kind;
  }

  //! ジャンプするか
  public bool CheckJump( ref Vector3 landingPos, bool changeCnt = true )
  {
    bool ret = false;
    if (_elemGimmick == MapGimmick.SRT_JUMP && _jumpTgtBlockParam != null)
    {
      // A count of 0 blocks the jump, and -1 allows unlimited jumps because it is never
      // decremented.
      if (_jumpRemainCnt != 0)
      {
        //回数を減らす
        if (_jumpRemainCnt > 0 && changeCnt)
        {
          // The new count is copied to the target so both ends share it: from 2, one jump leaves 1
          // on both cells, the next leaves 0, and after that neither cell jumps.
          _jumpRemainCnt--;
          _jumpTgtBlockParam._jumpRemainCnt = _jumpRemainCnt;
        }

        // landingPos is written only on success and gets the target's Vector2 position with z = 0.
        landingPos = _jumpTgtBlockParam._pos;

        ret = true;
      }
    }

    return ret;
  }



  #region 制限時間内アイテムの表示制御
  /// <summary>
  /// 制限時間内アイテム表示
  /// </summary>
  public void ShowItem()
  {
    if (_parentMapObj == null) return;
    if (_elemChara == MapCharacter.NOTHING) return;

    // A forced kill suppresses the pickup, and the flag is left unchanged.
    if (_parentMapObj.PlayInfo.IsForceKill()) return;

    _isItemGhost = false;
    GhostItemCharacter.ItemType item_type = GhostItemCharacter.ItemType.kFruit;
    switch (_elemChara)
    {
      // Kinds other than POW and SPPOW, ESA included, are shown as fruit.
      default :
      case MapCharacter.FRUIT:
        item_type = GhostItemCharacter.ItemType.kFruit;
        break;
      case MapCharacter.POW:
        item_type = GhostItemCharacter.ItemType.kPow;
        break;
      case MapCharacter.SPPOW:
        item_type = GhostItemCharacter.ItemType.kSpPow;
        break;
    }

    bool powered = false;

    //「スーパーパワーえさ」はアイテムゴースト化対象外
    if (item_type != GhostItemCharacter.ItemType.kSpPow)
    {
      GameTuningParamMap get_param = _parentMapObj.PlayInfo.GetTuningParamMap();
      if (get_param != null)
      {
        // By this test, itemGhostType 3 turns both fruit and POW into item ghosts, 1 only fruit, 2
        // only POW, and any other value neither.
        if (
          (get_param.itemGhostType == 3) ||
          (get_param.itemGhostType == 1 && item_type == GhostItemCharacter.ItemType.kFruit) ||
          (get_param.itemGhostType == 2 && item_type == GhostItemCharacter.ItemType.kPow)
          )
        {
          _isItemGhost = true;
        }
      }
    }

    if (_isItemGhost)
    {
      // The ghost is placed at the cell's grid position, while the effect fallback below uses the
      // slanted screen position.
      GhostItemCharacter item_obj = _parentMapObj.GameFw.CreateItemGhost(item_type, _parentMapObj.GetFruitIndex(), powered);
      item_obj.Pos = this._pos;
      Vector3 fruit_pos = GameFramework.Instance.CalcSlantPos(_pos);
      SoundManager.Instance.Play(SETagEnum.SETag.FruitAppear);

      // When the ghost model has no effect pivot, the appear effect is placed at the computed
      // world position instead.
      Transform target_pivot = (item_obj.Model != null) ? item_obj.Model.GetEffectPivot() : null;
      if (target_pivot != null) {
        GameFramework.Instance.EffectGenerator.CreateEffect( Effect.EffectID.MAP_FRUIT_APPEAR, target_pivot );
      }
      else {
        GameFramework.Instance.EffectGenerator.CreateEffect( Effect.EffectID.MAP_FRUIT_APPEAR, null, fruit_pos );
      }
    }
    else
    {
      Vector3 fruit_pos = GameFramework.Instance.CalcSlantPos(_pos);
      Transform target_pivot = null;
      switch (item_type)
      {
        case GhostItemCharacter.ItemType.kPow:
          target_pivot = CharacterModelManager.Instance.ShowPCookie(fruit_pos);
          SoundManager.Instance.Play(SETagEnum.SETag.FruitAppear);
          // When the model manager returns no pivot, the sound still plays but no effect is
          // created.
          if (target_pivot != null) {
            GameFramework.Instance.EffectGenerator.CreateEffect( Effect.EffectID.MAP_FRUIT_APPEAR, target_pivot );
            GameFramework.Instance.EffectGenerator.CreateEffect( Effect.EffectID.ITEM_EXIST, target_pivot );
          }
          break;
        case GhostItemCharacter.ItemType.kFruit:
          target_pivot = CharacterModelManager.Instance.ShowFruits( _parentMapObj.GetFruitIndex() , fruit_pos );
          SoundManager.Instance.Play(SETagEnum.SETag.FruitAppear);
          if (target_pivot != null) {
            GameFramework.Instance.EffectGenerator.CreateEffect( Effect.EffectID.MAP_FRUIT_APPEAR, target_pivot );
            GameFramework.Instance.EffectGenerator.CreateEffect( Effect.EffectID.ITEM_EXIST, target_pivot );
          }
          break;
        case GhostItemCharacter.ItemType.kSpPow:
          target_pivot = CharacterModelManager.Instance.ShowSPCookie(fruit_pos);
          // SPPOW plays its own appear sound; POW and fruit share FruitAppear.
          SoundManager.Instance.Play(SETagEnum.SETag.Appear_SPowCookie);
          if (target_pivot != null) {
            GameFramework.Instance.EffectGenerator.CreateEffect( Effect.EffectID.MAP_FRUIT_APPEAR, target_pivot );
            GameFramework.Instance.EffectGenerator.CreateEffect( Effect.EffectID.ITEM_EXIST, target_pivot );
          }
          break;
      }
    }
  }

  /// <summary>
  /// 制限時間内アイテム非表示
  /// </summary>
  public void HideItem()
  {
    if (_parentMapObj == null) return;

    // Relies on the flag still being set from ShowItem; if CheckEatEsa has already cleared it, the
    // model path below runs.
    if (_isItemGhost)
    {
      GameFramework.Instance.HideItemCharacters();
    }
    else
    {
      // All three model kinds are hidden whatever was shown, and the ITEM_EXIST effect started by
      // ShowItem is stopped.
      CharacterModelManager.Instance.HidePCookie();
      CharacterModelManager.Instance.HideSPCookie();
      CharacterModelManager.Instance.HideFruits(_parentMapObj.GetFruitIndex());
      GameFramework.Instance.EffectGenerator.StopEffect( Effect.EffectID.ITEM_EXIST );
    }
  }
  #endregion 制限時間内アイテムの表示制御

  protected GameTuningParam Tuning {
    get {
      // Fetched on first access and then cached for the life of this block.
      if( _tuningParam == null ) _tuningParam = Framework.Instance.GetGameTuningParam();
      return _tuningParam;
    }
  }
  GameTuningParam _tuningParam = null; 
}
