/*
 * Holds the bonus score values for remaining lives and remaining bombs.
 */
using System;

[Serializable]
public class ZanBonusScore
{
	[Tag(Comment = "残機ボーナススコア")]
	public int zankiScore;

	[Tag(Comment = "残ボムボーナススコア")]
	public int zanbombScore;
}
