using System;
using UnityEngine;

/// <summary>
/// データタグ分離属性
/// </summary>
public class TagSeparatorAttribute : Attribute
{
	/// <summary>
	/// Base type for section labels in the editor view; tagSeparator holds the heading text shown.
	/// </summary>
	public TagSeparatorAttribute()
	{
	}

	/// <summary>
	/// 分離文字表示
	/// </summary>
	public string tagSeparator { get; set; }
}
