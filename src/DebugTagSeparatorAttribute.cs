/*
 * Marks a field with a separator heading used only for debug settings, and declares its own
 * tagSeparator that hides the base one.
 */
using UnityEngine;

/// <summary>
/// デバッグのみ使用するタグのセパレータの属性を記述するクラス
/// </summary>
public class DebugTagSeparatorAttribute : TagSeparatorAttribute
{
    public new string tagSeparator { get; set; }
}
