/*
 * A ScriptableObject that holds BGM entries edited in the inspector. When the asset is enabled,
 * OnEnable indexes the entries by their tag into a dictionary, and GetSoundParam reads from that
 * dictionary. Lookups therefore depend on OnEnable having run with a non-null array.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Assertions;
using PCE2;

/// <summary>
/// 音声データsettings
/// </summary>
[CreateAssetMenu]
public class BGMSettingParam : ScriptableObject
{
    /// <summary>
    /// 設定
    /// </summary>
    [SerializeField]
    private Param[] _params;
    /// <summary>
    /// Built at runtime from _params and not serialized, so it exists only after OnEnable has
    /// populated it.
    /// </summary>
    private Dictionary<BGMTagEnum.BGMTag, Param> _paramsDictionary;

    public Param GetSoundParam(BGMTagEnum.BGMTag tag)
    {
        // The dictionary indexer throws KeyNotFoundException when the tag has no entry in _params,
        // so every tag that is requested must be present in the asset.
        return _paramsDictionary[tag];
    }

    private void OnEnable()
    {
        // With no serialized array, the method returns early and the dictionary is left unbuilt.
        if (_params == null)
        {
            return;
        }

        // A new dictionary is made on each enable, so entries from an earlier build never remain.
        _paramsDictionary = new Dictionary<BGMTagEnum.BGMTag, Param>();
        foreach (var param in _params)
        {
            // Add throws ArgumentException on a repeated tag, so each tag may appear only once in
            // _params.
            _paramsDictionary.Add(param.tag, param);
        }
    }


    /// <summary>
    /// BGMパラメータ
    /// </summary>
    [Serializable]
    public class Param
    {
        /// <summary>
        /// リスト表示のための変数
        /// </summary>
        [HideInInspector]
        public string name;

        /// <summary>
        /// 音声のタグ暗号化したもの
        /// </summary>
        [HideInInspector]
        public BGMTagEnum.BGMTag tag;

        /// <summary>
        /// メイン音源
        /// </summary>
        public AudioClip mainClip;

        /// <summary>
        /// キック音源
        /// </summary>
        public AudioClip kickClip;

        /// <summary>
        /// キック音反応パワー
        /// </summary>
        [Range(0.0f, 1.0f)]
        public float responseKickPower;

        /// <summary>
        /// ループ
        /// </summary>
        public bool isLoop;
    }
}
