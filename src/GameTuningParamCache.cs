//----------------------------------------------------------------------
/*!
  @file   GameTuningParamCache.cs
  @date   - 2015/02/26 Fri.
          - 2017/01/17 Tue.(ゲームチューニングマネージャから分けて再作成)
  @brief  ゲームチューニングデータキャッシュ
*/
//----------------------------------------------------------------------

using System.Collections.Generic;
using TorsaVel.Common;

/// <summary>
/// Holds the last found tuning parameter of each kind plus three preallocated result lists;
/// everything starts empty, and Reset puts it back to that state.
/// </summary>
public class GameTuningParamCache : Singleton<GameTuningParamCache>
{
    /// <summary>
    /// Each of these nine single-entry slots holds one found parameter or null, and Reset nulls all
    /// of them together.
    /// </summary>
    public GameTuningParamItemGhost _findCacheParamItemGhost;                   //!< キャッシュしておくパラメータ
    public GameTuningParamGhost _findCacheParamGhost;                           //!< キャッシュしておくパラメータ
    public GameTuningParamCourceMap _findCacheParamCourceMap;                   //!< キャッシュしておくパラメータ
    public GameTuningParamCource _findCacheParamCource;                         //!< キャッシュしておくパラメータ
    public GameTuningParamGameRule _findCacheParamGameRule;                     //!< キャッシュしておくパラメータ
    public GameTuningParamCharaSkin _findCacheParamCharaSkin;                   //!< キャッシュしておくパラメータ
    public GameTuningParamMazeSkin _findCacheParamMazeSkin;                     //!< キャッシュしておくパラメータ
    public GameTuningParamBGSkin _findCacheParamBGSkin;                         //!< キャッシュしておくパラメータ
    public GameTuningParamBgm _findCacheParamBgm;                               //!< キャッシュしておくパラメータ

    /// <summary>
    /// The capacities 512, 128 and 32 are only initial sizes to avoid regrowth; the lists can still
    /// grow past them, and Clear keeps the allocated capacity.
    /// </summary>
    public List<GameTuningParamCource> _findAdvCourceList = new List<GameTuningParamCource>(512);   //!< キャッシュ用
    public List<GameTuningParamCource> _findScoreAttackList = new List<GameTuningParamCource>(128); //!< キャッシュ用
    public List<GameTuningParamBgm> _findScoreAttackBgmList = new List<GameTuningParamBgm>(32);     //!< キャッシュ用



    //----------------------------------------------------------------------
    /*!
      @brief      コンストラクタ
      @param[in]  void
      @retval     なし
    */
    //----------------------------------------------------------------------
    public GameTuningParamCache() {
        // Reset runs after the field initializers, so the three lists already exist when Clear is
        // called on them.
        Reset();
    }

    //----------------------------------------------------------------------
    /*!
    @brief      デストラクタ
    @param[in]  void
    @retval     なし
  */
    //----------------------------------------------------------------------
    ~GameTuningParamCache() {
        // Runs when the garbage collector finalizes the instance and clears the same state that
        // Reset clears.
        Reset();
    }

    //----------------------------------------------------------------------
    /*!
      @brief      キャッシュをリセットします
      @param[in]  なし
      @retval     なし
    */
    //----------------------------------------------------------------------
    public void Reset() {
        // Nulls every single-entry slot first, then empties the three lists while keeping their
        // allocated storage.
        _findCacheParamItemGhost = null;
        _findCacheParamGhost = null;
        _findCacheParamCourceMap = null;
        _findCacheParamCource = null;
        _findCacheParamGameRule = null;
        _findCacheParamCharaSkin = null;
        _findCacheParamMazeSkin = null;
        _findCacheParamBGSkin = null;
        _findCacheParamBgm = null;
        _findAdvCourceList.Clear();
        _findScoreAttackList.Clear();
        _findScoreAttackBgmList.Clear();
    }
}
