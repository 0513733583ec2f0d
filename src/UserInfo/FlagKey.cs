namespace UserInfo
{
  /// \Attention
  /// 保存項目はゲームデータのバージョン管理を行うため
  /// このenum以外の項目を途中に挿入しないようにしてください
  public enum FlagKey
  {
    /// <summary>
    /// NullFlag is pinned at 0, so a default FlagKey reads as the invalid entry.
    /// </summary>
    NullFlag = 0, ///< 無効なセーブ項目
    Dummy0 = 1,
    Dummy1 = 2,
    Dummy2 = 3,
  } // enum property
} // namespace UserInfo
