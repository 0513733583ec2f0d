using System;
using UnityEngine;

namespace UserInfo
{
  /// ユーザー使用時この構造体は消してください
	[System.Serializable]
	public struct SampleSaveStruct
	{
	  /// <summary>
	  /// サンプル用の整数変数。
	  /// ユーザーは好きな値を入れてください
	  /// </summary>
	  public int		structIntMember;

	  /// <summary>
	  /// サンプル用の文字列変数。
	  /// ユーザーは好きな値を入れてください。
	  /// </summary>
	  public string	structStringMember;
	} // sample struct
} // namespace Userinfo
