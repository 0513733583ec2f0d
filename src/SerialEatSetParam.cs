/*
 * Holds one serializable row of the serial table: a free comment, a set ID, a camera set ID and an
 * exec ID, each tagged "Default".
 */
using UnityEngine;

/// <summary>
/// シリアルテーブルのなかの１行分の情報
/// </summary>
[System.Serializable]
public class SerialEatSetParam {
	// コメント
	[Tag(tagName="Default", Comment="コメント")]
	public string _comment = null;

	// 組み合わせ番号を格納。
	[Tag(tagName="Default", Comment="組み合わせID")]
	public int _setId;

	// カメラセットIDを格納するTag
	[Tag(tagName = "Default", Comment = "カメラセットのID")]
	public int _cameraSetId;

	// 処理Idを格納するTag。
	[Tag(tagName="Default", Comment="処理のID")]
	public int _execId;

    public SerialEatSetParam()
    {
    }
};
