/*
 * Keeps the common sound-effect settings as an Inspector array and, in OnEnable, indexes them by
 * tag into a dictionary so that GetSoundParam returns one entry per tag. Each Param bundles a clip
 * with its playback and category settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu]
public class CommonSESettingParam : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public enum SEType
        {
            Other = 0,
            WaKa,
            GhostEat,
            Ijike,
        }

        [HideInInspector]
        public string name;
        [HideInInspector]
        public CommonSETagEnum.CommonSETag tag;
        public AudioClip clip;
        [Range(0f, 1f)]
        public float volume;
        [Range(-3f, 3f)]
        public float pitch;
        [Range(-1f, 1f)]
        public float pan;
        public bool isLoop;
        public SEType seType;
        public bool isDuck;
        public bool isSystem;
        public int maxSoundNum;

        /// <summary>
        /// These are the field defaults for a newly created entry: full volume, pitch 1, centred
        /// pan, no loop, no ducking, and category Other.
        /// </summary>
        public Param()
        {
            volume = 1f;
            pitch = 1f;
            pan = 0f;
            isLoop = false;
            isDuck = false;
            isSystem = false;
            maxSoundNum = 0;

            seType = SEType.Other;
        }
    }

    [SerializeField]
    private Param[] _params;

    private Dictionary<CommonSETagEnum.CommonSETag, Param> _paramsDictionary;

    public Param GetSoundParam(CommonSETagEnum.CommonSETag tag)
    {
        // This is an indexer lookup. A tag with no entry throws KeyNotFoundException, and if
        // OnEnable returned early because _params was null, the dictionary is still null and this
        // line throws NullReferenceException.
        return _paramsDictionary[tag];
    }

    private void OnEnable()
    {
        if(_params == null)
        {
            return;
        }

        _paramsDictionary = new Dictionary<CommonSETagEnum.CommonSETag, Param>();
        foreach(var item in _params)
        {
            // Add throws ArgumentException when two entries share a tag, so each tag may appear at
            // most once in _params.
            _paramsDictionary.Add(item.tag, item);
        }
    }
}
