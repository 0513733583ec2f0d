/*
 * Static logging entry points for warnings, errors and general logs, each with a plain-text and a
 * format-with-arguments overload; the warning and general logs take a LogLevel.
 */
namespace PCE2 {
// デバッグ出力クラス
public sealed class DebugLog
{
    // デバッグ警告の出力：出力レベルを指定
    static public void LogWarning( LogLevel iOutputLevel, string iLogText )
    {
    }

    static public void LogWarning( LogLevel iOutputLevel, string iFormat, params object[] iParams )
    {
    }

    static public void LogError( string iLogText )
    {
    }

    static public void LogError( string iFormat, params object[] iParams )
    {
    }

    static public void Log( LogLevel iOutputLevel, string iLogText )
    {
    }

    static public void Log( LogLevel iOutputLevel, string iFormat, params object[] iParams )
    {
    }
} // public sealed class DebugLog

} // namespace PCE2
