using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// iniファイルの読み込み、書き込み用クラス.
/// WIN32APIのGetPrivateProfileStringとWritePrivateProfileStringを利用し実現.
/// </summary>
public class IniFile
{
	/// <summary>コンストラクタ.</summary>
	/// <param name="filePath">ファイルパス</param>
	public IniFile(string filePath)
	{
		this.filePath = filePath;
	}

	/// <summary>プロパティ.</summary>
	/// <param name="section">セクション名</param>
	/// <param name="key">キー名</param>
	/// <returns>プロパティの値</returns>
	public string this[string section, string key]
	{
		get
		{
			// Values longer than the 256-character buffer are cut off by the Win32 call.
			var sb = new StringBuilder(256);
			GetPrivateProfileString(section, key, string.Empty, sb, sb.Capacity, this.filePath);

			return sb.ToString();
		}
		set
		{
			WritePrivateProfileString(section, key, value, this.filePath);
		}
	}

	/// <summary>値を文字列型で取得</summary>
	/// <param name="section">セクション名</param>
	/// <param name="key">キー名</param>
	/// <returns>プロパティの値</returns>
	public string GetValue(string section, string key, string defaultvalue)
	{
		var sb = new StringBuilder(256);
		GetPrivateProfileString(section, key, defaultvalue, sb, sb.Capacity, this.filePath);

		return sb.ToString();
	}

	/// <summary>値をfloat型で取得</summary>
	/// <param name="section">セクション名</param>
	/// <param name="key">キー名</param>
	/// <returns>プロパティの値</returns>
	public float GetFloatValue(string section, string key, float defaultvalue)
	{
		// A missing or empty key is written back with the default, so the file gains the entry on
		// first read.
		if (this[section, key] == string.Empty)
		{
			this[section, key] = defaultvalue.ToString();
		}
		// Throws FormatException if the stored text is not a number.
		return (float)System.Convert.ToDouble(this[section, key]);
	}

	// ファイルパス
	private string filePath;

	/// <summary>GetPrivateProfileStringのラッパー.</summary>
	/// <param name="lpApplicationName">セクション名</param>
	/// <param name="lpKeyName">キー名</param>
	/// <param name="lpDefault">キーの値が見つからないときに返される文字列</param>
	/// <param name="lpReturnedstring">キーの値を格納するStringBuilderクラスのインスタンス</param>
	/// <param name="nSize">lpReturnedstringのバイト数</param>
	/// <param name="lpFileName">初期化ファイル(*.ini)のファイル名</param>
	/// <returns>一度に読み込める文字数を返します</returns>
	[DllImport("kernel32.dll")]
	private static extern int GetPrivateProfileString(
		string lpApplicationName,
		string lpKeyName,
		string lpDefault,
		StringBuilder lpReturnedstring,
		int nSize,
		string lpFileName);

	/// <summary>WritePrivateProfileStringのラッパー.</summary>
	/// <param name="lpApplicationName">セクション名</param>
	/// <param name="lpKeyName">キー名</param>
	/// <param name="lpstring">キーの値に書き込まれる文字列</param>
	/// <param name="lpFileName">初期化ファイル(*.ini)のファイル名</param>
	/// <returns>成功時≠0、失敗時=0</returns>
	[DllImport("kernel32.dll")]
	private static extern int WritePrivateProfileString(
		string lpApplicationName,
		string lpKeyName,
		string lpstring,
		string lpFileName);
}
