/*
 * Holds a pair of float rates, one for the normal state and one for ijike.
 */
using System;

[Serializable]
public class TrainGhostDistanceRate
{
	[Tag(Comment = "通常時")]
	public float normal;

	[Tag(Comment = "いじけ時")]
	public float ijike;
}
