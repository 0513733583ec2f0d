using UnityEngine;

/// <summary>
/// Enum でフラグ属性を有効にするカスタムアトリビュート
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Enum)]
public sealed class EnumFlagsAttribute : PropertyAttribute { }
