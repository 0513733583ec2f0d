using UnityEngine;

/// <summary>
/// 汎用的な言語データを扱う列挙.
/// </summary>
public class LanguageEnums
{
	/// <summary>
	/// 汎用的な言語を示すID.
	/// </summary>
	public enum LanguageID : int
	{
		Japanese = 0,       // Japanese 言語ID_日本語
		English  = 1,       // English 言語ID_英語
		French   = 2,       // French 言語ID_フランス語
		Italian  = 3,       // Italian 言語ID_イタリア語
		German   = 4,       // German 言語ID_ドイツ語
		Spanish  = 5,       // Spanish 言語ID_スペイン語
	}

	public LanguageEnums()
	{
	}
}
