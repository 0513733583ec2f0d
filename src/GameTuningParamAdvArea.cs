/*
 * Holds one adventure area's ID and the text ID used for its name.
 */
using System;

[Serializable]
public class GameTuningParamAdvArea
{
	[Tag(Comment = "アドベンチャーエリアID")]
	public int advAreaId;

	[Tag(Comment = "エリア名のテキストID")]
	public int advAreaNameTextId;
}
