/*
 * Decides which directions a character can take from its current map position. The static
 * GetCanTurnDirs checks the neighbouring blocks for a map attribute, but only near a block centre
 * unless a bypass applies, and returns its results in shared static lists. Its overload with
 * turnInfo retries with reversal and blocks a second turn in the same block until turnWaitTime
 * passes. The instance GetCanTurnDirs for ghosts tags each candidate with CheckType flags, using
 * the optional hit delegates. It then narrows the candidates from the strictest flag set to the
 * loosest, falls back to reversal, and applies a fixed 60-unit repeat-turn guard.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 次に曲がる方向を判定するクラス
/// </summary>
public class TurnCheck
{
    /// <summary>
    /// 指定方向へ曲がれるかを判定する関数(true:障害物なしで曲がれる)
    /// </summary>
    public delegate bool TurnCheckFunc(Vector3 pos, Direction.DIR dir);

    // 判定項目
    [System.Flags]
    public enum CheckType {
        /// <summary>
        /// Bit flags that combine; All is 0xFF, which also sets bits beyond the four defined ones.
        /// </summary>
        None            = 0,             // 判定無し
        GhostFilter     = (1<<0),        // ゴーストの侵入可否(IsCanGhostWalk)を見る。
        GhostPass       = (1<<1),        // ゴーストの特殊侵入箇所を優先する。
        NoHitGhost      = (1<<2),        // ゴースト判定関数を見る。
        NoHitSelf       = (1<<3),        // セルフ判定関数を見る。
        All = 0xFF    // フラグすべて
    }

    // 方向結果構造体
    protected struct TurnCheckResult {
        public Direction.DIR    _dir;
        /// <summary>
        /// The flags this direction passed.
        /// </summary>
        public CheckType        _rsltFlag;

        public TurnCheckResult( Direction.DIR dir, CheckType flag ) {
            _dir      = dir;
            _rsltFlag = flag;
        }

        /// <summary>
        /// True only when every bit of flag is set; IsEnable(None) is always true, because x &amp;
        /// 0 equals 0.
        /// </summary>
        public bool IsEnable( CheckType flag ) {
            return ( ( _rsltFlag & flag ) == flag );
        }
    }

    // 方向MapBlockParam
    public struct TurnDirBlock{
        public Direction.DIR _dir;
        public MapBlockParam _mapBlock;
        public TurnDirBlock( Direction.DIR dir, MapBlockParam block ) {
            _dir      = dir;
            _mapBlock = block;
        }
    }

    /// <summary>
    /// When a delegate is null, its check counts as passed for every direction.
    /// </summary>
    private TurnCheckFunc             _funcTurnCheckHitGhost = null;     // ゴースト接触判定関数
    private TurnCheckFunc             _funcTurnCheckHitSelf  = null;     // セルフ接触判定関数

    // 一時保存用
    private List<Direction.DIR>       _turnDirs     = new List<Direction.DIR>(4);
    /// <summary>
    /// Instance buffers reused on every ghost call; the dirs list the instance GetCanTurnDirs
    /// returns is _turnDirs itself, so the next call overwrites it.
    /// </summary>
    private List<TurnCheckResult>     _turnRslts    = new List<TurnCheckResult>(4);

    /// <summary> 
    /// コンストラクタ
    /// </summary>
    public TurnCheck()
    {
    }

    /// <summary> 
    /// コンストラクタ
    /// </summary>
    public TurnCheck(TurnCheckFunc funcHitGhost, TurnCheckFunc funcHitSelf)
    {
        _funcTurnCheckHitGhost  = funcHitGhost;
        _funcTurnCheckHitSelf   = funcHitSelf;
    }

    /// <summary>
    /// 方向フラグ判定
    /// </summary>
    private bool HasFlag( CheckType type, CheckType check ) {
        // True only when all bits of check are present in type.
        return ((type & check) == check);
    }

    /// <summary>
    /// 方向フラグ判定
    /// </summary>
    private bool HasFlag( List<TurnCheckResult> turnRslts, Direction.DIR dir, CheckType check ) {
        // True if any stored result for dir carries every bit of check.
        foreach( var rslt in turnRslts ) {
            if( rslt._dir == dir && rslt.IsEnable( check ) ) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 通常判定で曲がれる座標か判定する
    /// </summary>
    static public bool IsEnableTurnPos( Vector3 pos, float speed )
    {
        // 座標からブロック中心を割り出す(ブロック中心が原点になるように+0.5を行って小数点以下を見れるように調整)
        float distX = Mathf.Abs( pos.x );
        // Distance to the nearest whole coordinate, which is a block centre. For example, 3.9
        // gives Floor(4.4) = 4 and a distance of 0.1; -2.3 becomes 2.3, gives Floor(2.8) = 2 and a
        // distance of 0.3.
        distX = Mathf.Abs( distX - Mathf.Floor( distX + 0.5f ) );

        float distY = Mathf.Abs( pos.y );
        distY = Mathf.Abs( distY - Mathf.Floor( distY + 0.5f ) );

        // Both axes must be strictly within speed. For example, speed 0.15 accepts distances of
        // 0.1 on both axes but rejects 0.3.
        bool enableTurn = ( (speed <= 0.0f) || // 速度が０以下はあり得ないので保険
                            (speed > 0.0f && distX < speed && distY < speed) ); // 速度とブロック中心のX座標Y座標の差分で判定

        return enableTurn;
    }

    /// <summary>
    /// Every caller of the static overloads receives these same list instances, so results must be
    /// read before the next call.
    /// </summary>
    static private List<Direction.DIR> _outDirs         = new List<Direction.DIR>(4);
    static private List<MapBlockParam> _outBlockParams  = new List<MapBlockParam>(4);

    /// <summary>
    /// ４方向のMapをチェックして次に曲がれる方向を返す
    /// </summary>
    static public bool GetCanTurnDirs( out List<Direction.DIR> dirs, out List<MapBlockParam> mapBlocks, MapObject mapObj, Vector3 pos, float speed, Direction.DIR currDir, MapParam.Attr attr, bool enableReverse, bool isPacman = false )
    {

        dirs      = _outDirs;
        dirs.Clear();
        mapBlocks = _outBlockParams;
        mapBlocks.Clear();
        bool enableReverseMap = false;

        // 反転方向の取得
        Direction.DIR  ReverseDir   = Direction.ReverseDirection( currDir ); 
        MapBlockParam  reverseBlock = null;

        // 逆行できる場所かの候補取得
        if( enableReverse ) {
            // The block one step behind is checked for attr without any direction restriction.
            MapBlockParam moveBlockParamTmp = mapObj.GetBlockParam( pos + Direction.GetVectorDirection( ReverseDir ) );
            if( moveBlockParamTmp.CheckAttr( attr, Direction.DIR.NOTHING, false ) ) {
                reverseBlock     = moveBlockParamTmp;
                enableReverseMap = true;
            }
        }

        // 進行不能な場所
        if( IsEnableTurnPos( pos, speed ) || currDir == Direction.DIR.NOTHING || isPacman || enableReverseMap ) {

            // 進行方向を取得
            for( int i=0; i<Direction.DefDirList.Length; i++ ) {
                // The loop runs only near a block centre, when standing still (NOTHING), for
                // Pacman, or when a reverse block passed. Results follow DefDirList order, and the
                // reverse direction reuses reverseBlock instead of a new lookup.
                Direction.DIR index = Direction.DefDirList[i];
                if( index == ReverseDir ) {
                    if( enableReverseMap ) {
                        dirs.Add( ReverseDir );
                        mapBlocks.Add( reverseBlock );
                    }
                } else {
                    MapBlockParam blockParam = mapObj.GetBlockParam( pos + Direction.GetVectorDirection( index ) );
                    if( !blockParam.CheckAttr( attr, Direction.DIR.NOTHING, false ) ) {
                        continue;
                    }
                    dirs.Add( index );
                    mapBlocks.Add( blockParam );
                }
            }
        
            // Also false when the gate above failed, because both lists stay empty.
            if( dirs.Count > 0 ) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// ４方向のMapをチェックして次に曲がれる方向を返す
    /// </summary>
    static public bool GetCanTurnDirs( out List<Direction.DIR> dirs, out List<MapBlockParam> mapBlocks, MapObject mapObj, Vector3 pos, float speed, Direction.DIR currDir, MapParam.Attr attr, bool enableReverse, MapParam.TurnInfo turnInfo, int turnWaitTime, bool isPacman )
    {
        // The first pass uses the caller's reverse setting.
        bool enableTurn = GetCanTurnDirs( out dirs, out mapBlocks, mapObj, pos, speed, currDir, attr, enableReverse, isPacman );

        // At a dead end near a block centre, retries with reversal allowed.
        if( !enableTurn && !enableReverse && IsEnableTurnPos( pos, speed ) ){
            enableTurn = GetCanTurnDirs( out dirs, out mapBlocks, mapObj, pos, speed, currDir, attr, true, isPacman );
        }
    
        //-------------連続して曲がれないようにチェック-------------
        if( turnWaitTime > 0 && enableTurn ) {

            enableTurn = false;
            // Turning is allowed again once the character is in a different block from the one
            // turnInfo recorded, or once the elapsed time exceeds turnWaitTime. For example, with
            // a wait of 10, an elapsed 10 still blocks and 11 allows.
            if( turnInfo._blockPos != mapObj.GetBlockPos( pos ) || 
                ( turnInfo.GetElapsedTime( (uint)mapObj.PlayInfo.GetProgressTime( true ) ) > turnWaitTime ) 
              ) {
                enableTurn = true;
            }
        }
        return enableTurn;
    }

    /// <summary>
    /// ゴースト用の、4方向のMapをチェックして次に曲がれる方向を返す
    /// </summary>
    public bool GetCanTurnDirs( out List<Direction.DIR> dirs, MapObject mapObj, Vector3 pos, float speed, Direction.DIR currDir, bool enableReverse, MapParam.TurnInfo turnInfo, CheckType checkType )
    {
        bool                ret     = false;
        dirs    = _turnDirs;
        dirs.Clear();

        // マップがなかったらだめ
        if( mapObj == null ) {
            // dirs is already cleared, so a null map returns false with an empty list.
            return false;
        }

        _turnRslts.Clear();

        // ゴースト通常処理 とにかく曲がれる所を探す

        List<Direction.DIR>  hitDirs;
        List<MapBlockParam>  mapBlocks;
        // Ghosts use kGhostCanWalk with the Pacman bypass turned off.
        if( !GetCanTurnDirs( out hitDirs, out mapBlocks, mapObj, pos, speed, currDir, MapParam.Attr.kGhostCanWalk, enableReverse, false ) ) {

            // 曲がる所がなくて、反転なしだったら戻って見る
            if( !enableReverse && IsEnableTurnPos( pos, speed ) ) {
                // The reversal retry happens only near a block centre; otherwise no direction is
                // returned.
                if( !GetCanTurnDirs( out hitDirs, out mapBlocks, mapObj, pos, speed, currDir, MapParam.Attr.kGhostCanWalk, true, false ) ) {
                    return false;
                }
            } else {
                return false;
            }
        }

        for( int i=0; i<hitDirs.Count; i++ ) {
            Direction.DIR    hitDir   = hitDirs[i];
            MapBlockParam    mapBlock = mapBlocks[i];

            // With reversal allowed, each candidate gets every flag, so no later filter removes
            // it.
            if( enableReverse ) {
                _turnRslts.Add( new TurnCheckResult( hitDir, CheckType.All )  );       // 判定すべて反映
            } else {
                CheckType        hitType = CheckType.None;

                // 侵入可否のIsCanGhostWalkを見る
                if( HasFlag( checkType, CheckType.GhostFilter ) ) {
                    // Checks the block against the direction being entered, unlike the
                    // direction-free check in the static method.
                    if( mapBlock.CheckAttr( MapParam.Attr.kGhostCanWalk, hitDir, true ) ) { 
                        hitType |= CheckType.GhostFilter;
                    }
                }

                // 特殊侵入地形のチェック（進行をPNTするところなど）
                if( HasFlag( checkType, CheckType.GhostPass ) ) {
                    // Only PASS_GHOST blocks earn this flag.
                    if( mapBlock._elemMap  ==  PCE2.MapData.MapItem.PASS_GHOST ) {
                        hitType |= CheckType.GhostPass;
                    }
                }

                // ゴースト接触判定をみる
                if( HasFlag( checkType, CheckType.NoHitGhost ) ) {
                    if( _funcTurnCheckHitGhost == null ) {
                        // 自分自身には触らない
                        hitType |= CheckType.NoHitGhost;
                    } else if( _funcTurnCheckHitGhost != null && _funcTurnCheckHitGhost( pos, hitDir ) ) {
                        hitType |= CheckType.NoHitGhost;
                    }
                }

                // 自分の接触判定をみる
                if( HasFlag( checkType, CheckType.NoHitSelf ) ) {
                    if( _funcTurnCheckHitSelf == null ) {
                        // 自分自身には触らない
                        hitType |= CheckType.NoHitSelf;
                    } else if( _funcTurnCheckHitSelf != null && _funcTurnCheckHitSelf( pos, hitDir ) ) {
                        hitType |= CheckType.NoHitSelf;
                    }
                }
                _turnRslts.Add( new TurnCheckResult( hitDir, hitType ) );
            }
        }
        // hitDirs is the shared static _outDirs list; clearing it also empties the list that
        // earlier callers of the static method received.
        hitDirs.Clear();
        // NOTHING excludes no direction, so reversing is allowed. Otherwise the opposite of the
        // current direction is excluded.
        Direction.DIR excludeGhostDir = enableReverse ? Direction.DIR.NOTHING : Direction.ReverseDirection( currDir );

        // checkItem keeps only GhostFilter; checkFlag keeps the two hit bits.
        CheckType checkItem = (checkType & CheckType.GhostFilter);
        CheckType checkFlag = (checkType & (CheckType.NoHitGhost | CheckType.NoHitSelf) );

        // ゴーストパス優先判定、その他判定すべて
        if( !ret && HasFlag( checkType, CheckType.GhostPass) ) {
            // The strictest set comes first: GhostFilter if requested, GhostPass and both hit
            // flags; the next call drops the hit flags. For example, with
            // GhostFilter|GhostPass|NoHitGhost, a candidate must first pass all three, then only
            // GhostFilter|GhostPass.
            ret = CheckTurnCheckResults( ref dirs, _turnRslts,                       (checkItem | CheckType.GhostPass | checkFlag), excludeGhostDir );
            if( !ret && checkFlag != 0 ) {
                ret = CheckTurnCheckResults( ref dirs, _turnRslts,                   (checkItem | CheckType.GhostPass            ), excludeGhostDir );
            }

            // NoHitGhostフラグが必要なのに落ちていたら囲まれている時なので、落ちない方を探す
            if( ret && HasFlag( checkType, CheckType.NoHitGhost ) && dirs.Count == 1 && !HasFlag( _turnRslts, dirs[0], CheckType.NoHitGhost ) ) {
                // A single remaining direction that failed NoHitGhost is filtered again by
                // GhostFilter and NoHitGhost alone, without GhostPass; if nothing passes, ret
                // becomes false and the looser steps below run.
                ret = CheckTurnCheckResults( ref dirs, _turnRslts,                   (checkItem | CheckType.NoHitGhost           ), excludeGhostDir );
            }

            // NoHitSelfフラグが必要なのに落ちていたら囲まれている時なので、落ちない方を探す
            else if( ret && HasFlag( checkType, CheckType.NoHitSelf ) && dirs.Count == 1 && !HasFlag( _turnRslts, dirs[0], CheckType.NoHitSelf ) ) {
                ret = CheckTurnCheckResults( ref dirs, _turnRslts,                   (checkItem | CheckType.NoHitSelf            ), excludeGhostDir );
            }
        } 
        // Reached without GhostPass, or after it found nothing: the hit flags are tried without
        // the pass bonus.
        if( !ret && checkFlag != 0 ) {
            ret = CheckTurnCheckResults( ref dirs, _turnRslts,                       (checkItem |                     checkFlag ), excludeGhostDir );
        }
        if( !ret ) {
            // The loosest filter: only GhostFilter, still excluding the reverse direction.
            ret = CheckTurnCheckResults( ref dirs, _turnRslts,                       (checkItem |                              0), excludeGhostDir );
        }

        // 全滅だったら反転で
        if( !ret ) {
            // Last resort: every candidate is kept, the reverse included. enableReverse is set to
            // true so the guard below lets it through.
            ret = CheckTurnCheckResults( ref dirs, _turnRslts,                        CheckType.None, Direction.DIR.NOTHING );
            enableReverse = true;
        }

        // 連続して曲がれないようにチェック
        if( ret ) {
            ret = false;
            // Unlike the static overload, the wait is fixed at 60, and a reversal always passes.
            if( enableReverse || turnInfo._blockPos != mapObj.GetBlockPos( pos ) 
              || turnInfo.GetElapsedTime( (uint)mapObj.PlayInfo.GetProgressTime( true ) ) > 60 ) {
                ret = true;
            }
        }

        return ret;
    }

    /// <summary>
    /// 判定結果から方向を返す
    /// </summary>
    protected bool CheckTurnCheckResults( ref List<Direction.DIR> dirs, List<TurnCheckResult> turnRslts, CheckType checkType, Direction.DIR excDir = Direction.DIR.NOTHING )
    {
        // Clears dirs first, so a filter that matches nothing leaves it empty; matches keep the
        // order of turnRslts.
        dirs.Clear();
        for( int i=0; i<turnRslts.Count; i++ ) {
            TurnCheckResult rslts = turnRslts[i];
            if( rslts.IsEnable( checkType ) && rslts._dir != excDir ) {
                dirs.Add( rslts._dir );
            }
        }
        return (dirs.Count > 0);
    }
}
