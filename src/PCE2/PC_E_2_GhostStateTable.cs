/*
 * Declares the row types of a ghost state table, each pairing a GhostState enum with the state
 * class to run and its GSAtr flags, plus the shared base table that every GhostStateController
 * loads first.
 */
using System;

namespace PCE2 {
  /// <summary>
  /// ステートテーブル要素
  /// </summary>
  public struct GhostStateParam
  {
    public Type     stateType;   //遷移先ステート型
    public GSAtr    attribute;   //ステートアトリビュート

    public GhostStateParam( Type type, GSAtr attr )
    {
      stateType       = type;
      attribute       = attr;
    }
  };

  /// <summary>
  /// ステートテーブル要素(ペア)
  /// </summary>
  public struct GhostStatePair
  {
    /// <summary>
    /// Key matched by GhostStateController.SetNextState and CheckStateAttr; several rows may share
    /// the same key.
    /// </summary>
    public GhostState    state;            //遷移トリガー状態
    public GhostStateParam stateParam;       //ステート遷移先情報


    public GhostStatePair( GhostState s, GhostStateParam p )
    {
      state       = s;
      stateParam  = p;
    }
  };


  /// <summary>
  /// ステート状態テーブル
  /// </summary>
  public struct GhostStateBase
  {
    /// <summary>
    /// Holds a single kNormal row; character classes append fuller rows after it.
    /// </summary>
    public static readonly GhostStatePair[] Table =
    {
      //状態設定
      new GhostStatePair( GhostState.kNormal            , new GhostStateParam( typeof(StateGhostNormal),       GSAtr.HitCheck |
                                                                                                       GSAtr.EatCheck |
                                                                                                       GSAtr.InField  |
                                                                                                       GSAtr.Normal   )),
    };
  }
}
