/*
 * Maps each sound effect type to its mixer settings. When Unity enables the asset, the entries
 * serialized in _params are indexed into a dictionary, and GetSoundParam looks a type up there.
 * Each entry lists mixer values, each with a destination, unit conversion and transition curve,
 * plus a frame count.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu]
public class SoundEffectSettingParam : ScriptableObject
{
    public enum UnitConvertPattern
    {
        NoConvert,
        LinearToDB
    }

    [System.Serializable]
    public class AudioMixerValues
    {
        public string valueName;
        public float destinationValue = 0.0f;
        public UnitConvertPattern unitConvertPattern = UnitConvertPattern.NoConvert;
        public AnimationCurve transitionCurve;
    }

    [System.Serializable]
    public class Param
    {
        [HideInInspector]
        public string name;
        [HideInInspector]
        public SoundEffectEnum.SoundEffect type;
        public AudioMixerValues[] audioMixerValues;
        public int frame = 0;
    }

    [SerializeField]
    private Param[] _params;

    // Internal
    private Dictionary<SoundEffectEnum.SoundEffect, Param> _paramsDictionary;

    public Param GetSoundParam(SoundEffectEnum.SoundEffect type)
    {
        // This throws KeyNotFoundException for a type with no entry, and NullReferenceException if
        // OnEnable found no array.
        return _paramsDictionary[type];
    }

    private void OnEnable()
    {
        if (_params == null)
        {
            return;
        }

        _paramsDictionary = new Dictionary<SoundEffectEnum.SoundEffect, Param>();
        foreach (Param param in _params)
        {
            // Add throws on a repeated type, so two entries sharing one type stop the build
            // midway.
            _paramsDictionary.Add(param.type, param);
        }
    }
}
