using System;
using UnityEngine;

/// <summary>
/// 傾斜時の2Dキャラ用データ
/// </summary>
[System.Serializable]
public class Slant2dCharaData
{
    /// <summary>ID</summary>
    [Tag(tagName = "Default", Comment = "ID")]
    public int _id;

    /// <summary>X軸回転初期値</summary>
    [Tag(tagName = "Default", Comment = "2DキャラX軸回転量")]
    public float _rotX;
}
