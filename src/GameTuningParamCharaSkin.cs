/*
 * Describes one character skin: it pairs a character skin with an SE skin and a name text ID, and
 * holds up to two course conditions for unlocking it.
 */
using System;

[Serializable]
public class GameTuningParamCharaSkin
{
	[Tag(Comment = "キャラクタスキンテーブルID")]
	public int charaSkinTableId;

	[Tag(Comment = "キャラクタスキンID")]
	public int charaSkinId;

	[Tag(Comment = "SEスキンID")]
	public int seSkinId;

	[Tag(Comment = "スキン名テキストID")]
	public int charaSkinTextId;

	/// <summary>
	/// Each unlock course ID pairs with the value field below it, and all four default to -1.
	/// </summary>
	[Tag(Comment = "アンロックに必要なコースID１")]
	public int unlockTgtCourceId1 = -1;

	[Tag(Comment = "アンロックに必要なスコアアタックコースのクリアランク１(S：0, A：1, B：2, C：3, D：4, E：5)またはアドベンチャーコースの☆の数１")]
	public int unlockTgtCourceValue1 = -1;

	[Tag(Comment = "アンロックに必要なコースID２")]
	public int unlockTgtCourceId2 = -1;

	[Tag(Comment = "アンロックに必要なスコアアタックコースのクリアランク２(S：0, A：1, B：2, C：3, D：4, E：5)またはアドベンチャーコースの☆の数２")]
	public int unlockTgtCourceValue2 = -1;
}
