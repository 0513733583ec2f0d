using System;

/// <summary>
/// ログレベル
/// </summary>
[Flags]
public enum LogLevel {
    Level0 = 1 << 0,    // 全て
    Level1 = 1 << 1,    // Debug ログ Warning エラー
    Level2 = 1 << 2,    // Warning エラー
    Level3 = 1 << 3,    // エラー
    Level4 = 1 << 4,    // 予約
    Level5 = 1 << 5,    // 予約
}
