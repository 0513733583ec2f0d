/*
 * Keeps every sound as an AudioSource keyed by an integer handle in _audioSourceList, and drives
 * BGM, two kinds of SE, fades, mixer effects and kick detection from that one table. A BGM is a
 * main track and a kick track, started as a pair of consecutive handles and kept in sync each
 * Update. SEs are pooled per tag in cache lists ordered oldest first: an idle source is reused,
 * and once a tag's maximum count is reached the oldest one is restarted. Fades and mixer-parameter
 * transitions are queued as state objects and advanced once per frame by Update and
 * EffectCoroutine. Apart from the bulk teardown in UnloadSkinSE, every handle is released through
 * Stop(ref int). OnInitialize must run before any other call, and tag-based SE playback works only
 * after LoadSkinSE has finished its asynchronous load.
 */
using PCE2.Define;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// サウンドを管理するシングルトン
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    /// <summary>
    /// BGM設定データを保持する
    /// </summary>
    private BGMSettingParam _BGMSettingParam = null;

    /// <summary>
    /// SE設定データを保持する
    /// </summary>
    private CommonSESettingParam _CommonSESettingParam = null;

    /// <summary>
    /// SE設定データを保持する
    /// </summary>
    private SESettingParam _SESettingParam = null;

    /// <summary>
    /// サウンドエフェクトの設定データを保持する
    /// </summary>
    private SoundEffectSettingParam _soundEffectSettingParam = null;

    /// <summary>
    /// オーディオミキサーのデータを保持する
    /// </summary>
    private AudioMixer _mixer = null;

    /// <summary>
    /// サウンド再生用のオブジェクト管理辞書
    /// </summary>
    private Dictionary<int, AudioInfo> _audioSourceList = null;

    /// <summary>
    /// 再生中のBGMの識別ハンドル
    /// </summary>
    private PlayingBGM _playingBGMHandles = new PlayingBGM();

    /// <summary>
    /// SE再生用のオブジェクトキャッシュ
    /// </summary>
    private Dictionary<SETagEnum.SETag, List<int>> _cacheSEList = null;

    /// <summary>
    /// Per-tag pools of handles for common SEs, kept in the same oldest-first order as
    /// _cacheSEList; entries are removed by Stop(ref int), and UnloadSkinSE does not clear this
    /// table.
    /// </summary>
    private Dictionary<CommonSETagEnum.CommonSETag, List<int>> _cacheCommonSEList = null;

    /// <summary>
    /// Non-positional SEs and both BGM tracks add their AudioSource components to this object. The
    /// tag-SE reuse check compares a pooled source's GameObject against it to tell holder sources
    /// from ones placed on a target object.
    /// </summary>
    private GameObject _audioSourceHolder = null;     // AudioSourceを保持させておく用のゲームオブジェクト

    /// <summary>
    /// A reference type, so a handle given to a caller can be invalidated in place; -1 means no
    /// sound, and Stop(ref SEHandle) and FadeOut(ref SEHandle, int) set it to -1.
    /// </summary>
    public class SEHandle
    {
        public int handle;
        public SEHandle()
        {
            // Stays -1 until a Play overload assigns a registered key.
            handle = -1;
        }
    }

    /// <summary>
    /// Length of one frame in seconds; Update treats a main/kick time gap larger than this as drift
    /// to correct.
    /// </summary>
    private static readonly float _oneFrameSec = GameConstants.TimePerFrame;
    /// <summary>
    /// Kick lead used when isHasten is set: the kick track is kept six frames ahead of the main
    /// track.
    /// </summary>
    private static readonly float _hastenKickSec = _oneFrameSec * 6.0f;

    /// <summary>
    /// Next candidate handle. Allocation scans forward from here past keys already in
    /// _audioSourceList, wraps to 0 if the increment overflows int, and moves past the key it
    /// takes. Handles therefore grow in order, and a released key below _key is handed out again
    /// only after a wrap.
    /// </summary>
    private int _key;

    /// <summary>
    /// 再生用のAudioSourceとその状態を保持する
    /// </summary>
    private class AudioInfo
    {
        /// <summary>
        /// The component this entry owns. Stop(ref int) and UnloadSkinSE destroy it; once Unity
        /// destroys it, for example together with its GameObject, it compares equal to null and
        /// Update removes the entry.
        /// </summary>
        private AudioSource _audioSource;
        /// <summary>
        /// User-level pause, set by Pause(int) and cleared by Resume(int) or by any Play. The
        /// pooling in both SE Play overloads skips sources with this flag, and SystemAllPause never
        /// sets it.
        /// </summary>
        private bool _isPause;
        /// <summary>
        /// Copied from the SE setting; Pause(int) refuses to pause such sources, so Pause(SEHandle)
        /// and AllPause leave them running.
        /// </summary>
        private bool _isSystem;
        /// <summary>
        /// True only for SE entries; Stop(ref int) uses it to decide whether the handle must also
        /// be taken out of a cache pool. BGM entries leave it false.
        /// </summary>
        private bool _isSE;
        /// <summary>
        /// Chooses which pool Stop(ref int) cleans: _cacheCommonSEList through commonTag when true,
        /// _cacheSEList through tag when false.
        /// </summary>
        private bool _isCommon;
        /// <summary>
        /// Set when the source lives on a target object and its pan is derived from the character
        /// camera; a pooled source has it recomputed on every reuse.
        /// </summary>
        private bool _isMovePan;
        /// <summary>
        /// Key into _cacheSEList, meaningful only when isSE is true and isCommon is false.
        /// </summary>
        private SETagEnum.SETag _tag;
        /// <summary>
        /// Key into _cacheCommonSEList, meaningful only when isSE and isCommon are both true.
        /// </summary>
        private CommonSETagEnum.CommonSETag _commonTag;

        public AudioInfo()
        {
            _audioSource = null;
            _isPause = false;
            _isSystem = false;
            _isSE = false;
            _isCommon = false;
            _isMovePan = false;
        }

        public AudioSource audioSource
        {
            get { return _audioSource; }
            set { _audioSource = value; }
        }
        public bool isPause
        {
            get { return _isPause; }
            set { _isPause = value; }
        }
        public bool isSystem
        {
            get { return _isSystem; }
            set { _isSystem = value; }
        }
        public bool isSE
        {
            get { return _isSE; }
            set { _isSE = value; }
        }
        public bool isCommon
        {
            get { return _isCommon; }
            set { _isCommon = value; }
        }
        public bool isMovePan
        {
            get { return _isMovePan; }
            set { _isMovePan = value; }
        }
        public SETagEnum.SETag tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public CommonSETagEnum.CommonSETag commonTag
        {
            get { return _commonTag; }
            set { _commonTag = value; }
        }
    }

    /// <summary>
    /// <para>フェードインとアウトのハンドルを管理する</para>
    /// <para>フェードアウトの場合　fadeFrame 0のときに先にAudioSourceを停止させる</para>
    /// </summary>
    private class FadeState
    {
        /// <summary>
        /// Handle whose volume is ramped; the -1 set by the constructor matches no registered
        /// handle.
        /// </summary>
        private int _targetHandle;
        /// <summary>
        /// Frames still to go. Update decrements it once per frame after setting the volume, and
        /// ends the fade on the first Update that finds it at 0 or below.
        /// </summary>
        private int _fadeFrame;
        /// <summary>
        /// Starting value of fadeFrame and the divisor of the ramp; when it is 0 the fade ends
        /// before any division takes place.
        /// </summary>
        private int _maxFadeFrame;
        /// <summary>
        /// Volume the ramp scales to, captured from the source when the fade is registered; a
        /// fade-in restores exactly this value when it ends.
        /// </summary>
        private float _maxVolume;

        public FadeState()
        {
            _targetHandle = -1;
        }

        public int targetHandle
        {
            get { return _targetHandle; }
            set { _targetHandle = value; }
        }
        public int fadeFrame
        {
            get { return _fadeFrame; }
            set { _fadeFrame = value; }
        }
        public int maxFadeFrame
        {
            get { return _maxFadeFrame; }
            set { _maxFadeFrame = value; }
        }
        public float maxVolume
        {
            get { return _maxVolume; }
            set { _maxVolume = value; }
        }
    }

    /// <summary>
    /// Pending fade-ins. FadeState is a class, so the decrement in Update changes the stored object
    /// directly.
    /// </summary>
    private List<FadeState> _fadeInList = null;
    /// <summary>
    /// Pending fade-outs; when one ends, Update calls Stop(ref int), which also removes its
    /// FadeState from this list.
    /// </summary>
    private List<FadeState> _fadeOutList = null;
    /// <summary>
    /// Handles paused by SystemAllPause, kept apart from isPause so that SystemAllResume unpauses
    /// exactly these and nothing a caller paused.
    /// </summary>
    private List<int> _suspendPauseList = null;
    /// <summary>
    /// Scratch list reused by Update: it holds list indices in the fade-in pass and handles in the
    /// fade-out and cleanup passes, and is cleared before each pass.
    /// </summary>
    private List<int> _deleteKeyList = null;

    /// <summary>
    /// Transition state for one AudioMixer parameter. As a struct it is copied on every dictionary
    /// read, so EffectCoroutine has to write it back after changing nowFrame.
    /// </summary>
    private struct EffectParam
    {
        /// <summary>
        /// Parameter value, in the pattern's working units, at the moment StartEffect registered
        /// the transition.
        /// </summary>
        public float baseValue;
        public float destinationValue;
        /// <summary>
        /// destinationValue minus baseValue, precomputed for the per-frame interpolation.
        /// </summary>
        public float valueDelta;
        public int maxFrame;
        public int nowFrame;
        /// <summary>
        /// Selects whether values are converted between linear and decibels when they are read from
        /// and written to the mixer.
        /// </summary>
        public SoundEffectSettingParam.UnitConvertPattern pattern;
        public AnimationCurve curve;
    }

    /// <summary>
    /// Describes the one BGM pair currently treated as playing. Stop() and FadeOut pass its handle
    /// fields by ref, so Stop(ref int) writes -1 straight into them.
    /// </summary>
    private struct PlayingBGM
    {
        public BGMTagEnum.BGMTag tag;       // BGMのタグ
        public int mainHandle;              // 再生中のメイン部分のハンドル
        public int kickHandle;              // 再生中のキック部分のハンドル
        public float responseKickPower;     // キック反応パワー
        public bool isLoop;                 // ループフラグ
        public bool isHasten;               // 早送りフラグ
    }

    #region-- SE用定数 ;
    /// <summary>
    /// AudioMixer group names for SE types other than 0. A type of 0 goes to SE_Duck or SE_Main
    /// instead, and a type missing from this table makes the indexer throw KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<SESettingParam.Param.SEType, string> _SETypeToAudioGroupName = new Dictionary<SESettingParam.Param.SEType, string>()
    {
        { SESettingParam.Param.SEType.WaKa,        "Waka" },
        { SESettingParam.Param.SEType.GhostEat,    "GhostEat" },
        { SESettingParam.Param.SEType.Ijike,       "Ijike" }
    };
    /// <summary>
    /// The same mapping for common SE types, used by Play(CommonSETag).
    /// </summary>
    private static readonly Dictionary<CommonSESettingParam.Param.SEType, string> _CommonSETypeToAudioGroupName = new Dictionary<CommonSESettingParam.Param.SEType, string>()
    {
        { CommonSESettingParam.Param.SEType.WaKa,        "Waka" },
        { CommonSESettingParam.Param.SEType.GhostEat,    "GhostEat" },
        { CommonSESettingParam.Param.SEType.Ijike,       "Ijike" }
    };
    private static readonly float _minDistance = 1.0f;
    private static readonly float _maxDistance = 1000.0f;
    /// <summary>
    /// A flat rolloff curve: gain 1.0 at both _minDistance and _maxDistance, so volume does not
    /// vary with distance between them.
    /// </summary>
    private static readonly AnimationCurve _customRolloffCurve = new AnimationCurve(new Keyframe(_minDistance, 1.0f), new Keyframe(_maxDistance, 1.0f));
    #endregion

    /// <summary>
    /// サウンドエフェクトの更新を一時停止する時のフラグ
    /// </summary>
    private bool _isPauseUpdateEffect;

    /// <summary>
    /// FFT size: the length of both spectrum buffers and the divisor that turns the output sample
    /// rate into _deltaFrequency.
    /// </summary>
    public static readonly int _samplingRate = 1024;
    /// <summary>
    /// Set once in OnInitialize as outputSampleRate / 1024; at an output rate of 48000 Hz that is
    /// 46.875 Hz per bin.
    /// </summary>
    private float _deltaFrequency;                  // 一つのサンプル周りの周波数帯域の大きさ
    /// <summary>
    /// Handed out as-is by GetSpectrumData, so callers get the shared array, not a copy.
    /// </summary>
    private float[] _listenerSpectrums = null;
    /// <summary>
    /// Filled each Update from channel 0 of the kick track, then summed over the bass band.
    /// </summary>
    private float[] _kickSpectrums = null;
    /// <summary>
    /// Whether this frame's bass power exceeds the BGM's responseKickPower; false when no kick
    /// track exists or when a loop wrap was detected this frame.
    /// </summary>
    private bool _isShouldResponseBass = false;
    /// <summary>
    /// Holds the previous frame's _isShouldResponseBass, so IsShouldResponseBass can report only
    /// the frame on which the flag turns on.
    /// </summary>
    private bool _isShouldResponseBassBeforeLoop = false;   // ループ前にキック成分が感知されていたかどうかのフラグ

    /// <summary> スキンセット </summary>
    private LoadAssetDefine _skinDefine = null;

    // ディクショナリ
    private Dictionary<string, EffectParam> _effects = null;

    /// <summary>
    /// Handle of the EffectCoroutine started in OnInitialize, kept so OnFinalize can stop it.
    /// </summary>
    private Coroutine _effectCoroutine = null;

    /// <summary>
    /// Set by SkinCallBack once the skin bundle delivers an SESettingParam and cleared by
    /// UnloadSkinSE; tag-based SE playback returns null while it is false.
    /// </summary>
    private bool _isLoadedSkin = false;

    #region Public Variables

    /// <summary>
    /// Band edges in Hz. Update uses _subBass as the exclusive lower edge and _bass as the
    /// inclusive upper edge of the kick band.
    /// </summary>
    public static readonly float _subBass = 40;
    public static readonly float _bass = 160;
    public static readonly float _upperBass = 300;
    public static readonly float _lowMid = 800;
    public static readonly float _mid = 2500;
    public static readonly float _upperMid = 5000;
    public static readonly float _high = 10000;

    #endregion

    #region Public Functions

    /// <summary>
    /// SEの読み込みを行う
    /// </summary>
    /// <param name="skinName">読み込むSEの名前</param>
    public void LoadSkinSE(string skinName)
    {
        // Loading is asynchronous. The coroutine unloads the current skin first, so tag-based SEs
        // stop at once and GetIsSkinSELoaded stays false until SkinCallBack runs.
        StartCoroutine(LoadSkin(skinName));
    }

    /// <summary>
    /// SEの読み込みが完了したかどうかを返す
    /// </summary>
    /// <returns>trueで読み込み完了</returns>
    public bool GetIsSkinSELoaded()
    {
        return _isLoadedSkin;
    }

    /// <summary>
    /// SEをアセットアンロードする
    /// </summary>
    public void UnloadSkinSE()
    {
        // Cleared first, so tag-based Play calls return null from here on, even while a bundle is
        // still loading.
        _isLoadedSkin = false;

        // ロード中のSEバンドルがあればアンロードする
        if (_skinDefine != null && _skinDefine.IsDone
            && !_skinDefine.IsUnloading
            && !_skinDefine.IsUnloaded)
        {
            // Only a bundle that has finished loading and is not already unloading or unloaded is
            // handed back to ResourcesManager; a load still in flight is left alone.
            SingletonMonoBehaviour<ResourcesManager>.Instance.UnloadAsset(_skinDefine);
        }

        // ロードされていればアンロードする
        foreach (KeyValuePair<SETagEnum.SETag, List<int>> kv in _cacheSEList)
        {
            foreach (int n in kv.Value)
            {
                // Each pooled source is destroyed here directly rather than through Stop(ref int),
                // and its fade states are dropped as well, so no fade entry refers to a removed
                // handle. Sources that were added to target objects are destroyed too.
                Destroy(_audioSourceList[n].audioSource);
                _audioSourceList.Remove(n);
                _fadeInList.RemoveAll(v => v.targetHandle == n);
                _fadeOutList.RemoveAll(v => v.targetHandle == n);
            }
        }

        // The per-tag lists are only iterated above, not modified, so every tag is cleared here in
        // one step.
        _cacheSEList.Clear();
    }


    #region BGM操作
    /// <summary>
    /// <para>BGMを再生する</para>
    /// <para>同じ曲が再生中だった場合にはタグサウンドとstatusから再生する）</para>
    /// </summary>
    /// <param name="soundName">再生する曲の名前</param>
    public void Play(BGMTagEnum.BGMTag soundName, bool isKickHasten = false)
    {
        // 同じ曲の場合は先にStopを呼ばないようにさせる
        if (_playingBGMHandles.mainHandle >= 0 && _playingBGMHandles.kickHandle >= 0)
        {
            // Replaying the same BGM restarts the existing pair from time 0 through Play(bool)
            // instead of building new sources. If either source has been destroyed or the tag
            // differs, the old pair is stopped and a fresh pair is allocated.
            if (_playingBGMHandles.tag == soundName &&
                ExistAudioSource(_playingBGMHandles.mainHandle) &&
                ExistAudioSource(_playingBGMHandles.kickHandle))
            {
                Play(isKickHasten);
                return;
            }

            // Stop() sets both handles in _playingBGMHandles to -1 before the new pair is
            // allocated.
            Stop();
        }

        // The pair needs two keys, _key and _key + 1. The scan advances one step at a time while
        // both are in the dictionary, wraps to 0 on overflow, and returns without playing if it
        // comes back to the starting key.
        int keyBase = _key;

        // キーに空きがない場合は無為に処理に入らない
        while (true)
        {
            if (_audioSourceList.ContainsKey(_key) && _audioSourceList.ContainsKey(_key + 1) && _key + 1 >= 0)
            {
                _key++;
                if (_key < 0)
                {
                    _key = 0; // Intのオーバーフロー時の処理
                }

                // 空き無しの場合は終了
                if (keyBase == _key)
                {
                    return;
                }

                continue;
            }

            break;
        }

        // キー割り振り
        AudioInfo info = new AudioInfo();
        AudioInfo infoKick = new AudioInfo();
        // Both tracks are separate components on the shared holder object.
        info.audioSource = this._audioSourceHolder.AddComponent<AudioSource>();
        infoKick.audioSource = this._audioSourceHolder.AddComponent<AudioSource>();
        _audioSourceList.Add(_key, info);
        _audioSourceList.Add(_key + 1, infoKick);

        // Example: with _key at 5, the main track gets handle 5, the kick gets 6, and _key moves
        // on to 7.
        int handle = _key;
        int handleKick = _key + 1;

        // Advancing by two moves past both keys of the pair; the overflow reset matches the one in
        // the scan.
        _key += 2;
        if (_key < 0)
        {
            _key = 0; // intオーバーフロー時の処理
        }

        // BGM処理
        BGMSettingParam.Param param = _BGMSettingParam.GetSoundParam(soundName);
        // Both tracks take the loop flag from the same BGM parameters and are routed to the
        // BGM_Main and BGM_Kick mixer groups.
        BGMSetting(handle, info.audioSource, param.mainClip, param.isLoop, "BGM_Main");
        BGMSetting(handleKick, infoKick.audioSource, param.kickClip, param.isLoop, "BGM_Kick");

        // Stored per BGM so that Update can compare the kick track's bass power against it.
        _playingBGMHandles.responseKickPower = param.responseKickPower;
        _playingBGMHandles.tag = soundName;
        _playingBGMHandles.mainHandle = handle;
        _playingBGMHandles.kickHandle = handleKick;

        // 再生
        Play(isKickHasten);
    }

    /// <summary>
    /// 共通SE（同じ名前で複数個存在）なSEを再生させる
    /// </summary>
    /// <param name="soundName">サウンドの名前</param>
    /// <returns>AudioSourceのハンドル</returns>
    public SEHandle Play(CommonSETagEnum.CommonSETag soundName)
    {
        // キャッシュリストに登録から参照が可能かどうか
        if (_cacheCommonSEList.ContainsKey(soundName))
        {
            // 清浄かどうかをチェックする
            List<int> cacheList = _cacheCommonSEList[soundName];
            // The pool is scanned oldest first, so the least recently started idle source is the
            // one reused. The list is changed inside the loop only right before a return, which
            // ends the enumeration.
            foreach (int n in cacheList)
            {
                // The handle is expected to still be in _audioSourceList, since Stop(ref int)
                // removes pool entries together with their dictionary entries.
                AudioInfo tmpAudioInfo = _audioSourceList[n];
                // A cached source is reused only if it has finished playing, is not fading out and
                // is not user-paused. A user-paused SE keeps its handle until resumed or stopped.
                if (tmpAudioInfo.audioSource != null && !tmpAudioInfo.audioSource.isPlaying && !tmpAudioInfo.isPause && !_fadeOutList.Exists(v => v.targetHandle == n))
                {
                    // 再生終了してるのでキャッシュリストの順番を入れ替えて返す
                    cacheList.Remove(n);
                    // Moving the handle to the end keeps the list ordered from least to most
                    // recently started.
                    cacheList.Add(n);

                    SEHandle seHandle1 = new SEHandle();
                    seHandle1.handle = n;

                    Play(n);
                    return seHandle1;
                }
            }

            // 最大数を超えているか
            int maxSoundNum = _CommonSESettingParam.GetSoundParam(soundName).maxSoundNum;
            // At the limit the oldest handle is restarted even if it is still playing. Example:
            // maxSoundNum 3 and pool [4, 7, 9] all busy restarts 4 and leaves [7, 9, 4]. A
            // maxSoundNum of 0 or less means no limit.
            if (maxSoundNum > 0 && cacheList.Count >= maxSoundNum)
            {
                int oldHandle = cacheList[0];
                cacheList.RemoveAt(0);
                cacheList.Add(oldHandle);

                SEHandle seHandle2 = new SEHandle();
                seHandle2.handle = oldHandle;

                Play(oldHandle);
                return seHandle2;
            }

        }
        else
        {
            // 新規にキャッシュリストに登録する
            _cacheCommonSEList.Add(soundName, new List<int>());
        }

        // キーに空きがない場合は無為に処理に入らない
        int keyBase = _key;
        // Single-key scan: _key advances past keys in use and wraps to 0, and the method returns
        // null if it gets back to the starting key.
        while (true)
        {
            if (_audioSourceList.ContainsKey(_key))
            {
                _key++;
                if (_key < 0)
                {
                    _key = 0; // Intのオーバーフロー時の処理
                }

                // 空き無しの場合は終了
                if (keyBase == _key)
                {
                    return null;
                }

                continue;
            }

            break;
        }

        // キー割り振り
        AudioInfo info = new AudioInfo();
        info.audioSource = this._audioSourceHolder.AddComponent<AudioSource>();
        _audioSourceList.Add(_key, info);
        // The new handle goes to the end of the pool as the most recently started.
        _cacheCommonSEList[soundName].Add(_key);

        int handle = _key;

        _key++;
        if (_key < 0)
        {
            _key = 0; // intオーバーフロー時の処理
        }

        // パラメータから値を設定
        CommonSESettingParam.Param param = _CommonSESettingParam.GetSoundParam(soundName);
        // Clip, volume, pitch, pan and loop come straight from the common SE setting for this tag.
        info.audioSource.clip = param.clip;
        info.audioSource.volume = param.volume;
        info.audioSource.pitch = param.pitch;
        info.audioSource.panStereo = param.pan;
        info.audioSource.loop = param.isLoop;

        // These flags let Stop(ref int) find this handle in _cacheCommonSEList when it is
        // released.
        info.isSE = true;
        info.isCommon = true;
        info.isSystem = param.isSystem;
        info.commonTag = soundName;

        // A seType of 0 picks SE_Duck or SE_Main according to isDuck; any other type uses the name
        // from _CommonSETypeToAudioGroupName. The first matching mixer group is used.
        SetAudioMixer(handle, _mixer.FindMatchingGroups(param.seType == 0 ? param.isDuck ? "SE_Duck" : "SE_Main" : _CommonSETypeToAudioGroupName[param.seType])[0]);

        SEHandle retSEHandle = new SEHandle();
        retSEHandle.handle = handle;

        // 再生
        Play(handle);
        return retSEHandle;

    }

    /// <summary>
    /// SEを再生させる
    /// </summary>
    /// <param name="soundName">サウンドの名前</param>
    /// <param name="targetObject">AudioSourceを付けるゲームオブジェクト</param>
    /// <returns>AudioSourceのハンドル</returns>
    public SEHandle Play(SETagEnum.SETag soundName, GameObject targetObject = null)
    {
        // Without a loaded skin there is no SESettingParam, so nothing plays and callers get null.
        if (!_isLoadedSkin)
        {
            return null;
        }

        // キャッシュリストに登録から参照が可能かどうか
        if (_cacheSEList.ContainsKey(soundName))
        {
            // 清浄かどうかをチェックする
            List<int> cacheList = _cacheSEList[soundName];
            SEHandle retSEHandle = null;
            // Reuse needs an idle, unpaused source on the same GameObject: the holder when
            // targetObject is null, otherwise the target itself.
            foreach (int n in cacheList)
            {
                AudioInfo tmpAudioInfo = _audioSourceList[n];
                if (tmpAudioInfo.audioSource != null && !tmpAudioInfo.audioSource.isPlaying && !tmpAudioInfo.isPause)
                {
                    // 再生終了してるのでキャッシュリストの順番を入れ替えて返す
                    // 渡された引数が設定されていた場合は同じゲームオブジェクトのAudioSourceかチェックする
                    if ((targetObject == null && _audioSourceHolder == tmpAudioInfo.audioSource.gameObject) ||
                        (targetObject != null && targetObject == tmpAudioInfo.audioSource.gameObject))
                    {
                        SEHandle tmpHandle = new SEHandle();
                        tmpHandle.handle = n;

                        // The pan follows the target's horizontal position in the character
                        // camera's view; if that camera is not found, the previous pan is kept.
                        tmpAudioInfo.isMovePan = targetObject != null;
                        if (tmpAudioInfo.isMovePan == true)
                        {
                            Camera cameraTmp = BellaZaSet.Instance.FindCamera(BellaZaSet.CameraLabel.CHARA);
                            if (cameraTmp != null)
                            {
                                Panning(tmpAudioInfo.audioSource, targetObject.transform.position, cameraTmp);
                            }
                        }

                        retSEHandle = tmpHandle;
                        break;
                    }
                }
            }

            // The list is changed only after the loop, because the foreach above is still
            // enumerating it when a match is found.
            if (retSEHandle != null)
            {
                cacheList.Remove(retSEHandle.handle);
                cacheList.Add(retSEHandle.handle);

                Play(retSEHandle.handle);
                return retSEHandle;
            }

            // 最大数を超えているか
            int maxSoundNum = _SESettingParam.GetSoundParam(soundName).maxSoundNum;
            // Over the limit, the oldest handle is taken off the front. If it sits on the wanted
            // GameObject it goes back to the end and restarts; otherwise it is stopped and
            // destroyed, and the new source created below takes its place in the count.
            if (maxSoundNum > 0 && cacheList.Count >= maxSoundNum)
            {
                int oldHandle = cacheList[0];
                AudioInfo tmpAudioInfo = _audioSourceList[oldHandle];
                SEHandle oldSEHandle = new SEHandle();
                oldSEHandle.handle = oldHandle;

                cacheList.RemoveAt(0);

                // 渡された引数が設定されていた場合は同じゲームオブジェクトのAudioSourceかチェックする
                if ((targetObject == null && _audioSourceHolder == tmpAudioInfo.audioSource.gameObject) ||
                    (targetObject != null && targetObject == tmpAudioInfo.audioSource.gameObject))
                {
                    cacheList.Add(oldHandle);
                    tmpAudioInfo.isMovePan = targetObject != null;
                    if (tmpAudioInfo.isMovePan == true)
                    {
                        Camera cameraTmp = BellaZaSet.Instance.FindCamera(BellaZaSet.CameraLabel.CHARA);
                        if (cameraTmp != null)
                        {
                            Panning(tmpAudioInfo.audioSource, targetObject.transform.position, cameraTmp);
                        }
                    }

                    // 再生
                    Play(oldHandle);
                    return oldSEHandle;
                }
                else
                {
                    // 止めて、他の新規生成に渡す
                    Stop(ref oldSEHandle);
                }

            }

        }
        else
        {
            // 新規にキャッシュリストに登録する
            _cacheSEList.Add(soundName, new List<int>());
        }

        // キーに空きがない場合は無為に処理に入らない
        int keyBase = _key;
        // The same single-key scan as for common SEs; it returns null when no key is free.
        while (true)
        {
            if (_audioSourceList.ContainsKey(_key))
            {
                _key++;
                if (_key < 0)
                {
                    _key = 0; // Intのオーバーフロー時の処理
                }

                // 空き無しの場合は終了
                if (keyBase == _key)
                {
                    return null;
                }

                continue;
            }

            break;
        }

        // キー割り振り
        AudioInfo info = new AudioInfo();
        // A targetObject gets its own AudioSource component, so the sound goes away with that
        // object; otherwise the shared holder is used.
        if (targetObject == null)
        {
            info.audioSource = this._audioSourceHolder.AddComponent<AudioSource>();
        }
        else
        {
            info.audioSource = targetObject.AddComponent<AudioSource>();
        }
        info.isMovePan = targetObject != null;
        if (info.isMovePan == true)
        {
            Camera cameraTmp = BellaZaSet.Instance.FindCamera(BellaZaSet.CameraLabel.CHARA);
            if (cameraTmp != null)
            {
                Panning(info.audioSource, targetObject.transform.position, cameraTmp);
            }
        }
        // Registered both in the handle table and in the tag's pool; Stop(ref int) undoes both.
        _audioSourceList.Add(_key, info);
        _cacheSEList[soundName].Add(_key);

        int handle = _key;

        _key++;
        if (_key < 0)
        {
            _key = 0; // intオーバーフロー時の処理
        }

        // パラメータから値を設定
        SESettingParam.Param param = _SESettingParam.GetSoundParam(soundName);
        // Clip, volume, pitch, pan and loop come from the skin's SESettingParam for this tag.
        info.audioSource.clip = param.clip;
        info.audioSource.volume = param.volume;
        info.audioSource.pitch = param.pitch;
        info.audioSource.panStereo = param.pan;
        info.audioSource.loop = param.isLoop;

        // isCommon stays false, so Stop(ref int) looks this handle up in _cacheSEList by tag.
        info.isSE = true;
        info.isSystem = param.isSystem;
        info.tag = soundName;

        // Mixer routing follows the same rule as for common SEs, using _SETypeToAudioGroupName.
        SetAudioMixer(handle, _mixer.FindMatchingGroups(param.seType == 0 ? param.isDuck ? "SE_Duck" : "SE_Main" : _SETypeToAudioGroupName[param.seType])[0]);

        SEHandle retsEHandle = new SEHandle();
        retsEHandle.handle = handle;

        // 再生
        Play(handle);
        return retsEHandle;
    }

    /// <summary>
    /// <para>BGMを再生させる</para>
    /// <para>BGM[Play]で起動後、キックの早送り設定等をおこなうときに使用する</para>
    /// </summary>
    /// <param name="isKickHasten">キックを早送りするかどうか</param>
    public void Play(bool isKickHasten = false)
    {
        // Restarts both BGM tracks from 0 so that main and kick begin together, and Update then
        // keeps the kick aligned. Both handles must be registered, because the dictionary is
        // indexed directly.
        int mainHandle = _playingBGMHandles.mainHandle;
        int kickHandle = _playingBGMHandles.kickHandle;
        _audioSourceList[mainHandle].audioSource.playOnAwake = false;
        _audioSourceList[mainHandle].audioSource.time = 0f;
        _audioSourceList[mainHandle].isPause = false;
        _audioSourceList[kickHandle].audioSource.playOnAwake = false;
        _audioSourceList[kickHandle].audioSource.time = 0f;
        _audioSourceList[kickHandle].isPause = false;

        // isHasten only changes the offset Update applies when syncing. The kick still starts at 0
        // like the main track and is moved ahead on the next Update that sees the gap.
        _playingBGMHandles.isHasten = isKickHasten;
        _audioSourceList[mainHandle].audioSource.Play();
        _audioSourceList[kickHandle].audioSource.Play();
    }

    /// <summary>
    /// <para>SEを再生させる</para>
    /// </summary>
    /// <param name="handle">AudioSourceのハンドル</param>
    public void Play(SEHandle handle)
    {
        Play(handle.handle);
    }
    
    /// <summary>
    /// SEを再生させる
    /// </summary>
    /// <param name="handle">AudioSourceのハンドル</param>
    private void Play(int handle)
    {
        // Every SE Play path ends here: the source restarts from 0 even if it was already playing,
        // and any user pause is cleared.
        if (!ContainsHandle(handle) || !ExistAudioSource(handle)) { return; }
        
        _audioSourceList[handle].audioSource.playOnAwake = false;
        _audioSourceList[handle].audioSource.time = 0f;
        _audioSourceList[handle].audioSource.Play();
        _audioSourceList[handle].isPause = false;
    }

    /// <summary>
    /// <para>BGMを一時停止させる</para>
    /// <para>一時停止解除はResume()</para>
    /// </summary>
    public void Pause()
    {
        // Pauses the current pair; a handle of -1 fails ContainsHandle, which logs a warning and
        // does nothing else.
        Pause(_playingBGMHandles.mainHandle);
        Pause(_playingBGMHandles.kickHandle);
    }

    /// <summary>
    /// <para>SEを一時停止させる</para>
    /// <para>一時停止解除はResume()</para>
    /// </summary>
    public void Pause(SEHandle handle)
    {
        Pause(handle.handle);
    }

    /// <summary>
    /// <para>全部のサウンドを一時停止させる</para>
    /// <para>一時停止解除はAllResume()</para>
    /// </summary>
    public void AllPause()
    {
        // Pause(int) changes only AudioInfo fields and not the dictionary, so enumerating it
        // directly does not throw.
        foreach (KeyValuePair<int, AudioInfo> kv in _audioSourceList)
        {
            Pause(kv.Key);
        }
    }

    /// <summary>
    /// PCE2 で使われている一時停止コマンド
    /// _isPauseとは別でやっているのでPause()では演出中のサウンドは止まらない
    /// </summary>
    public void SystemAllPause()
    {
        // The list is rebuilt on each call, so it always reflects the latest system pause.
        _suspendPauseList.Clear();
        foreach (KeyValuePair<int, AudioInfo> kv in _audioSourceList)
        {
            int n = kv.Key;

            // Handles that fail are skipped. Sources already flagged
            // isPause are skipped because the player owns their resume. Note that isSystem sources
            // are paused here too, unlike Pause(int).
            if (!ContainsHandle(n) || !ExistAudioSource(n) || _audioSourceList[n].isPause) { continue; }

            // Only the AudioSource is paused and isPause stays false, so Resume and AllResume skip
            // these sources and only SystemAllResume restarts them.
            _audioSourceList[n].audioSource.Pause();
            _suspendPauseList.Add(n);
        }
    }

    /// <summary>
    /// サウンドを一時停止させる
    /// </summary>
    /// <param name="handle">AudioSourceのハンドル</param>
    private void Pause(int handle)
    {
        // Sources that are already paused are skipped, and isSystem sources are never paused by
        // this path.
        if (!ContainsHandle(handle) || !ExistAudioSource(handle) || _audioSourceList[handle].isPause || _audioSourceList[handle].isSystem) { return; }

        _audioSourceList[handle].audioSource.Pause();
        _audioSourceList[handle].isPause = true;
    }

    /// <summary>
    /// <para>BGMの一時停止を再開させる</para>
    /// </summary>
    public void Resume()
    {
        Resume(_playingBGMHandles.mainHandle);
        Resume(_playingBGMHandles.kickHandle);
    }

    /// <summary>
    /// <para>SEの一時停止を再開させる</para>
    /// </summary>
    public void Resume(SEHandle handle)
    {
        Resume(handle.handle);
    }

    /// <summary>
    /// 一時停止している全ての曲を再開させる
    /// </summary>
    public void AllResume()
    {
        // Only sources with isPause set are resumed, so sources paused by SystemAllPause stay
        // paused.
        foreach (KeyValuePair<int, AudioInfo> kv in _audioSourceList)
        {
            Resume(kv.Key);
        }
    }

    /// <summary>
    /// PCE2 で使われている再開コマンド
    /// _isPauseとは別でやっているので演出に干渉しない
    /// </summary>
    public void SystemAllResume()
    {
        // Handles stopped while suspended are skipped by the check below and are dropped when the
        // list is cleared.
        foreach (int handle in _suspendPauseList)
        {
            // Missing handles are skipped.
            if (!ContainsHandle(handle) || !ExistAudioSource(handle)) { continue; }
            _audioSourceList[handle].audioSource.UnPause();
        }

        _suspendPauseList.Clear();
    }

    /// <summary>
    /// サウンドの一時停止を再開させる
    /// </summary>
    /// <param name="handle">AudioSourceのハンドル</param>
    private void Resume(int handle)
    {
        // A source not flagged isPause is left alone, so this never undoes a system-level pause.
        if (!ContainsHandle(handle) || !ExistAudioSource(handle) || !_audioSourceList[handle].isPause) { return; }

        _audioSourceList[handle].audioSource.UnPause();
        _audioSourceList[handle].isPause = false;
    }

    /// <summary>
    /// 再生しているサウンドを停止する
    /// </summary>
    public void Stop()
    {
        // Passing the struct fields by ref makes Stop(ref int) set both stored handles to -1,
        // after which IsPlayingBGM returns false.
        Stop(ref _playingBGMHandles.mainHandle);
        Stop(ref _playingBGMHandles.kickHandle);
    }

    /// <summary>
    /// 再生しているサウンドを停止する
    /// </summary>
    public void Stop(ref SEHandle handle)
    {
        // handle.handle is set to -1 through the ref, and every other holder of the same SEHandle
        // object sees the change.
        Stop(ref handle.handle);
    }

    /// <summary>
    /// 全部のサウンドを停止させる
    /// </summary>
    public void AllStop()
    {
        // The keys are copied first because Stop(ref int) removes entries from _audioSourceList
        // while the loop runs.
        List<int> tmpKeys = new List<int>(_audioSourceList.Keys);
        foreach (int n in tmpKeys)
        {
            int tmpHandle = n; // ここでint型データが延長して渡すとキーの値がおかしくなるのでコピーして渡す
            Stop(ref tmpHandle);
        }
    }

    /// <summary>
    /// サウンドを停止して，ハンドルを破棄させる
    /// </summary>
    /// <param name="handle">止めたいハンドル</param>
    private void Stop(ref int handle)
    {
        // An unknown handle still comes back as -1, so callers holding a stale value end up
        // cleared.
        if (!ContainsHandle(handle))
        {
            // SEHandleから呼ばれていた時のことを考慮してハンドルのnull代入をここで行う
            handle = -1;
            return;
        }

        if (ExistAudioSource(handle))
        {
            // Only the component is destroyed and its GameObject stays; on the holder, the other
            // sources keep working.
            Destroy(_audioSourceList[handle].audioSource);
        }

        // キャッシュに含まれるかどうか
        AudioInfo info = _audioSourceList[handle];
        // For SEs the handle is also taken out of its tag's pool, so the pool does not keep the
        // freed key.
        if (info.isSE)
        {
            if (info.isCommon)
            {
                CommonSETagEnum.CommonSETag tag = info.commonTag;
                List<int> tmpList = new List<int>(_cacheCommonSEList[tag]);
                foreach (int n in tmpList)
                {
                    if (n == handle)
                    {
                        _cacheCommonSEList[tag].Remove(handle);
                        break;
                    }
                }
            }
            else
            {
                SETagEnum.SETag tag = info.tag;
                List<int> tmpList = new List<int>(_cacheSEList[tag]);
                foreach (int n in tmpList)
                {
                    if (n == handle)
                    {
                        _cacheSEList[tag].Remove(handle);
                        break;
                    }
                }
            }
        }

        // ハンドルをディクショナリから削除
        _audioSourceList.Remove(handle);

        // フェードイン、アウト中だった場合に終了させる
        // ボリューム変更を行わない
        int tmpHandle = handle;
        // Any fade still registered for the handle is dropped without touching the volume, so
        // Update does not index a removed key.
        FadeState fadeState = _fadeOutList.Find(v => v.targetHandle == tmpHandle);
        if (fadeState != null)
        {
            _fadeOutList.Remove(fadeState);
        }
        fadeState = _fadeInList.Find(v => v.targetHandle == tmpHandle);
        if (fadeState != null)
        {
            _fadeInList.Remove(fadeState);
        }

        // Sets the caller's variable to -1, whether it is a struct field, an SEHandle field or a
        // local copy.
        handle = -1;
    }

    #endregion

    /// <summary>
    /// BGMの音量を変える
    /// </summary>
    public float AllBGMVolume
    {
        get
        {
            float result;
            // The value is passed to and from the mixer unconverted, unlike effect values, which
            // go through SoundUtil.
            _mixer.GetFloat("BGM_Attenuation_Volume", out result);
            return result;
        }
        set
        {
            _mixer.SetFloat("BGM_Attenuation_Volume", value);
        }
    }

    /// <summary>
    /// SEの音量を変える
    /// </summary>
    public float AllSEVolume
    {
        get
        {
            float result;
            _mixer.GetFloat("SE_Attenuation_Volume", out result);
            return result;
        }
        set
        {
            _mixer.SetFloat("SE_Attenuation_Volume", value);
        }
    }

    /// <summary>
    /// Same pattern as AllBGMVolume for the exposed parameter Waka_Attenuation_Volume;
    /// GhostEatVolume and IjikeVolume below do the same for their own names.
    /// </summary>
    public float WakaVolume
    {
        get
        {
            float result;
            _mixer.GetFloat("Waka_Attenuation_Volume", out result);
            return result;
        }
        set
        {
            _mixer.SetFloat("Waka_Attenuation_Volume", value);
        }
    }

    public float GhostEatVolume
    {
        get
        {
            float result;
            _mixer.GetFloat("GhostEat_Attenuation_Volume", out result);
            return result;
        }
        set
        {
            _mixer.SetFloat("GhostEat_Attenuation_Volume", value);
        }
    }

    public float IjikeVolume
    {
        get
        {
            float result;
            _mixer.GetFloat("Ijike_Attenuation_Volume", out result);
            return result;
        }
        set
        {
            _mixer.SetFloat("Ijike_Attenuation_Volume", value);
        }
    }

    /// <summary>
    /// 音質エフェクトを実行する
    /// </summary>
    /// <param name="effectName">エフェクト名</param>
    public void StartEffect(SoundEffectEnum.SoundEffect effectName)
    {
        // パラメータ取得
        SoundEffectSettingParam.Param param = _soundEffectSettingParam.GetSoundParam(effectName);
        // One struct is reused for every mixer value; each dictionary write stores a copy, so
        // later iterations do not change entries already stored.
        EffectParam tmpParam = new EffectParam();
        tmpParam.maxFrame = param.frame;
        // nowFrame counts down from frame. EffectCoroutine decrements it before using it, so a
        // frame count of 10 finishes on the tenth coroutine step.
        tmpParam.nowFrame = tmpParam.maxFrame;
        // パラメータ情報を各音質エフェクトのディクショナリに登録
        foreach (SoundEffectSettingParam.AudioMixerValues values in param.audioMixerValues)
        {
            string name = values.valueName;
            tmpParam.pattern = values.unitConvertPattern;
            // 現在の値の取得
            if (!GetTransitedFloat(name, out tmpParam.baseValue, tmpParam.pattern))
            {
                // ないからエラー出す
                Debug.LogError("AudioMixerにパラメータ:" + name + "が設定されていません");
                // A parameter the mixer does not expose is logged and skipped; the other values of
                // the same effect still start.
                continue;
            }
            // 目的の値を設定
            tmpParam.destinationValue = values.destinationValue;
            // 目的地が現在地からどれだけ離れてるか
            tmpParam.valueDelta = tmpParam.destinationValue - tmpParam.baseValue;
            // カーブ設定
            tmpParam.curve = values.transitionCurve;
            // フレーム数が0の場合はエフェクト付きの場合と違い、一括で処理してしまう
            if (_effects.ContainsKey(name))
            {
                // A frame count of 0 jumps straight to the destination and cancels any transition
                // already running on that parameter; otherwise a running transition is replaced
                // and restarts from the current value.
                if (tmpParam.maxFrame == 0)
                {
                    SetTransitedFloat(name, tmpParam.destinationValue, tmpParam.pattern);
                    _effects.Remove(name);
                }
                else
                {
                    _effects[name] = tmpParam;
                }
            }
            else
            {
                if (tmpParam.maxFrame == 0)
                {
                    SetTransitedFloat(name, tmpParam.destinationValue, tmpParam.pattern);
                }
                else
                {
                    // 既存のものがないので、新規に追加
                    _effects.Add(name, tmpParam);
                }
            }
        }
    }

    /// <summary>
    /// 音質エフェクトの更新を一時停止する
    /// </summary>
    public void PauseUpdateEffect()
    {
        // EffectCoroutine keeps looping but leaves _effects untouched while this is set, so
        // transitions freeze at the last value they applied.
        _isPauseUpdateEffect = true;
    }

    /// <summary>
    /// 音質エフェクトの更新を再開する
    /// 一時停止時に設定された値から再開する
    /// </summary>
    public void ResumeUpdateEffect()
    {
        // The next coroutine step continues each transition from the frame where it stopped.
        _isPauseUpdateEffect = false;
    }

    /// <summary>
    /// BGMを徐々に音を上げながら再生する
    /// </summary>
    /// <param name="fadeFrame">フェードにかかるフレーム数</param>
    public void FadeIn(BGMTagEnum.BGMTag soundName, int fadeFrame)
    {
        // 再生
        Play(soundName);

        // トラックの識別ハンドルを取得
        int handle = _playingBGMHandles.mainHandle;
        // ContainsHandle logs a warning when Play did not leave a registered main handle.
        if (!ContainsHandle(handle) || !ExistAudioSource(handle)) { return; }

        // 対象のAudioSourceの指定
        AudioSource aSource = _audioSourceList[handle].audioSource;

        // フェードステートの登録
        FadeState fState = new FadeState();
        // Only the main track is faded; the kick track plays at its full volume from the start.
        fState.targetHandle = handle;
        fState.fadeFrame = fadeFrame;
        fState.maxFadeFrame = fState.fadeFrame;
        // maxVolume is read before the volume is zeroed, so the ramp ends at the track's volume as
        // it was right after Play.
        fState.maxVolume = aSource.volume;

        // 音量をゼロに設定
        aSource.volume = 0;

        // Example with fadeFrame 4 and maxVolume 1: Update sets 0, 0.25, 0.5 and 0.75, then on the
        // fifth frame restores 1 and removes the state.
        _fadeInList.Add(fState);
    }

    /// <summary>
    /// 共通SEを徐々に音を上げながら再生する
    /// </summary>
    /// <param name="soundName">SE名</param>
    /// <param name="fadeFrame">フェードにかかるフレーム数</param>
    public void FadeIn(CommonSETagEnum.CommonSETag soundName, int fadeFrame)
    {
        // 再生
        int handle = Play(soundName).handle;

        // The same fade-in registration as for BGM, applied to the single common SE source that
        // was just started.
        if (!ContainsHandle(handle) || !ExistAudioSource(handle)) { return; }

        // 対象のAudioSourceの指定
        AudioSource aSource = _audioSourceList[handle].audioSource;

        // フェードステートの登録
        FadeState fState = new FadeState();
        fState.targetHandle = handle;
        fState.fadeFrame = fadeFrame;
        fState.maxFadeFrame = fState.fadeFrame;
        fState.maxVolume = aSource.volume;

        // 音量をゼロに設定
        aSource.volume = 0;

        _fadeInList.Add(fState);
    }

    /// <summary>
    /// SEを徐々に音を上げながら再生する
    /// </summary>
    /// <param name="soundName">SE名</param>
    /// <param name="fadeFrame">フェードにかかるフレーム数</param>
    public void FadeIn(SETagEnum.SETag soundName, int fadeFrame)
    {
        // 再生
        SEHandle seHandle = Play(soundName);
        // Play(SETag) returns null when no skin is loaded or no key is free; -1 then fails the
        // check below and no fade is registered.
        int handle = seHandle != null ? seHandle.handle : -1;

        if (!ContainsHandle(handle) || !ExistAudioSource(handle)) { return; }

        // 対象のAudioSourceの指定
        AudioSource aSource = _audioSourceList[handle].audioSource;

        // フェードステートの登録
        FadeState fState = new FadeState();
        fState.targetHandle = handle;
        fState.fadeFrame = fadeFrame;
        fState.maxFadeFrame = fState.fadeFrame;
        fState.maxVolume = aSource.volume;

        // 音量をゼロに設定
        aSource.volume = 0;

        _fadeInList.Add(fState);
    }

    /// <summary>
    /// <para>再生中のBGMを徐々に音を下げながら停止する</para>
    /// <para>復帰するにはもう一度PlayするかFadeInを呼び出す</para>
    /// </summary>
    /// <param name="fadeFrame">フェードにかかるフレーム数</param>
    public void FadeOut(int fadeFrame)
    {
        // トラックの識別ハンドルを取得
        int handle = _playingBGMHandles.mainHandle;
        // Only the main track fades; the kick track is stopped at once below.
        if (!ContainsHandle(handle) || !ExistAudioSource(handle)) { return; }

        // フェードステートの登録
        FadeState fState = new FadeState();
        fState.targetHandle = handle;
        fState.fadeFrame = fadeFrame;
        fState.maxFadeFrame = fState.fadeFrame;
        fState.maxVolume = _audioSourceList[handle].audioSource.volume;

        // Example with fadeFrame 3 and volume 1: Update sets 1, 2/3 and 1/3, then stops the source
        // on the fourth frame.
        _fadeOutList.Add(fState);

        // BGMタグのキックの方をここで止める（止めたトラックにフェードがかかっていてそのフェードが終わったときにはトラックは止まっている）
        handle = _playingBGMHandles.kickHandle;
        if (ContainsHandle(handle) && ExistAudioSource(handle))
        {
            Stop(ref _playingBGMHandles.kickHandle);
        }

        // Clearing both handles detaches the fading track from _playingBGMHandles: IsPlayingBGM
        // returns false, and a following Play or FadeIn builds a new pair while Update finishes
        // and stops the old main track.
        _playingBGMHandles.mainHandle = -1;
        _playingBGMHandles.kickHandle = -1;
    }

    /// <summary>
    /// SEを徐々に音を下げながら停止する
    /// </summary>
    /// <param name="seHandle">SEのハンドル</param>
    /// <param name="fadeFrame">フェードにかかるフレーム数</param>
    public void FadeOut(ref SEHandle seHandle, int fadeFrame)
    {
        int handle = seHandle.handle;

        // トラックの識別ハンドルを取得
        if (!ContainsHandle(handle) || !ExistAudioSource(handle)) { return; }

        // フェードステートの登録
        FadeState fState = new FadeState();
        fState.targetHandle = handle;
        fState.fadeFrame = fadeFrame;
        fState.maxFadeFrame = fState.fadeFrame;
        fState.maxVolume = _audioSourceList[handle].audioSource.volume;

        _fadeOutList.Add(fState);
        // The caller's handle is cleared at once; the source keeps playing under its old key until
        // Update stops it.
        seHandle.handle = -1;
    }

    /// <summary>
    /// クロスフェードを行う
    /// </summary>
    /// <param name="fadeFrame">フェードにかかるフレーム数</param>
    public void CrossFade(BGMTagEnum.BGMTag soundName, int fadeFrame)
    {
        // Order matters: FadeOut clears the current BGM handles first, so the Play inside FadeIn
        // does not treat the new BGM as a restart of the old one, even when the tag is the same.
        FadeOut(fadeFrame);
        FadeIn(soundName, fadeFrame);
    }

    public void SetDistance(SEHandle handle, float min, float max)
    {
        int tmpHandle = handle.handle;
        // Sets the AudioSource distance range for one SE; an unknown handle logs a warning and
        // changes nothing.
        if (!ContainsHandle(tmpHandle) || !ExistAudioSource(tmpHandle)) { return; }
        _audioSourceList[tmpHandle].audioSource.minDistance = min;
        _audioSourceList[tmpHandle].audioSource.maxDistance = max;
    }

    /// <summary>
    /// AudioListenerのスペクトラム情報を取得する
    /// </summary>
    public float[] GetSpectrumData()
    {
        // Returns the buffer itself, not a copy.
        return _listenerSpectrums;
    }

    public bool IsShouldResponseBass()
    {
        // True only on the frame where the bass flag turns on: it must be set in this Update and
        // clear in the previous one.
        return !_isShouldResponseBassBeforeLoop && _isShouldResponseBass;
    }

    public float GetDeltaFrequency()
    {
        return _deltaFrequency;
    }

    /// <summary>
    /// 今BGMが再生中かどうか
    /// </summary>
    /// <returns></returns>
    public bool IsPlayingBGM()
    {
        // True while the main handle is registered, even if the track is paused or has finished;
        // FadeOut and Stop() make it false by setting the handle to -1.
        return _audioSourceList.ContainsKey(_playingBGMHandles.mainHandle);
    }

    public bool IsContains(SEHandle handle)
    {
        // Checks registration without the warning that ContainsHandle logs.
        return _audioSourceList.ContainsKey(handle.handle);
    }

    #endregion

    #region Private Functions
    /// <summary>
    /// 管理しているサウンドのフェードイン，フェードアウトを行う
    /// </summary>
    void Update()
    {
        #region -- フェードイン --

        // 削除キーリストをクリアしておく
        _deleteKeyList.Clear();

        // フェード処理
        int maxFadeListCount = _fadeInList.Count;
        // The first pass collects fade-ins that have run out of frames, restores their full volume
        // and records their list index.
        for (int i = 0; i < maxFadeListCount; i++)
        {
            FadeState tmpFState = _fadeInList[i];

            // フェードが残りある場合はスキップ
            if (ExistAudioSource(tmpFState.targetHandle) && tmpFState.fadeFrame > 0)
            {
                continue;
            }

            _audioSourceList[tmpFState.targetHandle].audioSource.volume = tmpFState.maxVolume;
            _deleteKeyList.Add(i);
        }

        // 削除リスト部分の削除
        maxFadeListCount = _deleteKeyList.Count;
        // Indices are removed from the highest down, so each RemoveAt leaves the lower recorded
        // indices valid.
        for (int i = maxFadeListCount - 1; i >= 0; i--)
        {
            _fadeInList.RemoveAt(_deleteKeyList[i]);
        }

        // ボリューム設定
        maxFadeListCount = _fadeInList.Count;
        for (int i = 0; i < maxFadeListCount; i++)
        {
            FadeState tmpFState = _fadeInList[i];
            // Volume rises as (1 - fadeFrame / maxFadeFrame) * maxVolume, clamped to 0..1, and
            // fadeFrame is decremented after use.
            _audioSourceList[tmpFState.targetHandle].audioSource.volume = Mathf.Clamp01(((1.0f - ((float)tmpFState.fadeFrame / (float)tmpFState.maxFadeFrame)) * tmpFState.maxVolume));
            tmpFState.fadeFrame--;
        }

        #endregion

        #region -- フェードアウト --

        // 削除キーリストをここでクリアしておく
        _deleteKeyList.Clear();

        // フェード処理
        maxFadeListCount = _fadeOutList.Count;
        // Finished fade-outs are collected by handle rather than by index, because Stop(ref int)
        // removes the FadeState from _fadeOutList itself.
        for (int i = 0; i < maxFadeListCount; i++)
        {
            FadeState tmpFState = _fadeOutList[i];

            // フェードが残りある場合はスキップ
            if (ExistAudioSource(tmpFState.targetHandle) && tmpFState.fadeFrame > 0)
            {
                continue;
            }

            int key = tmpFState.targetHandle;

            _deleteKeyList.Add(key);
        }

        // 削除リスト部分の削除
        maxFadeListCount = _deleteKeyList.Count;
        for (int i = 0; i < maxFadeListCount; i++)
        {
            int handle = _deleteKeyList[i];
            // handle is a local copy, so Stop(ref int) setting it to -1 does not alter
            // _deleteKeyList.
            Stop(ref handle);
        }

        // ボリューム設定
        maxFadeListCount = _fadeOutList.Count;
        for (int i = 0; i < maxFadeListCount; i++)
        {
            FadeState tmpFState = _fadeOutList[i];
            // Volume falls as fadeFrame / maxFadeFrame * maxVolume, clamped to 0..1.
            _audioSourceList[tmpFState.targetHandle].audioSource.volume = Mathf.Clamp01(((float)tmpFState.fadeFrame / (float)tmpFState.maxFadeFrame) * tmpFState.maxVolume);
            tmpFState.fadeFrame--;
        }

        #endregion

        // クリアしておく
        _deleteKeyList.Clear();

        // 実体が入ったままになっているものを削除する
        foreach (KeyValuePair<int, AudioInfo> kv in _audioSourceList)
        {
            // Sources destroyed elsewhere, for example together with a target GameObject, compare
            // equal to null. Their keys are collected first because Stop(ref int) removes entries
            // from the dictionary being enumerated.
            if (kv.Value.audioSource == null)
            {
                _deleteKeyList.Add(kv.Key);
            }
        }

        // 削除リスト部分の削除
        maxFadeListCount = _deleteKeyList.Count;
        for (int i = 0; i < maxFadeListCount; i++)
        {
            int handle = _deleteKeyList[i];
            Stop(ref handle);
        }

        // BGMメインとキックを同期させる
        {
            // ループ時にキックの振り返しが処理に間に合わないケースがあるので対応
            bool looping = false;

            // Drift between main and kick is corrected only when both tracks exist and are
            // playing.
            int mainHandle = _playingBGMHandles.mainHandle;
            int kickHandle = _playingBGMHandles.kickHandle;

            bool isExistKickHandle = _audioSourceList.ContainsKey(kickHandle) && ExistAudioSource(kickHandle);

            if (_audioSourceList.ContainsKey(mainHandle) && ExistAudioSource(mainHandle) &&
                isExistKickHandle)
            {
                AudioSource audioSourceMain = _audioSourceList[mainHandle].audioSource;
                AudioSource audioSourceKick = _audioSourceList[kickHandle].audioSource;
                // With isHasten the kick is expected to run _hastenKickSec ahead, so that offset
                // is subtracted before comparing. Example: main and kick both at 10 s with
                // isHasten gives kickTime 10 s minus six frames, more than one frame behind, so
                // the kick is moved to 10 s plus six frames.
                float offset = _playingBGMHandles.isHasten ? _hastenKickSec : 0;
                float mainTime = audioSourceMain.time;
                float kickTime = audioSourceKick.time - offset;
                // A gap of up to one frame either way is left uncorrected.
                if (mainTime - _oneFrameSec > kickTime ||
                    mainTime + _oneFrameSec < kickTime)
                {
                    if (audioSourceMain.isPlaying && audioSourceKick.isPlaying)
                    {
                        // If the target time passes the end of the kick clip, the kick is not
                        // moved and the frame is flagged as looping, which also skips the bass
                        // measurement below.
                        float kickMainTime = audioSourceMain.time + offset;

                        // キックの時間を減らす処理を行って0秒でとどまってしまうケースは再生が終わっている状態で行わない
                        // Updateが60fpsの周期で行われているので、処理が最大で2フレームはかかってしまう前提
                        looping = kickMainTime > audioSourceKick.clip.length;

                        if (!looping)
                        {
                            audioSourceKick.time = kickMainTime;
                        }
                    }
                }
            }

            // 応答フラグを管理する
            _isShouldResponseBassBeforeLoop = _isShouldResponseBass;
            // The previous frame's flag is saved just before this, so IsShouldResponseBass can
            // detect the rising edge.
            if (isExistKickHandle && !looping)
            {
                // バスの振り方を測る
                _audioSourceList[kickHandle].audioSource.GetSpectrumData(_kickSpectrums, 0, FFTWindow.BlackmanHarris);
                // Bass power is the sum of squared spectrum values over bins whose frequency lies
                // in (40 Hz, 160 Hz].
                float totalPower = 0f; // 一時保存用

                for (int i = 0; i < _kickSpectrums.Length; i++)
                {
                    // Bin i is treated as frequency _deltaFrequency * (i + 1). At 46.875 Hz per
                    // bin, i = 1 (93.75 Hz) and i = 2 (140.625 Hz) are summed, and i = 3 (187.5
                    // Hz) ends the loop.
                    float freq = _deltaFrequency * (i + 1); // このサンプル点の周波数を計算する

                    if (i == 0 || freq <= _subBass)
                        continue; // freq 0 もしくはsubBass以下はスルー

                    if (freq > _bass)
                        break; // バス領域の終わり({ _bass } / _deltaFrequency *Hz/)以上は特定のバスの成分だけみたいので処理を抜ける

                    // バス領域のパワーを足して全体を計算する
                    totalPower += _kickSpectrums[i] * _kickSpectrums[i];
                }

                // responseKickPower was taken from the BGM parameters in Play(BGMTag).
                _isShouldResponseBass = totalPower > _playingBGMHandles.responseKickPower;
            }
            else
            {
                _isShouldResponseBass = false;
            }
        }
    }

    // 渡されたハンドルが含まれているか
    private bool ContainsHandle(int handle)
    {
        // Logs a warning for every missing handle, including -1, so calls made with an idle BGM or
        // a cleared SEHandle show up in the log.
        bool result = _audioSourceList.ContainsKey(handle);

        if (result == false)
        {
            Debug.LogWarning("無効なハンドルです！");
        }

        return result;
    }

    /// <summary>
    /// 渡されたAudioSourceがまだ存在しているか
    /// </summary>
    private bool ExistAudioSource(int handle)
    {
        // The handle must be in _audioSourceList, otherwise the indexer throws
        // KeyNotFoundException; a destroyed component compares equal to null through Unity's
        // overloaded operator.
        return _audioSourceList[handle].audioSource != null;
    }

    /// <summary>
    /// BGM設定を行う
    /// </summary>
    private void BGMSetting(int handle, AudioSource audioSource, AudioClip clip, bool isLoop, string busName)
    {
        // BGM tracks always start at volume 1, pitch 1 and centre pan; only the clip and the loop
        // flag come from the parameters.
        audioSource.clip = clip;
        audioSource.volume = 1f;
        audioSource.pitch = 1f;
        audioSource.panStereo = 0f;
        audioSource.loop = isLoop;

        // FindMatchingGroups returns every group that matches the name and the first one is used;
        // if none matches, indexing [0] throws.
        SetAudioMixer(handle, _mixer.FindMatchingGroups(busName)[0]);
    }

    /// <summary>
    /// キャラのカメラに対して2Dパンニング
    /// </summary>
    private void Panning(AudioSource audioSource, Vector3 position, Camera charaCamera)
    {
        // Maps viewport x from 0..1 to a pan of -1..1; an object at viewport x 0.75 gets a pan of
        // 0.5.
        audioSource.panStereo = (charaCamera.WorldToViewportPoint(position).x - 0.5f) * 2.0f;
    }

    /// <summary>
    /// サウンドエフェクトの更新を行うコルーチン
    /// </summary>
    /// <returns></returns>
    IEnumerator EffectCoroutine()
    {
        // Runs once per frame from OnInitialize until OnFinalize stops it.
        while (true)
        {
            // 一時停止している場合、停止中に登録されたエフェクトは適用されない
            if (_isPauseUpdateEffect)
            {
                yield return null;
                continue;
            }

            // 一回のフレームで開始したエフェクトもあるのでキー情報はここで作る
            List<string> deleteList = new List<string>();
            // The keys are copied because the loop below writes into _effects.
            List<string> nameList = new List<string>(_effects.Keys);

            // AudioMixerパラメータの値を変更
            foreach (string name in nameList)
            {
                EffectParam param = _effects[name];
                // param is a copy of the stored struct, so the decremented value is written back
                // below unless the transition has ended.
                param.nowFrame--;

                if (param.nowFrame <= 0)
                {
                    // On the last step the exact destination value is set and the entry is
                    // removed, so the curve is not evaluated for that step.
                    SetTransitedFloat(name, param.destinationValue, param.pattern);
                    deleteList.Add(name);
                }
                else
                {
                    _effects[name] = param;
                }
            }

            nameList.Clear();

            // 値変更が終わったエフェクトをディクショナリから削除
            foreach (string delete in deleteList)
            {
                _effects.Remove(delete);
            }
            deleteList.Clear();

            // フレーム数の残量に応じて値を決定
            foreach (KeyValuePair<string, EffectParam> effect in _effects)
            {
                // Progress t = 1 - nowFrame / maxFrame is fed to the curve, and the result scales
                // valueDelta on top of baseValue. Example: maxFrame 10, nowFrame 9, a linear
                // curve, base 0 and destination 1 give 0.1.
                SetTransitedFloat(effect.Key, effect.Value.baseValue + effect.Value.valueDelta * effect.Value.curve.Evaluate(1 - (float)effect.Value.nowFrame / (float)effect.Value.maxFrame), effect.Value.pattern);
            }

            yield return null;
        }
    }

    /// <summary>
    /// パターンに応じて変換したfloat値をGetする
    /// </summary>
    /// <param name="name">プロパティの名前</param>
    /// <param name="value">輸入先</param>
    /// <param name="pattern">変換の仕方</param>
    /// <returns></returns>
    private bool GetTransitedFloat(string name, out float value, SoundEffectSettingParam.UnitConvertPattern pattern)
    {
        // Returns false for names the mixer does not expose, and StartEffect then skips them.
        if (!_mixer.GetFloat(name, out value))
        {
            // ミキサーにないので終了
            return false;
        }
        switch (pattern)
        {
            case SoundEffectSettingParam.UnitConvertPattern.NoConvert:
                break;
            // For LinearToDB the mixer holds decibels while the effect works in linear units, so
            // reading converts dB to linear and SetTransitedFloat converts back.
            case SoundEffectSettingParam.UnitConvertPattern.LinearToDB:
                {
                    value = SoundUtil.DBToLinear(value);
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// パターンに応じて変換したfloat値をSetする
    /// </summary>
    /// <param name="name">プロパティの名前</param>
    /// <param name="value">輸入先</param>
    /// <param name="pattern">変換の仕方</param>
    /// <returns></returns>
    private void SetTransitedFloat(string name, float value, SoundEffectSettingParam.UnitConvertPattern pattern)
    {
        switch (pattern)
        {
            case SoundEffectSettingParam.UnitConvertPattern.NoConvert:
                break;
            case SoundEffectSettingParam.UnitConvertPattern.LinearToDB:
                {
                    // Converted back to decibels before it is written to the mixer.
                    value = SoundUtil.LinearToDB(value);
                }
                break;
        }
        _mixer.SetFloat(name, value);
    }

    /// <summary>
    /// AudioSourceにオーディオミキサーグループをセットする
    /// </summary>
    /// <param name="audioMixerGroup">割り当て先のオーディオミキサーグループ</param>
    private void SetAudioMixer(int handle, AudioMixerGroup audioMixerGroup)
    {
        if (!ContainsHandle(handle) || !ExistAudioSource(handle)) { return; }
        // Routes the source's output to the given mixer group; an unknown handle only logs a
        // warning.
        _audioSourceList[handle].audioSource.outputAudioMixerGroup = audioMixerGroup;
    }

    /// <summary>
    /// サウンドのスキン設定
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoadSkin(string skinName)
    {
        // The current skin is unloaded, and its pooled SE sources destroyed, before anything new
        // is requested.
        UnloadSkinSE();

        // Waits a single frame when the previous bundle is not yet marked unloaded; it does not
        // keep waiting until it is.
        if (_skinDefine != null && !_skinDefine.IsUnloaded)
        {
            yield return null;
        }

        // The bundle name is the sound bundle prefix followed by skinName, and only the
        // SESettingParam asset is requested; SkinCallBack receives the result.
        _skinDefine = new LoadAssetDefine(SkinCallBack,
                            AssetBundleConstans.SoundAssetBundleName + skinName,
                            new string[] { "SESettingParam" });

        SingletonMonoBehaviour<ResourcesManager>.Instance.LoadAssetAsync(_skinDefine, false);
    }

    private void SkinCallBack(LoadAssetData def)
    {
        // Replaces the SE settings used by Play(SETag) and FadeIn(SETag), then marks the skin as
        // loaded.
        _SESettingParam = def.GetAsset<SESettingParam>("SESettingParam");

        _isLoadedSkin = true;
    }

    public override void OnInitialize()
    {
        // Sets up all state in order: resources first, then the tables, the holder object, the
        // spectrum values and the effect coroutine. Every other method assumes this has run.
        _skinDefine = null;

        _BGMSettingParam = Resources.Load<BGMSettingParam>("BGMSettingParam");
        _CommonSESettingParam = Resources.Load<CommonSESettingParam>("CommonSESettingParam");
        _SESettingParam = null;
        _soundEffectSettingParam = Resources.Load<SoundEffectSettingParam>("SoundEffectSettingParam");
        // Every volume property, effect and mixer-group routing goes through this mixer.
        _mixer = Resources.Load<AudioMixer>("AudioMixer");
        _key = 0;

        _playingBGMHandles = new PlayingBGM();
        // -1 marks that no BGM is playing.
        _playingBGMHandles.mainHandle = -1;
        _playingBGMHandles.kickHandle = -1;
        _audioSourceList = new Dictionary<int, AudioInfo>();
        _cacheSEList = new Dictionary<SETagEnum.SETag, List<int>>();
        _cacheCommonSEList = new Dictionary<CommonSETagEnum.CommonSETag, List<int>>();

        // Parented under this manager, so the sources move with it and are destroyed along with
        // it.
        _audioSourceHolder = new GameObject();
        _audioSourceHolder.name = "AudioSourceHolder";
        _audioSourceHolder.transform.parent = transform;

        _fadeInList = new List<FadeState>();
        _fadeOutList = new List<FadeState>();
        _suspendPauseList = new List<int>();
        _deleteKeyList = new List<int>();

        // Uses the audio output rate as it is when initialization runs.
        _deltaFrequency = (float)AudioSettings.outputSampleRate / (float)_samplingRate;

        _isPauseUpdateEffect = false;
        _effects = new Dictionary<string, EffectParam>();
        // Started here and kept running for the life of the manager.
        _effectCoroutine = StartCoroutine(EffectCoroutine());

        _isLoadedSkin = false;

        _listenerSpectrums = new float[_samplingRate];
        _kickSpectrums = new float[_samplingRate];
        _isShouldResponseBass = false;
        _isShouldResponseBassBeforeLoop = false;
    }


    // シーンマネージャから呼ばれる前提のため1回も呼ばれない可能性があるので使用しない
    public override void OnFinalize()
    {
        // Fade lists and effects are cleared before AllStop, so no fade or transition runs against
        // handles being removed.
        _fadeOutList.Clear();
        _fadeInList.Clear();

        if (_effectCoroutine != null)
        {
            StopCoroutine(_effectCoroutine);
            _effectCoroutine = null;
        }
        _effects.Clear();

        // AllStop destroys every AudioSource component and empties the handle table before the
        // holder object is destroyed.
        AllStop();
        Destroy(_audioSourceHolder);

        if (_BGMSettingParam != null)
        {
            // Assets loaded through Resources are released one by one.
            Resources.UnloadAsset(_BGMSettingParam);
        }
        _BGMSettingParam = null;

        if (_CommonSESettingParam != null)
        {
            Resources.UnloadAsset(_CommonSESettingParam);
        }
        _CommonSESettingParam = null;

        if (_soundEffectSettingParam != null)
        {
            Resources.UnloadAsset(_soundEffectSettingParam);
        }
        _soundEffectSettingParam = null;

        if (_mixer != null)
        {
            Resources.UnloadAsset(_mixer);
        }
        _mixer = null;

        // The skin references are only cleared here.
        _SESettingParam = null;
        _skinDefine = null;
    }

    #endregion
}
