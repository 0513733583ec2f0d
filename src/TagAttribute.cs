using System;
using UnityEngine;

/// <summary>
/// データタグ属性。
/// </summary>
public class TagAttribute : Attribute
{
	/// <summary>
	/// Every property is optional and set by name at the use site, as in [Tag(tagName = "Default",
	/// Comment = "...")].
	/// </summary>
	public TagAttribute()
	{
	}

	/// <summary>
	/// データのタグ名。
	/// </summary>
    public string tagName { get; set; }

	/// <summary>
	/// データの説明コメント。
	/// </summary>
	public string Comment { get; set; }

	/// <summary>
	/// 配列用表示フォーマット。
	/// </summary>
	public string ElemLabelFormat { get; set; }
}
