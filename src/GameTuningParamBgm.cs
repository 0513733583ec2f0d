/*
 * Holds the settings for one selectable BGM entry, with two course-based unlock conditions, and
 * resolves its track tag for a given length type through PCE2.BgmIdTable.
 */
using System;

[Serializable]
public class GameTuningParamBgm
{
	public int GetBgmId(PCE2.BgmLengthType lengthType)
	{
		BGMTagEnum.BGMTag result = BGMTagEnum.BGMTag.Entrance;
		// Guards the row index into BgmIdTable.Tbl: a valid bgmId runs from 0 up to, but not
		// including, BgmType.Max.
		if (this.bgmId < 0 || (int)PCE2.BgmType.Max <= this.bgmId)
		{
			return (int)result;
		}
		// Rows are indexed by bgmId and columns by the requested length type, so one entry can
		// give a different tag for each length.
		result = PCE2.BgmIdTable.Tbl[this.bgmId, (int)lengthType];
		// A cell holding Entrance is reported as -1 rather than as a tag value.
		return (result != BGMTagEnum.BGMTag.Entrance) ? ((int)result) : -1;
	}

	[Tag(Comment = "BgmテーブルID")]
	public int bgmTableId;

	[Tag(Comment = "BGMの種類")]
	public int bgmId;

	[Tag(Comment = "BGM名テキストID")]
	public int bgmTextId;

	[Tag(Comment = "アンロックに必要なコースID１")]
	public int unlockTgtCourceId1 = -1;

	[Tag(Comment = "アンロックに必要なスコアアタックコースのクリアランク１(S：0, A：1, B：2, C：3, D：4, E：5)またはアドベンチャーコースの☆の数１")]
	public int unlockTgtCourceValue1 = -1;

	[Tag(Comment = "アンロックに必要なコースID２")]
	public int unlockTgtCourceId2 = -1;

	[Tag(Comment = "アンロックに必要なスコアアタックコースのクリアランク２(S：0, A：1, B：2, C：3, D：4, E：5)またはアドベンチャーコースの☆の数２")]
	public int unlockTgtCourceValue2 = -1;
}
