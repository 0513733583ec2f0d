/*
 * Chooses and prepares the data for two kinds of serial-eat sequence on a ghost train. The normal
 * kind picks a camera setup from the direction between the train's two highest-index ghost
 * entries. The special kind picks working data, swing data and a Z angle, then precomputes a
 * flight target for every ghost. Both use the game timer's current value as a pseudo-random index,
 * with used tables so picks do not repeat until a group runs out and is reset. A caller starts
 * with StartNormalSerialEat or StartSpSerialEat, reads results through the getters, and calls the
 * matching End method, which clears the train and State.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PCE2;

public class SerialEatUtil {
    // 処理用
    private TrainObject _trainObj;
    /// <summary>
    /// The jump-up, working, landing and swing data are picked in StartSpSerialEat, and _cameraData
    /// in StartNormalSerialEat. The End methods do not clear them, so the plain getters keep
    /// returning the last pick.
    /// </summary>
    private SerialEatJumpUpData _pacmanJumpUpData;
    private SerialEatJumpUpData _ghostJumpUpData;
    private SerialEatWorkingData _workingData;
    private SerialEatLandingData _landingData;
    private SerialEatCameraData2 _cameraData;
    private SerialEatGhostSwingParam _swingData;
    /// <summary>
    /// Set by CheckReverseX on every special start, from the majority side of three sampled train
    /// members compared with the working data's pacman side.
    /// </summary>
    private bool _isReverseParamX;

    /// <summary>
    /// One entry per train slot, filled by StoreFlyEndPos and indexed by the ghost's train index.
    /// Slots holding no kSerialEat3DSp ghost keep _isValid false and zero vectors.
    /// </summary>
    public class GhostPos {
        public Vector3 _pos;
        /// <summary>
        /// Offset of the final target from the plain path point, covering the spiral or zigzag
        /// offset plus the seed jitter.
        /// </summary>
        public Vector3 _diffVec;
        /// <summary>
        /// The warp type is stored on the earlier of two consecutive special ghosts and describes
        /// the step from it to the next one. The last ghost's entry stays NONE.
        /// </summary>
        public WarpType _warpType;
        public bool _isValid;

        public enum WarpType {
            NONE,        // なし
            SIDE_WARP,   // 横ワープ
            UPDOWN_WARP, // 縦ワープ
        }

        public GhostPos() {
            _pos = Vector3.zero;
            _diffVec = Vector3.zero;
            _warpType = WarpType.NONE;
            _isValid = false;
        }
    }
    /// <summary>
    /// Normal start stores the first and last kSerialEat3D ghost positions here. StoreFlyEndPos
    /// overwrites them with the start and end of the flight path.
    /// </summary>
    Vector3 _firstPos = Vector3.zero;
    Vector3 _endPos = Vector3.zero;
    /// <summary>
    /// In both scans the index loop ascends, so _lastGhostIndex ends up as the lowest matching
    /// index and _firstGhostIndex as the highest. Both hold -1 until a scan finds a ghost.
    /// </summary>
    private int _firstGhostIndex = -1;
    private int _lastGhostIndex = -1;

    /// <summary>
    /// Tracks which camera ids of one camera group have already been chosen, so the group's cameras
    /// rotate before any repeats.
    /// </summary>
    private class UsedCameraParam {
        public int _usedNum;
        /// <summary>
        /// Sized to the number of enabled cameras in the group, with -1 marking a free slot.
        /// _usedNum counts the filled slots from the front.
        /// </summary>
        public int[] _isUsedIdTbl;

        public UsedCameraParam(int num) {
            _isUsedIdTbl = new int[num];
            Reset();
        }

        public void Reset() {
            _usedNum = 0;
            for (int i = 0; i < _isUsedIdTbl.Length; ++i) {
                _isUsedIdTbl[i] = -1;
            }
        }
    }
    /// <summary>
    /// Indexed by (int)CameraGroup and sized from the enum's value count, so the enum values must
    /// run 0 to n-1 with no gaps.
    /// </summary>
    private UsedCameraParam[] _usedCameraTbl;

    /// <summary>
    /// Each entry pairs a count with two working-data ids. Odd-numbered special sequences return
    /// _id1 and even ones _id2, and _count is matched against GetSpCount. The table is static, so
    /// the constructor's _index writes are shared by every instance.
    /// </summary>
    public static readonly SpId[] _spIdTbl =
    {
        new SpId(1, 102, 101),
        new SpId(1, 132, 131),
        new SpId(1, 134, 133),
        new SpId(3, 122, 121),
        new SpId(3, 142, 141),
        new SpId(5, 112, 111),
        new SpId(5, 114, 113),
    };
    
    /// <summary>
    /// Used when the count is exactly 7. Its entries are matched to _spIdTbl by id pair only,
    /// because their counts differ, and candidates come out in this table's order.
    /// </summary>
    public static readonly SpId[] _spIdTbl7 =
    {
        new SpId(7, 102, 101),
        new SpId(7, 122, 121),
        new SpId(7, 132, 131),
        new SpId(7, 134, 133),
        new SpId(7, 142, 141),
    };
    
    /// <summary>
    /// Ids drawn directly, with no odd/even pairing, when the adventure course's rule is TIME.
    /// </summary>
    public static readonly int[] _spIdTaTbl =
    {
        101, 131, 111, 121, 122, 133, 141, 142,
    };
    /// <summary>
    /// Ids drawn when the adventure area id is 7 and the score reaches the threshold in
    /// GetWorkingId. Picks made by the other paths in that area are marked here too, so this draw
    /// avoids them.
    /// </summary>
    public static readonly int[] _spIdArea6Tbl = 
    {
        102, 132, 112, 114, 122, 134, 142,
    };


    public SerialEatUtil() {
        State = SerialEatState.None;
        _ghostPosList = new List<GhostPos>();

        SerialEatSettingParam param = SingletonMonoBehaviour<Framework>.Instance.GetSerialEatSettingParam();

        {
            // カメラが使われたかのカウントを行なうテーブル確保
            int num = System.Enum.GetValues(typeof(SerialEatCameraData2.CameraGroup)).Length;
            // For each camera group, count the enabled camera entries in that group. For example,
            // three enabled entries in group 0 give _usedCameraTbl[0] three slots.
            _usedCameraTbl = new UsedCameraParam[num];
            for (int a = 0; a < num; ++a) {
                int countends = 0;
                for (int p = 0; p < param.GetCameraDataNum(); ++p) {
                    SerialEatCameraData2 cameraData = param.GetCameraData(p);
                    if (cameraData._isUse && cameraData._cameraGroup == (SerialEatCameraData2.CameraGroup)a) {
                        countends++;
                    }
                }
                _usedCameraTbl[a] = new UsedCameraParam(countends);
            }
        }

        // 前回使った数とIDを記録しておくワーク
        _usedOddSpIndex = new UsedSpIndex(_spIdTbl.Length);
        // The odd and even trackers both cover _spIdTbl, with one flag per table position.
        _usedEvenSpIndex = new UsedSpIndex(_spIdTbl.Length);
        _usedTaSpIndex = new UsedSpIndex(_spIdTaTbl.Length);
        _usedArea6SpIndex = new UsedSpIndex(_spIdArea6Tbl.Length);

        // _index lets a candidate copied into _useSpIdTbl point back to its slot in the used
        // trackers.
        for (int i = 0; i < _spIdTbl.Length; i++) {
            _spIdTbl[i]._index = i;
        }

        // Seven slots are enough, because each candidate list takes every _spIdTbl entry at most
        // once.
        _useSpIdTbl = new SpId[_spIdTbl.Length];
    }

    /// <summary>
    /// Flags for one table's positions plus a running count. Every line that sets a flag also
    /// increments _num, so _num is never below the number of set flags.
    /// </summary>
    private class UsedSpIndex {
        public int _num;
        public bool[] _used;

        public UsedSpIndex(int num) {
            _used = new bool[num];
            Reset();
        }

        public void Reset() {
            _num = 0;
            for (int i = 0; i < _used.Length; ++i) {
                _used[i] = false;
            }
        }
    }
    private UsedSpIndex _usedOddSpIndex;
    private UsedSpIndex _usedEvenSpIndex;
    private UsedSpIndex _usedTaSpIndex;
    private UsedSpIndex _usedArea6SpIndex;

    /// <summary>
    /// The number of special sequences started. It is incremented before GetWorkingId runs, so the
    /// first call sees 1 and takes the odd branch. Its parity picks odd or even lists, and the
    /// value 15 forces a reset of the trackers.
    /// </summary>
    private int _spCount = 0;
    /// <summary>
    /// The _spIdTbl position of the latest odd pick. Outside the single-remaining case, the next
    /// even list skips that position, so an even sequence does not reuse the pair just used.
    /// </summary>
    private int _lastSpIdIndex = 0;

    /// <summary>
    /// _count is compared with GetSpCount. _id1 serves odd sequences and _id2 even ones.
    /// </summary>
    public class SpId {
        public int _count;
        public int _id1;
        public int _id2;

        public int _index;

        public SpId(int count, int id1, int id2) {
            _count = count;
            _id1 = id1;
            _id2 = id2;
            _index = 0;
        }

        /// <summary>
        /// Compares the two ids only, ignoring _count and _index.
        /// </summary>
        public bool IsEqualId(SpId s) {
            return s._id1 == _id1 && s._id2 == _id2;
        }
    }
    private SpId[] _useSpIdTbl;
    private int _useSpIdNum;
    private int _lastIndex = 0;

    /// <summary>
    /// Rebuilt by every StoreFlyEndPos call and left in place after the sequence ends.
    /// </summary>
    private List<GhostPos> _ghostPosList;
    /// <summary>
    /// Summed length of the flight segments between consecutive special ghosts, leaving out the
    /// segments flagged as warps.
    /// </summary>
    float _distance = 0.0f;

    public SerialEatJumpUpData GetCurPacmanJumpUpData() { return _pacmanJumpUpData; }
    public SerialEatJumpUpData GetCurGhostJumpUpData() { return _ghostJumpUpData; }
    public SerialEatWorkingData GetCurWorkingData() { return _workingData; }
    /// <summary>
    /// Returns -1 when no data has been picked or no sequence is running.
    /// </summary>
    public int GetCurWorkingDataId() { return (_workingData != null && _trainObj != null) ? _workingData._id : -1; }
    public SerialEatLandingData GetCurLandingData() { return _landingData; }
    public SerialEatCameraData2 GetCurCameraData() { return _cameraData; }
    public int GetCurCameraDataId() { return (_cameraData != null && _trainObj != null) ? _cameraData._id : -1; }
    public SerialEatGhostSwingParam GetCurSwingData() { return _swingData; }
    public bool IsReverseDataX() { return _isReverseParamX; }

    /// <summary>
    /// Counts the train members in kSerialEat3DSp state when isSp is true, or in kSerialEat3D state
    /// otherwise. Entries that are not GhostCharacterBase count as null and are skipped.
    /// </summary>
    protected int GetTrainGhostNum(bool isSp) {
        GhostState trainState = isSp ? GhostState.kSerialEat3DSp : GhostState.kSerialEat3D;
        TrainController trainController = _trainObj.GetTrainController();
        int num = trainController.GetGameObjectNum();
        int count = 0;
        for (int i = 0; i < num; i++) {
            GhostCharacterBase chara = trainController.GetGameObject(i) as GhostCharacterBase;
            if (chara != null && chara.CurrState == trainState) {
                count++;
            }
        }
        return count;
    }

    private float _ghostAngleZ;

    private int _ghostMaxNum;
    private int _ghostRemainNum;

    public int GetTrainGhostMaxNum() { return _ghostMaxNum; }

    public int GetTrainRemainNum() { return _ghostRemainNum; }
    public void SetTrainRemainNum(int num) { _ghostRemainNum = num; }

    /// <summary>
    /// Only the upper bound is checked, so index must be non-negative. Returns null past the end.
    /// </summary>
    public GhostPos GetGhostPosParam(int index) {
        if (index < _ghostPosList.Count) {
            return _ghostPosList[index];
        }
        return null;
    }
    /// <summary>
    /// The same bound rule applies, returning Vector3.zero past the end. The position of an invalid
    /// slot is also zero.
    /// </summary>
    public Vector3 GetGhostPos(int index) {
        if (index < _ghostPosList.Count) {
            return _ghostPosList[index]._pos;
        }
        return Vector3.zero;
    }

    public int GetGhostPosCount() { return _ghostPosList.Count; }

    public Vector3 GetFirstPos() {
        return _firstPos;
    }
    public Vector3 GetEndPos() {
        return _endPos;
    }
    public float GetDistance() { return _distance; }
    
    // 位置をばらけるパターン
    Vector3 GetPositionGap(GhostCharacterBase ghost, float ghostSpread) {
        // Derives a fixed jitter from the ghost's RandomSeed, so the same ghost always gets the
        // same offset. ghostSpread must be at least 0.01 so iRange is non-zero. With spread 0.5
        // and seed 0.37: iRange is 50 and offset 0.25, x is 37%50 × 0.01 − 0.25 = 0.12, y is 74%50
        // × 0.01 − 0.25 = −0.01, and z is 111%50 × 0.01 − 0.25 = −0.14.
        int iRange = (int)(ghostSpread * 100.0f);

        float seedValue = (ghost.RandomSeed < 0.0f) ? -ghost.RandomSeed : ghost.RandomSeed;
        float offset = ghostSpread * 0.5f;

        // ランダム位置に配置
        int val1 = (int)(seedValue * 100) % iRange;
        // Each component lands between −offset and offset − 0.01, since the remainders run from 0
        // to iRange − 1.
        int val2 = (int)(seedValue * 200) % iRange;
        int val3 = (int)(seedValue * 300) % iRange;
        Vector3 pos = Vector3.zero;
        pos.x = val1 * 0.01f - offset;
        pos.y = val2 * 0.01f - offset;
        pos.z = val3 * 0.01f - offset;

        return pos;
    }

    public int GetFirstGhostIndex() { return _firstGhostIndex; }
    public int GetLastGhostIndex() { return _lastGhostIndex; }

    /// <summary>
    /// Returns null when the train has no controller or the entry is not a ghost. _trainObj must be
    /// set, so call it only during a sequence.
    /// </summary>
    public GhostCharacterBase GetGhostCharacter(int index) {
        GhostCharacterBase character = null;
        TrainController trainController = _trainObj.GetTrainController();
        if (trainController != null) {
            character = trainController.GetGameObject(index) as GhostCharacterBase;
        }
        return character;
    }

    private int GetSpCount() {
        // Rounds _spCount down to an odd number: 1 and 2 give 1, 3 and 4 give 3, and 7 and 8 give
        // 7. Each even sequence therefore uses the count of the odd one before it.
        int count = ((_spCount - 1) / 2) * 2 + 1;
        return count;
    }

    /// <summary>
    /// Rebuilds _useSpIdTbl with even-sequence candidates that are unused in the even tracker. For
    /// count 7 the candidates are the _spIdTbl7 pairs, and when one entry is left it is taken
    /// alone. Otherwise the candidates are entries whose _count equals count, or all entries from 9
    /// up. Both of the list cases skip _lastSpIdIndex.
    /// </summary>
    private void GetEvenSpIdList(int count) {
        for (int i = 0; i < _useSpIdTbl.Length; i++) {
            _useSpIdTbl[i] = null;
        }
        _useSpIdNum = 0;

        // For example, with count 1 and _lastSpIdIndex 1, the candidates are entries 0 and 2 if
        // they are still unused.
        if (count == 7) {
            foreach (SpId spcopy in _spIdTbl7) {
                for (int n = 0; n < _spIdTbl.Length; ++n) {
                    if (n == _lastSpIdIndex) {
                        // 前回使ったやつは次に使わない
                        continue;
                    }
                    if (_usedEvenSpIndex._used[n]) {
                        continue;
                    }

                    if (spcopy.IsEqualId(_spIdTbl[n])) {
                        _useSpIdTbl[_useSpIdNum] = _spIdTbl[n];
                        ++_useSpIdNum;
                        break;
                    }
                }
            }
        }
        else if (_spIdTbl.Length - _usedEvenSpIndex._num == 1) {
            // 残ったやつは確実に使うから
            for (int n = 0; n < _spIdTbl.Length; ++n) {
                // The single leftover entry is taken even when it matches _lastSpIdIndex or has a
                // different count.
                SpId spId = _spIdTbl[n];

                if (_usedEvenSpIndex._used[n]) {
                    continue;
                }

                _useSpIdTbl[_useSpIdNum] = spId;
                ++_useSpIdNum;
                break;
            }
        }
        else {
            // From count 9 up, every unused entry except the last odd pick qualifies, whatever its
            // _count.
            for (int i = 0; i < _spIdTbl.Length; i++) {
                if (i == _lastSpIdIndex) {
                    // 前回使ったやつは次に使わない
                    continue;
                }

                SpId spId = _spIdTbl[i];
                if (count >= 9 || spId._count == count) {
                    if (!_usedEvenSpIndex._used[i]) {
                        _useSpIdTbl[_useSpIdNum] = spId;
                        ++_useSpIdNum;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Works the same way as GetEvenSpIdList but checks the odd tracker and does not skip
    /// _lastSpIdIndex.
    /// </summary>
    private void GetOddSpIdList(int count) {
        for (int i = 0; i < _useSpIdTbl.Length; i++) {
            _useSpIdTbl[i] = null;
        }
        _useSpIdNum = 0;

        // Keeps the _spIdTbl7 order, taking for each pair the first unused _spIdTbl entry with
        // equal ids.
        if (count == 7) {
            foreach (SpId spcopy in _spIdTbl7) {
                for (int n = 0; n < _spIdTbl.Length; ++n) {
                    if (_usedOddSpIndex._used[n]) {
                        continue;
                    }

                    if (spcopy.IsEqualId(_spIdTbl[n])) {
                        _useSpIdTbl[_useSpIdNum] = _spIdTbl[n];
                        ++_useSpIdNum;
                        break;
                    }
                }
            }
        }
        else if (_spIdTbl.Length - _usedOddSpIndex._num == 1) {
            // 残ったやつは確実に使うから
            for (int n = 0; n < _spIdTbl.Length; ++n) {
                // The one entry the odd tracker has not marked is taken, whatever its count.
                SpId spId = _spIdTbl[n];

                if (_usedOddSpIndex._used[n]) {
                    continue;
                }

                _useSpIdTbl[_useSpIdNum] = spId;
                ++_useSpIdNum;
                break;
            }
        }
        else {
            // For count 1, 3 or 5 this keeps entries with that _count, and from 9 up it keeps all
            // unused entries.
            for (int i = 0; i < _spIdTbl.Length; i++) {
                SpId spId = _spIdTbl[i];
                if (count >= 9 || spId._count == count) {
                    if (!_usedOddSpIndex._used[i]) {
                        _useSpIdTbl[_useSpIdNum] = spId;
                        ++_useSpIdNum;
                    }
                }
            }
        }
    }

    private int GetWorkingId() {
        // アドベンチャーの海最終面のセリフイート
        if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.ADVENTURE) {
            // Returns a working-data id in priority order. Adventure area 7 at or above the score
            // threshold draws from _spIdArea6Tbl. Otherwise a TIME-rule adventure course draws
            // from _spIdTaTbl. Everything else alternates odd and even draws from _spIdTbl.
            int courceId = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCourceId();
            GameTuningParam tuningParam = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
            GameTuningParamCource resource = tuningParam.GetTuningParamCource(courceId);

            if (resource.advAreaId == 7) {
                GamePlayInfo game = GameFramework.Instance.GetGamePlayInfo();
                Int64 score = game.ScoreMng.Score.Total;

                if (score >= 4770000) {
                    // Resetting on exhaustion, together with _num never being below the set flags,
                    // guarantees a free slot, so the probe loop below ends.
                    if (_usedArea6SpIndex._num >= _spIdArea6Tbl.Length) {
                        _usedArea6SpIndex.Reset();
                    }

                    // The timer value modulo the table length is the starting slot, and probing
                    // moves forward to the next free one. For example, with 7 slots and time 45
                    // the start is 3, and if slot 3 is used but 4 is free, 4 is taken.
                    int index = GameFramework.Instance.GetGamePlayInfo().GetTimer().GetTime() % _spIdArea6Tbl.Length;
                    while (true) {
                        if (_usedArea6SpIndex._used[index]) {
                            index = (index + 1) % _spIdArea6Tbl.Length;
                            continue;
                        }
                        _usedArea6SpIndex._used[index] = true;
                        ++_usedArea6SpIndex._num;
                        return _spIdArea6Tbl[index];
                    }
                }
            }

            // A TIME-rule course always returns from this block, so the odd/even draw below is
            // never reached.
            bool isRuleTime = resource.GetGameRule() == Property.GameSettingParam.GameRule.TIME;
            if (isRuleTime) {
                // Taのほうは強制的に抽選
                if (_usedTaSpIndex._num >= _spIdTaTbl.Length) {
                    _usedTaSpIndex.Reset();
                    _usedArea6SpIndex.Reset();
                }

                int index = GameFramework.Instance.GetGamePlayInfo().GetTimer().GetTime() % _spIdTaTbl.Length;
                while (true) {
                    if (_usedTaSpIndex._used[index]) {
                        index = (index + 1) % _spIdTaTbl.Length;
                        continue;
                    }
                    _usedTaSpIndex._used[index] = true;
                    ++_usedTaSpIndex._num;

                    // In area 7, the same id is marked in the area-6 tracker so the score-based
                    // draw will not repeat it.
                    if (resource.advAreaId == 7) {
                        for (int j = 0; j < _spIdArea6Tbl.Length; j++) {
                            if (_spIdTaTbl[index] == _spIdArea6Tbl[j]) {
                                _usedArea6SpIndex._used[j] = true;
                                ++_usedArea6SpIndex._num;
                                break;
                            }
                        }
                    }

                    return _spIdTaTbl[index];
                }
            }

        }

        // An odd sequence starts a fresh cycle once every odd flag is set, and the 15th special
        // sequence forces one. Both trackers and the area-6 tracker restart at that point.
        if (_spCount == 15 || (_spCount % 2 == 1 && _usedOddSpIndex._num >= _spIdTbl.Length))
        {
            // 偶数が使い終わっている時はリセット
            _usedOddSpIndex.Reset();
            _usedEvenSpIndex.Reset();
            _usedArea6SpIndex.Reset();
        }

        int workingId = 0;

        // For example, _spCount 1 gives count 1, and with time 100 the odd list of entries 0 to 2
        // yields 100 % 3 = 1, so entry 1's _id1 (132) is returned.
        int count = GetSpCount();
        // The modulo below needs at least one candidate in _useSpIdNum.
        if (_spCount % 2 == 0)
        {
            GetEvenSpIdList(count);

            // The timer value picks among the candidates. The even pick returns _id2 and marks the
            // even tracker through the candidate's _index.
            int index = GameFramework.Instance.GetGamePlayInfo().GetTimer().GetTime() % _useSpIdNum;
            workingId = _useSpIdTbl[index]._id2; // リスト用のスタートからのカウント
            _usedEvenSpIndex._used[_useSpIdTbl[index]._index] = true;
            ++_usedEvenSpIndex._num;
        }
        else
        {
            GetOddSpIdList(count);

            int index = GameFramework.Instance.GetGamePlayInfo().GetTimer().GetTime() % _useSpIdNum;
            // Remembers the odd pick's position so the next even list skips it.
            _lastSpIdIndex = _useSpIdTbl[index]._index;
            workingId = _useSpIdTbl[index]._id1; // リスト用のゴールからのカウント
            _usedOddSpIndex._used[_useSpIdTbl[index]._index] = true;
            ++_usedOddSpIndex._num;
        }

        // アドベンチャーの海最終面のセリフイート
        if (Singleton<Property>.Instance.GameSetting.Mode == Property.GameSettingParam.GameMode.ADVENTURE) {
            int courceId = Singleton<Property>.Instance.GameSetting.GetGameModeSetting().GetCourceId();
            GameTuningParam tuningParam = SingletonMonoBehaviour<Framework>.Instance.GetGameTuningParam();
            GameTuningParamCource resource = tuningParam.GetTuningParamCource(courceId);

            // In area 7, the drawn id is also marked in the area-6 tracker if it appears there, so
            // that draw does not repeat it.
            if (resource.advAreaId == 7) {
                for (int j = 0; j < _spIdArea6Tbl.Length; j++) {
                    if (workingId == _spIdArea6Tbl[j]) {
                        _usedArea6SpIndex._used[j] = true;
                        ++_usedArea6SpIndex._num;
                        break;
                    }
                }
            }
        }

        return workingId;
    }

    /// <summary>
    /// None between sequences. Set to SerialEat3D or SerialEat3DSp by the Start methods and back to
    /// None by the End methods.
    /// </summary>
    public SerialEatUtil.SerialEatState State {
        get;
        set;
    }

    private Quaternion _ghostRot = Quaternion.identity;

    private Quaternion _ghostFirstRot = Quaternion.identity;
    public Quaternion GetGhostRot() { return _ghostRot; }
    public Quaternion GetGhostFirstRot() { return _ghostFirstRot; }

    /// <summary>
    /// Counts only kSerialEat3DSp ghosts, which gives the same result as GetTrainGhostNum(true).
    /// </summary>
    private int CalcTrainGhostNum() {
        TrainController trainController = _trainObj.GetTrainController();
        int num = trainController.GetGameObjectNum();
        int count = 0;
        for (int i = 0; i < num; i++) {
            GhostCharacterBase chara = trainController.GetGameObject(i) as GhostCharacterBase;
            if (chara != null && chara.CurrState == GhostState.kSerialEat3DSp) {
                count++;
            }
        }
        return count;
    }
    public float GetGhostAngleZ() { return _ghostAngleZ; }


    /// <summary>
    /// Samples the X position of three train members. The first sample is the first non-null from
    /// the start, the second is the first non-null from the midpoint onward, and the third is the
    /// first non-null from the end. It then compares the majority side with the working data's
    /// pacman side. _workingData must already be set.
    /// </summary>
    private void CheckReverseX() {
        TrainController trainController = _trainObj.GetTrainController();

        int lCnt = 0;
        int rCnt = 0;

        // 3箇所調べる 始点 中間 終点
        for (int j = 0; j < 3; j++) {
            // When no character is found, posx stays 0 and the sample counts toward rCnt.
            float posx = 0.0f;

            switch (j) {
            case 0:
                for (int i = 0; i < trainController.GetGameObjectNum(); i++) {
                    CharacterObject chara = trainController.GetGameObject(i) as CharacterObject;
                    if (chara != null) {
                        posx = chara.Pos.x;
                        break;
                    }
                }
                break;
            case 1:
                // The midpoint uses integer division. With 5 entries the search starts at index 2.
                for (int i = trainController.GetGameObjectNum() / 2; i < trainController.GetGameObjectNum(); i++) {
                    CharacterObject chara = trainController.GetGameObject(i) as CharacterObject;
                    if (chara != null) {
                        posx = chara.Pos.x;
                        break;
                    }
                }
                break;
            case 2:
                for (int i = trainController.GetGameObjectNum() - 1; i >= 0 ; i--) {
                    CharacterObject chara = trainController.GetGameObject(i) as CharacterObject;
                    if (chara != null) {
                        posx = chara.Pos.x;
                        break;
                    }
                }
                break;
            default:
                break;
            }

            // X of exactly 0 counts as rCnt. Three samples leave no tie, so one count always wins.
            if (posx > 0.0f) {
                lCnt++;
            }
            else {
                rCnt++;
            }
        }

        // The result is true when most samples have X > 0 and the side is LEFT_SIDE, or most have
        // X ≤ 0 and the side is RIGHT_SIDE.
        if ((lCnt > rCnt && _workingData._pacmanSide == SerialEatWorkingData.PacmanSide.LEFT_SIDE)
            || (lCnt < rCnt && _workingData._pacmanSide == SerialEatWorkingData.PacmanSide.RIGHT_SIDE)
            ) {
            _isReverseParamX = true;
        }
        else {
            _isReverseParamX = false;
        }
    }

    /// <summary>
    /// The order matters. _spCount rises before GetWorkingId reads its parity, and _workingData
    /// must be set before CheckReverseX, the swing lookup and StoreFlyEndPos use it.
    /// </summary>
    public void StartSpSerialEat(TrainObject trainObj) {
        State = SerialEatState.SerialEat3DSp;

        _spCount++;

        _trainObj = trainObj;

        // Counts kSerialEat3DSp ghosts. _ghostRemainNum starts equal and then changes only through
        // SetTrainRemainNum.
        _ghostMaxNum = GetTrainGhostNum(true);
        _ghostRemainNum = _ghostMaxNum;

        SerialEatSettingParam param = SingletonMonoBehaviour<Framework>.Instance.GetSerialEatSettingParam();
        _pacmanJumpUpData = param.GetPacmanJumpUpData();
        _ghostJumpUpData = param.GetGhostJumpUpData();
        _landingData = param.GetLandingData();


        // With the local fixed at -1, the GetWorkingId branch runs. A non-negative value would
        // instead select param._serialEatDataId.
        int DEBUGDATAID = -1;
        if (DEBUGDATAID < 0) {
            int workingId = GetWorkingId();
            // If no working data has the drawn id, index stays 0 and the first entry is used.
            int index = 0;
            for (int j = 0; j < param.GetWorkingDataNum(); j++) {
                SerialEatWorkingData data = param.GetWorkingData(j);
                if (data._id == workingId) {
                    index = j;
                    break;
                }
            }
            _workingData = param.GetWorkingData(index);
        }
        else {
            for (int j = 0; j < param.GetWorkingDataNum(); j++) {
                SerialEatWorkingData data = param.GetWorkingData(j);
                if (data._id == param._serialEatDataId) {
                    _workingData = data;
                    break;
                }
            }
        }
        CheckReverseX();

        // Falls back to swing entry 0 when no entry's id matches _ghostSwingId.
        _swingData = param._swingParamTbl[0];
        for (int j = 0; j < param._swingParamTbl.Length; j++) {
            SerialEatGhostSwingParam data = param._swingParamTbl[j];
            if (data._id == _workingData._ghostSwingId) {
                _swingData = data;
                break;
            }
        }
        float angleZmin = _swingData._angleZmin;
        float angleZmax = _swingData._angleZmax;
        int frame = GameFramework.Instance.GetGamePlayInfo().GetTimer().GetTime();
        // frame % 100 × 0.01 gives a fraction from 0 to 0.99 between the min and max angle. For
        // example, with min −10, max 20 and frame 1234: 34 gives 0.34, so 30 × 0.34 − 10 = 0.2.
        float diff = (frame % 100) * 0.01f;
        _ghostAngleZ = (angleZmax - angleZmin) * diff + angleZmin;

        StoreFlyEndPos();
    }

    /// <summary>
    /// Only State and the train are cleared. The picked data and _ghostPosList stay readable.
    /// </summary>
    public void EndSpSerialEat() {
        State = SerialEatState.None;
        _trainObj = null;
    }

    /// <summary>
    /// Picks camera data for a normal sequence and counts its kSerialEat3D ghosts. The camera pick
    /// runs only through the used-table branch while the local below is -1.
    /// </summary>
    public void StartNormalSerialEat(TrainObject trainObj) {
        State = SerialEatState.SerialEat3D;

        _trainObj = trainObj;

        _lastGhostIndex = -1;
        {
            TrainController trainController = _trainObj.GetTrainController();
            int num = trainController.GetGameObjectNum();
            for (int i = 0; i < num; i++) {
                GhostCharacterBase chara = trainController.GetGameObject(i) as GhostCharacterBase;
                if (chara != null && chara.CurrState == GhostState.kSerialEat3D) {
                    // The first match in ascending order sets the last index and end position, and
                    // every later match overwrites the first index and position.
                    if (_lastGhostIndex < 0) {
                        _lastGhostIndex = i;
                        _endPos = chara.Pos;
                    }
                    _firstGhostIndex = i;
                    _firstPos = chara.Pos;
                }
            }
        }


        SerialEatSettingParam param = SingletonMonoBehaviour<Framework>.Instance.GetSerialEatSettingParam();

        // 開始位置を計算
        int DEBUGDATAIDNORMAL = -1;
        if (DEBUGDATAIDNORMAL < 0) {

            // 最後尾のゴーストの位置を計算
            int num = _trainObj.GetTrainController().GetGameObjectNum();
            // Collects the positions of the highest-index ghost entry in any state (ghostPos1) and
            // the next one down (ghostPos2). A ghost exactly at the origin leaves ghostPos1 zero,
            // so the next ghost is taken as ghostPos1 instead.
            Vector3 ghostPos1 = Vector3.zero;
            Vector3 ghostPos2 = Vector3.zero;
            for (int i = num - 1; i >= 0; i--) {
                GhostCharacterBase chara = _trainObj.GetTrainController().GetGameObject(i) as GhostCharacterBase;
                if (chara == null) {
                    continue;
                }

                if (ghostPos1 == Vector3.zero) {
                    ghostPos1 = chara.Pos;
                }
                else {
                    ghostPos2 = chara.Pos;
                    break;
                }
            }


            // The lowest-index kSerialEat3D ghost. The sign of its X chooses the sideR or sideL
            // group in the vertical cases.
            GhostCharacterBase lastChara = _trainObj.GetTrainController().GetGameObject(_lastGhostIndex) as GhostCharacterBase;

            SerialEatCameraData2.CameraGroup cameraGroup = SerialEatCameraData2.CameraGroup.R_to_L;
            Vector3 diff = Vector3.zero;
            // For example, diff (3, 1) is mostly horizontal and positive, giving L_to_R. Diff (−1,
            // −4) is vertical and downward, giving a U_to_D group.
            diff = ghostPos2 - ghostPos1;
            // Equal magnitudes fall to the vertical branch.
            if (Mathf.Abs(diff.x) > Mathf.Abs(diff.y)) {
                // 横ならx軸
                if (diff.x > 0.0f) {
                    cameraGroup = SerialEatCameraData2.CameraGroup.L_to_R;
                }
                else {
                    cameraGroup = SerialEatCameraData2.CameraGroup.R_to_L;
                }
            }
            else {
                if (diff.y > 0) {
                    // 上向き
                    if (lastChara.Pos.x > 0.0f) {
                        cameraGroup = SerialEatCameraData2.CameraGroup.D_to_U_sideR;
                    }
                    else {
                        cameraGroup = SerialEatCameraData2.CameraGroup.D_to_U_sideL;
                    }
                }
                else {
                    if (lastChara.Pos.x > 0.0f) {
                        cameraGroup = SerialEatCameraData2.CameraGroup.U_to_D_sideR;
                    }
                    else {
                        cameraGroup = SerialEatCameraData2.CameraGroup.U_to_D_sideL;
                    }
                }
            }

            // Once every slot of the group is filled, the table is cleared and the rotation starts
            // again.
            UsedCameraParam used = _usedCameraTbl[(int)cameraGroup];
            if (used._usedNum >= used._isUsedIdTbl.Length) {
                used.Reset();
            }

            // The timer value modulo the group's enabled-camera count is a position among that
            // group's enabled cameras in param order. For example, with 4 cameras and time 10 the
            // third one is picked.
            int rndCameraIndex = GameFramework.Instance.GetGamePlayInfo().GetTimer().GetTime() % used._isUsedIdTbl.Length;

            int cameraIndex = 0;
            for (int i = 0; i < param.GetCameraDataNum(); i++) {
                SerialEatCameraData2 data = param.GetCameraData(i);
                if (data._isUse && data._cameraGroup == cameraGroup) {
                    if (cameraIndex == rndCameraIndex) {
                        _cameraData = data;
                        break;
                    }
                    ++cameraIndex;
                }
            }

            // 次の位置に使われたカメラが入っているかを探す
            bool isAlready = false;
            // Checks whether the timer pick's id is already recorded for this group.
            for (int i = 0; i < used._isUsedIdTbl.Length; ++i) {
                if (used._isUsedIdTbl[i] == _cameraData._id) {
                    isAlready = true;
                    break;
                }
            }

            // A repeated pick is replaced by the first enabled camera in the group whose id is not
            // yet recorded.
            if (isAlready) {
                // 設定したIDが使われた時は次空いてるを使う
                for (int i = 0; i < param.GetCameraDataNum(); i++) {
                    SerialEatCameraData2 data = param.GetCameraData(i);
                    if (data._isUse && data._cameraGroup == cameraGroup) {
                        if (System.Array.IndexOf(used._isUsedIdTbl, data._id) >= 0) {
                            continue;
                        }
                        _cameraData = data;
                        break;
                    }
                }
            }
            if (!isAlready) {
                used._isUsedIdTbl[used._usedNum] = _cameraData._id;
                ++used._usedNum;
            }

            Debug.Log("StartNormalSerialEat: ID=" + _cameraData._id);
        }
        else {
            for (int i = 0; i < param.GetCameraDataNum(); i++) {
                SerialEatCameraData2 data = param.GetCameraData(i);
                if (data._id == param._cameraDataId) {
                    _cameraData = data;
                    break;
                }
            }
        }

        // Counted after the camera pick, and kept in _ghostRemainNum until SetTrainRemainNum
        // changes it.
        _ghostMaxNum = GetTrainGhostNum(false);
        _ghostRemainNum = _ghostMaxNum;
    }

    /// <summary>
    /// As with EndSpSerialEat, the picked camera data stays readable.
    /// </summary>
    public void EndNormalSerialEat() {
        State = SerialEatState.None;
        _trainObj = null;
    }

    public void StoreFlyEndPos() {
        // Needs _trainObj and _workingData, which StartSpSerialEat sets before calling here. Each
        // special ghost's target is built in three layers. First comes a line or sine-curve point
        // from _firstPos to _endPos, then a spiral or zigzag offset turned to the path direction,
        // and last the seed jitter.
        _ghostPosList.Clear();
        _distance = 0.0f;
        MapFramework mapFramework = GameFramework.Instance.GetMapFramework();
        MapObject mapObject = mapFramework.GetMapObject(mapFramework.GetMapIndex());
        // Half the map's width and height, in blocks, is the jump size above which a step between
        // ghosts counts as a screen wrap.
        float warpWidth = mapObject.GetMapBlockWidth() * 0.5f;
        // These values are compared below with the ghosts' current position differences.
        float warpHeigth = mapObject.GetMapBlockHeight() * 0.5f;

        TrainController trainController = _trainObj.GetTrainController();
        int num = trainController.GetGameObjectNum();

        // 先にシーケンスの数に合わせて
        for (int i = 0; i < num; i++) {
            // One entry per train slot, so entries can be indexed by train index. Every trainIndex
            // must be below the slot count.
            GhostPos ghostPos = new GhostPos();
            _ghostPosList.Add(ghostPos);
        }

        // The spread is max − min when min < max and 0 otherwise. A spread of 0 turns off the
        // jitter.
        float ghostSpread = 0.0f;
        if (_workingData._ghostSpreadMin < _workingData._ghostSpreadMax) {
            ghostSpread = _workingData._ghostSpreadMax - _workingData._ghostSpreadMin;
        }

        // 基本はマックスかなやっぱり
        float ghostSpreadRadian = ghostSpread * 0.5f;
        // The radius is the midpoint of min and max. For example, min 1 and max 3 give spread 2
        // and radius 2. When min ≥ max the radius is max.
        float circleRadius = _workingData._ghostSpreadMax - ghostSpreadRadian;

        // PACMAN_RELATIVE offsets _ghostPos1 from pacman's position, and ORIGIN_POSITION uses it
        // as is. Any other value keeps the previous _firstPos. The end point is always _ghostPos2.
        switch (_workingData._ghostBasePos) {
        case SerialEatWorkingData.BasePosition.PACMAN_RELATIVE:
            PacmanCharacter pacman = (PacmanCharacter)GameFramework.Instance.GetPacman();
            _firstPos = pacman.Pos + _workingData._ghostPos1;
            break;
        case SerialEatWorkingData.BasePosition.ORIGIN_POSITION:
            _firstPos = _workingData._ghostPos1;
            break;
        default:
            break;
        }
        _endPos = _workingData._ghostPos2;

        Quaternion quaternion = Quaternion.identity;
        // Builds a rotation that turns +Z toward the path, then drops the roll. The spiral and
        // zigzag offsets rotated by it therefore lie across the path.
        quaternion.SetFromToRotation(Vector3.forward, _endPos - _firstPos);
        Vector3 angle = Vector3.zero;
        angle = quaternion.eulerAngles;
        angle.z = 0.0f;
        quaternion.eulerAngles = angle;

        // Same heading as the path, with the configured curve angle as roll. It tilts the plane in
        // which the sine offset swings.
        Vector3 curveAngle = new Vector3(angle.x, angle.y, _workingData.GetSignCurveAngle());
        Quaternion curveQuaternion = Quaternion.identity;
        curveQuaternion.eulerAngles = curveAngle;

        // 座標を計算
        bool hasPrevGhost = false;
        // prevPos and afterPos hold the previous special ghost's final target and its plain path
        // point. prevChaPos holds that ghost's current position.
        Vector3 prevPos = Vector3.zero;
        Vector3 afterPos = Vector3.zero;
        Vector3 prevChaPos = Vector3.zero;
        Vector3 flyPos = new Vector3();
        int afterTrainIndex = 0;
        _lastGhostIndex = -1;

        for (int i = 0; i < num; i++) {
            GhostCharacterBase chara = trainController.GetGameObject(i) as GhostCharacterBase;
            // Only kSerialEat3DSp ghosts get targets. The lowest and highest such indices replace
            // the earlier first and last indices.
            if (chara != null && chara.CurrState == GhostState.kSerialEat3DSp) {
                if (_lastGhostIndex < 0) {
                    _lastGhostIndex = i;
                }
                _firstGhostIndex = i;
                int trainIndex = chara.GetTrainIndex();
                TrainObject trainObj = chara.GetParentTrainObject();
                // The parameter runs from 0 for train index 0 to 1 for the last. For example, with
                // 5 ghosts index 2 gives 0.5.
                float time = (float)trainIndex / (float)(trainObj.GetTrainGhostNum() - 1);

                switch (_workingData._ghostLocationType) {
                case SerialEatWorkingData.GhostLocationType.LINE:
                    flyPos = Vector3.Lerp(_firstPos, _endPos, time);
                    break;
                case SerialEatWorkingData.GhostLocationType.SIGN_CURVE:
                    // 時間にそって
                    float curveTime = (float)trainIndex / (float)num;
                    // The curve uses the slot count rather than the ghost count. The wavelength
                    // counts half periods over the train, so with wavelength 2, index 5 and 10
                    // slots the angle is 0.5 × 2 × 180° = 180°.
                    float angleSum = curveTime * _workingData._signCurveWavelength * 180.0f * Mathf.Deg2Rad;


                    Vector3 diff = Vector3.zero;
                    // The sine offset sits on local Y before the curve rotation turns it into
                    // place.
                    diff.y = Mathf.Sin(angleSum) * _workingData._signCurveAmplitude;

                    flyPos = Vector3.Lerp(_firstPos, _endPos, time);

                    diff = curveQuaternion * diff;

                    flyPos += diff;

                    break;
                default:
                    break;
                }

                // The plain path point is kept so _diffVec can record only the added offsets.
                Vector3 inputPos = flyPos;


                switch (_workingData._ghostSpreadType) {
                case SerialEatWorkingData.GhostSpreadType.LINE:
                    break;
                case SerialEatWorkingData.GhostSpreadType.SPIRAL:
                    // The circle angle grows by a fixed step per train index. Its XY offset faces
                    // from this path point back toward the previous ghost's path point.
                    float angle2 = 0.43633232f * trainIndex;
                    Vector3 circlePos = Vector3.zero;
                    circlePos.x = Mathf.Cos(angle2) * circleRadius;
                    circlePos.y = Mathf.Sin(angle2) * circleRadius;

                    Quaternion quaternion2 = Quaternion.identity;
                    // The first special ghost, or one whose previous path point is exactly zero,
                    // uses the overall path rotation.
                    if (afterPos == Vector3.zero) {
                        quaternion2 = quaternion;
                    }
                    else {
                        quaternion2.SetFromToRotation(Vector3.forward, afterPos - flyPos);
                    }

                    Vector3 angle3 = Vector3.zero;
                    angle3 = quaternion2.eulerAngles;
                    angle3.z = 0.0f;
                    quaternion2.eulerAngles = angle3;

                    // Rotating the flat circle offset aligns its plane with the local direction of
                    // travel.
                    circlePos = quaternion2 * circlePos;

                    flyPos += circlePos;
                    break;
                case SerialEatWorkingData.GhostSpreadType.ZIGZAG:
                    Vector3 circlePos2 = Vector3.zero;
                    // A triangle wave over 8 indices runs −r, −r/2, 0, r/2, r, r/2, 0, −r/2. For
                    // example, with r 2 index 11 gives 11 % 8 = 3, an offset of +1.
                    switch (trainIndex % 8) {
                    case 0: circlePos2.y = -circleRadius; break;
                    case 7: case 1: circlePos2.y = -circleRadius * 0.5f; break;
                    case 6: case 2: circlePos2.y = 0.0f; break;
                    case 5: case 3: circlePos2.y = circleRadius * 0.5f; break;
                    case 4: circlePos2.y = circleRadius; break;
                    default:
                        break;
                    }

                    // Uses the same local-direction rule as the spiral.
                    Quaternion quaternion3 = Quaternion.identity;
                    if (afterPos == Vector3.zero) {
                        quaternion3 = quaternion;
                    }
                    else {
                        quaternion3.SetFromToRotation(Vector3.forward, afterPos - flyPos);
                    }

                    Vector3 angle4 = Vector3.zero;
                    angle4 = quaternion3.eulerAngles;
                    angle4.z = 0.0f;
                    quaternion3.eulerAngles = angle4;

                    circlePos2 = quaternion3 * circlePos2;

                    flyPos += circlePos2;
                    break;
                default:
                    break;
                }

                // The jitter is added last, after the path and spread offsets.
                if (ghostSpread != 0.0f) {
                    flyPos += GetPositionGap(chara, ghostSpread);
                }

                {
                    // Stored by train index, not by loop position.
                    GhostPos ghostPos = _ghostPosList[trainIndex];
                    ghostPos._isValid = true;
                    ghostPos._pos = flyPos;
                    ghostPos._diffVec = flyPos - inputPos;
                }

                // Steps are checked from the second special ghost onward.
                if (hasPrevGhost) {

                    // ワープがあるかチェック
                    {
                        //            ＞左上　　　　　＞上
                        //＞画面左　０．．．．．．．。０＜　画面右
                        //            ＞左下　　　　　＞下
                        /// とりあえず、ワラーテストで矩形よりデカい移動できたら、危険なので
                        /// ワープ発生させよう
                        /// 横矩形は矩形半分以上移動したら、横ワープ
                        /// 縦矩形は矩形半分以上移動したら、縦ワープ
                        /// というように、現在と過去の値の差で判定しよう
                        GhostPos.WarpType warpType = GhostPos.WarpType.NONE;

                        // Warps are judged from the characters' current positions, not from the
                        // computed targets.
                        Vector3 warpChk = chara.Pos - prevChaPos;
                        float warpCheckAbsX = Mathf.Abs(warpChk.x);
                        float warpCheckAbsY = Mathf.Abs(warpChk.y);

                        // The horizontal check comes first, so a step that is large on both axes
                        // is flagged SIDE_WARP.
                        if (warpCheckAbsX > warpWidth) {
                            warpType = GhostPos.WarpType.SIDE_WARP;
                        }
                        else if (warpCheckAbsY > warpHeigth) {
                            warpType = GhostPos.WarpType.UPDOWN_WARP;
                        }

                        // The flag goes on the earlier ghost of the pair, recorded in
                        // afterTrainIndex.
                        _ghostPosList[afterTrainIndex]._warpType = warpType;

                        // For example, a 20-unit X jump against a warpWidth of 14 is a SIDE_WARP,
                        // and its segment adds nothing to the distance.
                        if (warpType == GhostPos.WarpType.NONE) {
                            // ワープしてない時のみ、長さを足す
                            _distance += (flyPos - prevPos).magnitude;
                        }
                    }
                }

                // The current ghost's values become the previous ones for the next special ghost.
                hasPrevGhost = true;
                prevPos = flyPos;
                afterPos = inputPos;
                prevChaPos = chara.Pos;
                afterTrainIndex = trainIndex;
            }
        }

    }

    /// <summary>
    /// Tells which kind of sequence is running. None means neither.
    /// </summary>
    public enum SerialEatState {
        None,
        SerialEat3D,
        SerialEat3DSp,
    }
}
