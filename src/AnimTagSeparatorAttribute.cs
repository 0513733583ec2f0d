/*
 * Attribute that carries a separator label for animator data tags; its constructor sets both
 * eat-id properties to -1, which the field comment calls a normal tag.
 */
using UnityEngine;

/// <summary>
/// アニメーター用データタグ分離属性
/// </summary>
public class AnimTagSeparatorAttribute : TagSeparatorAttribute
{
	public AnimTagSeparatorAttribute()
	{
		serialEatId = -1;
		serialEatSpId = -1;
	}

	/// <summary>
	/// 分離文字表示
	/// </summary>
	public string tagSeparator { get; set; }

	// id指定用のタグかどうか(自動食い有効使用機片では使用しない)（-1＝通常タグ）
	public int serialEatId { get; set; }

	// sp_id指定用のタグかどうか(自動食い有効使用機片では使用しない)
	public int serialEatSpId { get; set; }
}
