/*
 * Defines six sound-effect tags, values 0 to 5, and a table listing them in the same order, so
 * TagTable[(int)tag] returns tag.
 */
using UnityEngine;
using SoundDef;

public class SoundEffectEnum
{
	public static readonly SoundEffect[] TagTable = new SoundEffect[]
	{
		
		SoundEffect.IzikeStart,
		SoundEffect.IzikeEnd,
		SoundEffect.GameOver,
		SoundEffect.Reset,
		SoundEffect.SerialEatInTheAirStart,
		SoundEffect.SerialEatInTheAirEnd,
	};

	public enum SoundEffect
	{
		IzikeStart,
		IzikeEnd,
		GameOver,
		Reset,
		SerialEatInTheAirStart,
		SerialEatInTheAirEnd,
	}
}
