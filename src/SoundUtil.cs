/*
 * Converts linear gain to decibels and back, with -80 dB standing for silence; 0.5 gives about -6
 * dB.
 */
using UnityEngine;

public class SoundUtil
{
    public static float LinearToDB(float linear)
    {
        return Mathf.Max(20.0f * Mathf.Log10(Mathf.Max(linear, 0.0001f)), -80.0f);
    }

    public static float DBToLinear(float db)
    {
        return (db <= -80.0f) ? 0.0f : Mathf.Pow(10.0f, db / 20.0f);
    }
}
