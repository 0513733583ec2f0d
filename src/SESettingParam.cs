/*
 * Holds per-sound-effect settings edited as an array and looks them up by tag. OnEnable copies the
 * array into a dictionary keyed by tag. GetSoundParam therefore works only after the asset is
 * enabled, and only for tags that appear in the array.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu]
public class SESettingParam : ScriptableObject
{
    [System.Serializable]
    public class Param
    {
        public enum SEType
        {
            /// <summary> 特殊なもの以外はこれを指定 </summary>
            Other,
            /// <summary> ワカキャラ用 </summary>
            WaKa,
            /// <summary> ゴースト用 </summary>
            GhostEat,
            /// <summary> イジケるよ用 </summary>
            Ijike,
        }

        [HideInInspector]
        public string name;
        [HideInInspector]
        public SETagEnum.SETag tag;
        public AudioClip clip;
        /// <summary> 再生基本音量。外側1.0より大きいと音割れします。また、内部的に音の割れがない範囲にさらに丸め込みます </summary>
        [Range(0.0f, 1.0f)]
        public float volume;
        /// <summary> 再生ピッチ。0より小さいと逆再生されます </summary>
        [Range(-3.0f, 3.0f)]
        public float pitch;
        /// <summary> 基本再生左右パン。-1だと左,1で右 </summary>
        [Range(-1.0f, 1.0f)]
        public float pan;
        /// <summary> ループ再生するときはtrue </summary>
        public bool isLoop;
        public SEType seType;
        /// <summary> ときめきモードのときにSEの音量を低下させるときはtrue </summary>
        public bool isDuck;
        /// <summary> 複雑な制御を行いたいとき(ゲーム用) </summary>
        public bool isSystem;
        /// <summary> 同時再生数制限。0は無制限 </summary>
        public int maxSoundNum;

        /// <summary>
        /// Defaults give full volume, normal pitch, centred pan, one-shot play, no ducking,
        /// unlimited instances and the Other type; name, tag and clip keep their type defaults.
        /// </summary>
        public Param()
        {
            volume = 1.0f;
            pitch = 1.0f;
            pan = 0;
            isLoop = false;
            isDuck = false;
            isSystem = false;
            maxSoundNum = 0;
            seType = Param.SEType.Other;
        }
    }

    /// <summary>
    /// サウンド情報
    /// </summary>
    [SerializeField]
    private Param[] _params = null;
    /// <summary>
    /// Built in OnEnable and null before that; it also stays null when _params is null.
    /// </summary>
    Dictionary<SETagEnum.SETag, Param> _paramsDictionary = null;
    public Param GetSoundParam(SETagEnum.SETag tag)
    {
        // A tag missing from the dictionary makes the indexer throw KeyNotFoundException, and a
        // null dictionary throws NullReferenceException.
        return _paramsDictionary[tag];
    }


    void OnEnable()
    {
        if (_params == null)
        {
            return;
        }
        // A fresh dictionary on each enable discards entries from earlier enables, so array edits
        // show up only after the asset is enabled again.
        _paramsDictionary = new Dictionary<SETagEnum.SETag, Param>();
        foreach (var iter in _params)
        {
            // Add throws ArgumentException on a second entry with the same tag, which ends the
            // loop and leaves the later entries unregistered.
            _paramsDictionary.Add(iter.tag, iter);
        }
    }
}
