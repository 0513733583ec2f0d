using UnityEngine;

/// <summary>
/// カメラ用データタグ分離属性
/// </summary>
public class CameraTagSeparatorAttribute : TagSeparatorAttribute
{
	/// <summary>
	/// Sets serialEatId to -1 so a separator with no serialEatId given counts as a normal section
	/// heading.
	/// </summary>
	public CameraTagSeparatorAttribute()
	{
		serialEatId = -1;
	}

	/// <summary>
	/// 分離文字表示
	/// </summary>
	public string tagSeparator { get; set; }
	// id指定用のタグかどうか(自動食い有効使用機片では使用しない)（-1＝通常タグ）
	public int serialEatId { get; set; }
}
