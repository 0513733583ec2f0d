/*
 * Keeps the player's saved results for score attack and adventure courses in two fixed-size flat
 * tables, plus two first-run flags. Slots are found either by position (course and mode, or area
 * and course) or by a course ID that Init copies into each slot from the tuning tables, so Init
 * has to run before the ID-based lookups can match real courses. The SetUpdated methods weigh a
 * new result against the stored one and the tuning borders, then return the old value. The star
 * and progress methods walk the same positions as the tuning tables to sum stars and a 0 to 100
 * completion figure.
 */
using System;
using UnityEngine;
using Ionic.Zlib;
using PCE2.Define;

using static Property;


[Serializable]
public class GameRecords {
    /// <summary>
    /// Table sizes: adventure has 20 areas by 50 courses (1000 slots) and score attack has 20
    /// courses by 10 modes (200 slots); the loops and bounds checks below all rely on these.
    /// </summary>
    private const int ADV_AREA_MAX = 20;
    private const int ADV_COURCE_MAX = 50;
    private const int SA_COURCE_MAX = 20;
    private const int SA_MODE_MAX = 10;

    /// <summary>
    /// 記録管理用テーブル
    /// </summary>
    [SerializeField]	private SAParam[]		_saRecordsTbl;
    /// <summary>
    /// Laid out course-major by GetAdvTableIndex, while the score attack table above is laid out
    /// mode-major by GetSaTableIndex.
    /// </summary>
    [SerializeField]	private AdvParam[]		_advRecordsTbl;

    /// <summary>
    /// Both flags start true and are only read and written through the Is/Set accessors below; no
    /// other method here changes them.
    /// </summary>
    [SerializeField] private bool _initTutorial = true;		// チュートリアル初期化フラグ
    [SerializeField] private bool _initScoreAttack = true;		// スコアアタック初期化フラグ


    /// <summary>
    /// Fills every slot with a new parameter object, so after construction a position lookup never
    /// returns null for an in-range index; each slot starts with course ID 0 until Init assigns a
    /// real ID.
    /// </summary>
    public GameRecords() {
        _saRecordsTbl = new SAParam[SA_COURCE_MAX * SA_MODE_MAX];
        for (uint ci = 0; ci < SA_COURCE_MAX; ++ci) {
            for (uint mi = 0; mi < SA_MODE_MAX; ++mi) {
                _saRecordsTbl[this.GetSaTableIndex(ci, mi)] = new SAParam();
            }
        }

        _advRecordsTbl = new AdvParam[ADV_COURCE_MAX * ADV_AREA_MAX];
        for (uint ai = 0; ai < ADV_AREA_MAX; ++ai) {
            for (uint ci = 0; ci < ADV_COURCE_MAX; ++ci) {
                _advRecordsTbl[this.GetAdvTableIndex(ai, ci)] = new AdvParam();
            }
        }
    }

    /// <summary>
    /// スコアアタックケープレイ記録テーブルのインデックスを取得する
    /// </summary>
    /// <param name="courceIdx"></param>
    /// <param name="modeIdx"></param>
    /// <returns></returns>
    private uint GetSaTableIndex(uint courceIdx, uint modeIdx) {
        // Mode-major layout: each mode owns a run of 20 courses, e.g. course 3 in mode 2 is slot 2
        // * 20 + 3 = 43. Neither index is checked here.
        return (modeIdx * SA_COURCE_MAX) + courceIdx;
    }

    /// <summary>
    /// スコアアタックケープレイ記録テーブルRef取得
    /// </summary>
    /// <returns></returns>
    public SAParam GetSaParam(uint courceIdx, uint modeIdx) {
        uint index = this.GetSaTableIndex(courceIdx, modeIdx);
        // Only the combined index is bounds-checked, so a course index of 20 or more lands in a
        // later mode's row (course 25, mode 0 gives slot 25, the slot of course 5 in mode 1); an
        // index past 199 yields null.
        return index < _saRecordsTbl.Length ? _saRecordsTbl[index] : null;
    }

    /// <summary>
    /// アドベンチャープレイ記録テーブルのインデックスを取得する
    /// </summary>
    private uint GetAdvTableIndex(uint areaIdx, uint courceIdx) {
        // Course-major layout: each course owns a run of 20 areas, e.g. area 3 of course 4 is slot
        // 4 * 20 + 3 = 83.
        return (courceIdx * ADV_AREA_MAX) + areaIdx;
    }

    /// <summary>
    /// アドベンチャープレイ記録テーブルRef取得
    /// </summary>
    /// <returns></returns>
    public AdvParam GetAdvParam(uint areaIdx, uint courceIdx) {
        uint index = this.GetAdvTableIndex(areaIdx, courceIdx);
        // As with score attack, only the combined index is range-checked: anything below 1000
        // returns a slot, and anything at or above it returns null.
        return index < _advRecordsTbl.Length ? _advRecordsTbl[index] : null;
    }

    /// <summary>
    /// スコアアタック パラメータを記録情報に保存する
    /// </summary>
    public void SetSaParam(uint courceIdx, uint modeIdx, SAParam param) {
        // Replaces the slot's object outright, so the caller's instance becomes the stored record;
        // out-of-range indices or a null param are ignored without notice.
        if ((courceIdx < SA_COURCE_MAX) && (modeIdx < SA_MODE_MAX) && (param != null)) {
            _saRecordsTbl[this.GetSaTableIndex(courceIdx, modeIdx)] = param;
        }
    }

    /// <summary>
    /// スコアアタック パラメータを記録情報に保存する(コースIDベース)
    /// </summary>
    public void SetSaParam(SAParam param) {
        // Scans course-outer, mode-inner and updates the first slot whose course ID matches,
        // copying only the ID and score, so counts, ranks and skin IDs in that slot are kept. If
        // no slot matches, nothing changes; a null param throws on its first dereference.
        for (uint ci = 0; ci < SA_COURCE_MAX; ++ci) {
            for (uint mi = 0; mi < SA_MODE_MAX; ++mi) {
                var saParam = this.GetSaParam(ci, mi);
                if (param.CourceId == saParam.CourceId) {
                    saParam.Set(param.CourceId, param.Score);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// スコアアタック 記録情報に保存する(コースIDベース)
    /// </summary>
    /// <param name="param"></param>
    public long SetUpdatedSaParam(SAParam newParam) {
        // Returns 0 without storing anything when the course is unknown to the tuning data or has
        // no slot here.
        var gameSettingsParam = Framework.Instance.GetGameTuningParam();
        GameTuningParamCource tuningParam = gameSettingsParam.GetTuningParamCource(newParam.CourceId);
        if (tuningParam == null)
            return 0;
        var saParam = this.GetSaParam(newParam.CourceId);
        if (saParam == null)
            return 0;
        // When nothing is stored yet, the returned previous score falls back to the D rank border,
        // so a first play is reported against that border.
        long prevScore = saParam.Score == 0 ? tuningParam.rankValueD : saParam.Score;
        // A score is kept only if it beats both the D rank border and the stored score. For
        // example, with border 1000 and nothing stored, 800 is dropped and 1000 is returned, while
        // 1500 is saved and 1000 is still returned.
        if ((tuningParam.rankValueD < newParam.Score) && (saParam.Score < newParam.Score)) {
            saParam.Set(newParam.CourceId, newParam.Score);
        }

        return prevScore;
    }

    /// <summary>
    /// スコアアタック 記録情報を取得する(コースIDベース)
    /// </summary>
    /// <param name="param"></param>
    public SAParam GetSaParam(int courceId) {
        // Returns the first slot with this ID in course-outer, mode-inner order, which in the
        // mode-major table visits indices 0, 20, 40 and so on before 1; returns null when none
        // matches.
        for (uint ci = 0; ci < SA_COURCE_MAX; ++ci) {
            for (uint mi = 0; mi < SA_MODE_MAX; ++mi) {
                var saParam = this.GetSaParam(ci, mi);
                if (saParam.CourceId == courceId) {
                    return saParam;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// アドベンチャーパラメータを記録情報に保存する
    /// </summary>
    public void SetAdvParam(uint areaIdx, uint courceIdx, AdvParam param) {
        // The lookup doubles as the range check: it is null only when the combined index is 1000
        // or more.
        var advParam = this.GetAdvParam(areaIdx, courceIdx);
        if (advParam != null && param != null) {
            _advRecordsTbl[this.GetAdvTableIndex(areaIdx, courceIdx)] = param;
        }
    }

    /// <summary>
    /// アドベンチャーパラメータを記録情報に保存する(コースIDベース)
    /// </summary>
    public void SetAdvParam(AdvParam param) {
        for (uint ai = 0; ai < ADV_AREA_MAX; ++ai) {
            for (uint ci = 0; ci < ADV_COURCE_MAX; ++ci) {
                var advParam = this.GetAdvParam(ai, ci);
                if (param.CourceId == advParam.CourceId) {
                    // Only the star count is taken from param; the stored value is passed back in
                    // unchanged, and the search order is the same as in GetAdvParam(int).
                    advParam.Set(param.CourceId, param.GainedStarNum, advParam.Value);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// アドベンチャー 記録情報に保存する(コースIDベース)
    /// </summary>
    /// <param name="param"></param>
    public long SetUpdatedAdvParam(AdvParam newParam) {
        // Returns the stored value from before the call, or 0 when the course is unknown to the
        // tuning data or has no slot; unlike the score attack version, there is no border
        // fallback.
        var gameSettingsParam = Framework.Instance.GetGameTuningParam();
        GameTuningParamCource tuningParam = gameSettingsParam.GetTuningParamCource(newParam.CourceId);
        if (tuningParam == null)
            return 0;

        var advParam = this.GetAdvParam(newParam.CourceId);
        if (advParam == null)
            return 0;
        long prevValue = advParam.Value;
        long newValue = newParam.Value;
        bool newRecord = false;

        // For SCORE and BOSS a higher value is better, while for time rules a lower value is
        // better and the border is goalValue1 seconds turned into frames. A stored Value of 0
        // means no record yet, so the first result is compared with the border instead.
        int border = 0;
        // For courses without a mission goal (-1), a star gain without a better value still saves
        // the new star count but keeps the old value. BOSS here records only a better value, and
        // any other rule records nothing.
        if (tuningParam.missionGoalId == -1) {
            switch (tuningParam.GetGameRule()) {
                case GameSettingParam.GameRule.SCORE:
                    border = tuningParam.goalValue1;
                    if (((advParam.Value == 0) && (border < newValue)) ||
                        ((advParam.Value != 0) && (advParam.Value < newValue))) {
                        newRecord = true;
                    }
                    else if (advParam.GainedStarNum < newParam.GainedStarNum) {
                        newRecord = true;
                        // Keeps the stored value, which is at least as good, while the star count
                        // from newParam is written below.
                        newValue = advParam.Value;
                    }
                    break;
                case GameSettingParam.GameRule.TIME:
                    // For example, goalValue1 60 at 60 frames per second gives 3600, so a first
                    // clear needs fewer than 3600 frames.
                    border = tuningParam.goalValue1 * (int) GlobalTimer.GetFramePerSec();
                    if (((advParam.Value == 0) && (border > newValue)) ||
                        ((advParam.Value != 0) && (advParam.Value > newValue))) {
                        newRecord = true;
                    }
                    else if (advParam.GainedStarNum < newParam.GainedStarNum) {
                        newRecord = true;
                        newValue = advParam.Value;
                    }
                    break;
                case GameSettingParam.GameRule.BOSS:
                    border = tuningParam.goalValue1;
                    if (((advParam.Value == 0) && (border < newValue)) ||
                        ((advParam.Value != 0) && (advParam.Value < newValue))) {
                        newRecord = true;
                    }
                    break;
            }
        }
        else {
            // For courses with a mission goal, BOSS and SCORE count a higher value and every other
            // rule, TIME included, counts a lower frame count. A star gain alone also records, and
            // then newParam's value is stored as given.
            switch (tuningParam.GetGameRule()) {
                case GameSettingParam.GameRule.BOSS:
                    border = tuningParam.goalValue1;
                    if (((advParam.Value == 0) && (border < newValue)) ||
                        ((advParam.Value != 0) && (advParam.Value < newValue))) {
                        newRecord = true;
                    }
                    else if (advParam.GainedStarNum < newParam.GainedStarNum) {
                        newRecord = true;
                    }
                    break;
                case GameSettingParam.GameRule.SCORE:
                    border = tuningParam.goalValue1;
                    if (((advParam.Value == 0) && (border < newValue)) ||
                        ((advParam.Value != 0) && (advParam.Value < newValue))) {
                        newRecord = true;
                    }
                    else if (advParam.GainedStarNum < newParam.GainedStarNum) {
                        newRecord = true;
                    }
                    break;
                default:
                    border = tuningParam.goalValue1 * (int) GlobalTimer.GetFramePerSec();
                    if (((advParam.Value == 0) && (border > newValue)) ||
                        ((advParam.Value != 0) && (advParam.Value > newValue))) {
                        newRecord = true;
                    }
                    else if (advParam.GainedStarNum < newParam.GainedStarNum) {
                        newRecord = true;
                    }
                    break;
            }
        }

        // Set writes only the course ID, stars and value; play and clear counts and skin IDs are
        // left untouched.
        if (newRecord) {
            advParam.Set(newParam.CourceId, newParam.GainedStarNum, newValue);
        }
        return prevValue;
    }

    /// <summary>
    /// アドベンチャー 記録情報を取得する(コースIDベース)
    /// </summary>
    /// <param name="param"></param>
    public AdvParam GetAdvParam(int courceId) {
        // Scans area-outer, course-inner over the course-major table, so indices 0, 20, 40 and so
        // on come first; returns the first slot with this ID, or null.
        for (uint ai = 0; ai < ADV_AREA_MAX; ++ai) {
            for (uint ci = 0; ci < ADV_COURCE_MAX; ++ci) {
                var advParam = this.GetAdvParam(ai, ci);
                if (advParam.CourceId == courceId) {
                    return advParam;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// チュートリアル初期化フラグを取得する。
    /// </summary>
    /// <returns></returns>
    public bool IsInitTutorial()
    {
        return _initTutorial;
    }

    /// <summary>
    /// チュートリアル初期化フラグを設定する。
    /// </summary>
    /// <returns></returns>
    public void SetInitTutorial(bool iInitFlg)
    {
        _initTutorial = iInitFlg;
    }

    /// <summary>
    /// スコアアタック初期化フラグを取得する。
    /// </summary>
    /// <returns></returns>
    public bool IsInitScoreAttack()
    {
        return _initScoreAttack;
    }

    /// <summary>
    /// スコアアタック初期化フラグを設定する。
    /// </summary>
    /// <returns></returns>
    public void SetInitScoreAttack(bool iInitFlg)
    {
        _initScoreAttack = iInitFlg;
    }

    /// <summary>
    /// 指定したゲーム設定パラメータにより、ゲーム記録情報を初期化する
    /// </summary>
    ///
    public void Init(GameTuningParam tuningParam) {
        // A null tuning object leaves the tables as they are.
        if (tuningParam == null)
            return;

        for (uint ci = 0; ci < SA_COURCE_MAX; ++ci) {
            for (uint mi = 0; mi < SA_MODE_MAX; ++mi) {
                // Only each slot's course ID is rewritten, so stored scores and stars stay in
                // place; positions with no tuning course keep whatever ID they had, which is 0 on
                // a new table.
                var cParam = tuningParam.GetTuningParamCourceTableOfScoreAttack((int) ci, (int) mi);
                if (cParam != null) {
                    var saParam = this.GetSaParam(ci, mi);
                    if (saParam != null) {
                        saParam.CourceId = cParam.courceId;
                    }
                }
            }
        }

        // Adventure slots get their IDs the same way, addressed by area and course index.
        for (uint ai = 0; ai < ADV_AREA_MAX; ++ai) {
            for (uint ci = 0; ci < ADV_COURCE_MAX; ++ci) {
                var cParam = tuningParam.GetTuningParamCourceOfAdv((int) ai, (int) ci);
                if (cParam != null) {
                    var advParam = this.GetAdvParam(ai, ci);
                    if (advParam != null) {
                        advParam.CourceId = cParam.courceId;
                    }
                }
            }
        }
    }

    /// <summary>
    /// スコアアタックで一番ランクの低いランクを取得する。
    /// </summary>
    /// <param name="tuningParam"></param>
    /// <returns></returns>
    public PlayRank GetScoreAttackLowestRank(GameTuningParam tuningParam) {
        // Takes the largest PlayRank value over all non-practice score attack courses that have a
        // slot, and falls back to E when that value stays None or equals Max.
        var result = PlayRank.E;
        var rank = PlayRank.None;
        for (uint ci = 0; ci < SA_COURCE_MAX; ++ci) {
            for (uint mi = 0; mi < SA_MODE_MAX; ++mi) {
                var cParam = tuningParam.GetTuningParamCourceTableOfScoreAttack((int) ci, (int) mi);
                if (cParam != null) {
                    if (cParam.GetScoreAttackMode() == GameTuningParamCource.ScoreAttackMode.Practice)
                        continue;

                    var saParam = this.GetSaParam(ci, mi);
                    if (saParam != null) {
                        var r = cParam.GetScoreAttackRank((int) saParam.Score);
                        if (r > rank) {
                            rank = r;
                        }
                    }
                }
            }
        }

        if (rank != PlayRank.None && rank != PlayRank.Max) {
            result = rank;
        }
        return result;
    }

    /// <summary>
    /// アドベンチャーエリアがクリアされたかどうか
    /// </summary>
    /// <param name="incTutorial">チュートリアルを含む場合はtrue</param>
    /// <returns></returns>
    public bool IsClearAdventureArea(GameTuningParam tuningParam, int areaId = -1, bool incTutorial = false) {
        // A negative areaId means checking up to the last adventure area in the tuning data.
        int areaNum = areaId < 0 ? tuningParam.GetAdvLastAreaId() : areaId;
        // Without tutorials the check starts at area 2, so areas 0 and 1 are skipped and an area
        // number below 2 yields false; e.g. areaId -1 with last area 5 checks areas 2 to 5.
        if (!incTutorial && areaNum < 2)
            return false;
        var loopInitValue = incTutorial ? 0 : 2;
        for (int ai = loopInitValue; ai <= areaNum; ++ai) {
            // An area counts as cleared when its last course has at least one star; areas lacking
            // a last course or a slot are passed over, so they never cause false.
            var cParam = tuningParam.GetTuningParamCourceLastOfAdvArea(ai);
            if (cParam != null) {
                var saParam = this.GetAdvParam((uint) ai, (uint) cParam.advAreaSubId);
                if (saParam != null) {
                    if (saParam.GainedStarNum <= 0) {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// アドベンチャーエリアがクリアされたかどうか
    /// </summary>
    /// <returns></returns>
    public bool IsClearAdventureArea(GameTuningParam tuningParam, int areaId = -1, GameTuningParamCource tuningCource = null) {
        // Checks a single area rather than a range; when tuningCource is given, it must be that
        // area's last course or the result is false.
        int areaNum = areaId < 0 ? tuningParam.GetAdvLastAreaId() : areaId;
        var cParam = tuningParam.GetTuningParamCourceLastOfAdvArea(areaNum);
        // If the tuning data has no last course for this area, nothing is checked and the result
        // is true.
        if (cParam != null) {

            // 最終ステージでない場合は失敗
            if (tuningCource != null){
                if (tuningCource.advAreaId != areaNum || tuningCource.advAreaSubId != cParam.advAreaSubId) {
                    return false;
                }
            }

            var saParam = this.GetAdvParam((uint)areaNum, (uint)cParam.advAreaSubId);
            if (saParam != null) {

                // クリアしてなければ失敗
                if (saParam.GainedStarNum <= 0) {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// アドベンチャーの獲得スターの数を取得する
    /// </summary>
    /// <returns>獲得スター数</returns>
    public int GetTotalStartNum(GameTuningParam tuningParam, int starType) {
        // Sums stored stars over adventure positions that have a tuning course. starType 2 counts
        // tutorial courses only, 1 counts non-tutorial courses only, and any other value, such as
        // 0, counts all of them. Stars in slots without a tuning course are ignored.
        int starNum = 0;

        if (tuningParam == null)
            return starNum;

        for (uint ai = 0; ai < ADV_AREA_MAX; ++ai) {
            for (uint ci = 0; ci < ADV_COURCE_MAX; ++ci) {
                var cParam = tuningParam.GetTuningParamCourceOfAdv((int) ai, (int) ci);
                if (cParam != null) {
                    var advParam = this.GetAdvParam(ai, ci);
                    if (advParam != null) {
                        int gained = advParam.GainedStarNum;

                        if (starType == 2 && !cParam.IsTutorial()) {
                            gained = 0;
                        }
                        if (starType == 1 && cParam.IsTutorial()) {
                            gained = 0;
                        }

                        // 獲得スター数をインクリメント
                        starNum += gained;
                    }
                }
            }
        }

        return starNum;
    }

    /// <summary>
    /// アドベンチャーの獲得可能なスター数を取得する
    /// </summary>
    /// <param name="starType">Star type.</param>
    /// <returns>獲得可能なスター数</returns>
    public int GetEnableTotalStarNum(GameTuningParam tuningParam, int starType, bool enableMagnification) {
        // Uses the same position walk and starType filter as GetTotalStartNum, but adds each
        // course's obtainable star count from the tuning data instead of what was gained, so the
        // two totals can be compared.
        int starNum = 0;

        if (tuningParam == null)
            return starNum;

        for (uint ai = 0; ai < ADV_AREA_MAX; ++ai) {
            for (uint ci = 0; ci < ADV_COURCE_MAX; ++ci) {
                var cParam = tuningParam.GetTuningParamCourceOfAdv((int) ai, (int) ci);
                if (cParam != null) {
                    int gained = cParam.GetStarNum(enableMagnification);

                    if (starType == 2 && !cParam.IsTutorial()) {
                        gained = 0;
                    }
                    if (starType == 1 && cParam.IsTutorial()) {
                        gained = 0;
                    }

                    // 獲得スター数をインクリメント
                    starNum += gained;
                }
            }
        }

        return starNum;
    }

    /// <summary>
    /// Weights score attack at 60% and adventure at 40%, then floors the percentage; e.g. 0.5 and
    /// 0.75 give 0.3 + 0.3 = 0.6, so 60. When both are fully complete, 100 is returned directly
    /// rather than through the float sum.
    /// </summary>
    public int GetGameProgress(GameTuningParam tuningParam) {
        float scoreAttackProgress = GetGameProgressScoreAttack(tuningParam);
        float adventureProgress = GetGameProgressAdventure(tuningParam);
        if (scoreAttackProgress >= 1f && adventureProgress >= 1f){
            return 100;
        }
        float progress = scoreAttackProgress * 0.6f + adventureProgress * 0.4f;
        return Mathf.FloorToInt(progress * 100f);
    }
    
    /// <summary>
    /// Each non-practice course with a slot is worth 5 stars, so an unranked course (None) still
    /// raises the maximum while adding nothing; e.g. four courses earning 5, 3, 0 and 2 stars give
    /// 10 / 20 = 0.5.
    /// </summary>
    private float GetGameProgressScoreAttack(GameTuningParam tuningParam) {
        int maxStar = 0;
        int starNum = 0;
        for (uint ci = 0; ci < SA_COURCE_MAX; ++ci) {
            for (uint mi = 0; mi < SA_MODE_MAX; ++mi) {
                var cParam = tuningParam.GetTuningParamCourceTableOfScoreAttack((int) ci, (int) mi);
                if (cParam != null) {
                    if (cParam.GetScoreAttackMode() == GameTuningParamCource.ScoreAttackMode.Practice)
                        continue;

                    var saParam = this.GetSaParam(ci, mi);
                    if (saParam != null) {
                        var rank = cParam.GetScoreAttackRank((int) saParam.Score);
                        if (rank != PlayRank.None) {
                            // Rank index 0 gives 5 stars and index 5 or more gives 0, clamped to
                            // the range 0 to 5.
                            var starWCourse = Mathf.Clamp(6 - (int)rank - 1, 0, 5);
                            starNum += starWCourse;
                        }
                        maxStar += 5;
                    }
                }
            }
        }

        Debug.Log($"スコアアタック進捗率{(float)starNum / Mathf.Max(maxStar, 1)}%({starNum}/{Mathf.Max(maxStar, 1)})");
        // With no counted course maxStar is 0, so this returns 1.0 and an empty table counts as
        // complete.
        if (starNum >= maxStar) {
            return 1.0f;
        }
        return (float)starNum / Mathf.Max(maxStar, 1);
    }

    /// <summary>
    /// starType 0 counts tutorial and non-tutorial courses alike, and the maximum uses the
    /// magnified star counts; when no stars are obtainable, the result is also 1.0.
    /// </summary>
    private float GetGameProgressAdventure(GameTuningParam tuningParam) {
        int starNum = GetTotalStartNum(tuningParam, 0);
        int maxStar = GetEnableTotalStarNum(tuningParam, 0, true);
        
        Debug.Log($"アドベンチャー進捗率{(float)starNum / Mathf.Max(maxStar, 1)}%({starNum}/{Mathf.Max(maxStar, 1)})");
        if (starNum >= maxStar) {
            return 1.0f;
        }
        return (float)starNum / Mathf.Max(maxStar, 1);
    }

    /// <summary>
    /// Stored adventure result for one area and course slot. Value holds a score under score and
    /// boss rules or a frame count under time rules, and 0 means no record.
    /// </summary>
    [Serializable]
    public class AdvParam {
        [SerializeField] private int _courceId;
        [SerializeField] private int _gainedStarNum;
        [SerializeField] private long _value;
        [SerializeField] private int _playCount;
        [SerializeField] private int _clearCount;
        /// <summary>
        /// Difficulty starts at 1 and the skin, BGM and slant IDs start at -1; the record methods
        /// above leave them as set.
        /// </summary>
        [SerializeField] private int _difficulty = 1;
        [SerializeField] private int _charaSkinTableId = -1;
        [SerializeField] private int _mazeSkinTableId = -1;
        [SerializeField] private int _bgSkinTableId = -1;
        [SerializeField] private int _bossSkinTableId = -1;
        [SerializeField] private int _bgmId = -1;
        [SerializeField] private int _slantTypeId = -1;

        public AdvParam() {
        }

        public int CourceId {
            get { return _courceId; }
            set { _courceId = value; }
        }

        public int GainedStarNum {
            get { return _gainedStarNum; }
            set { _gainedStarNum = value; }
        }

        public long Value {
            get { return _value; }
            set { _value = value; }
        }

        public int PlayCount {
            get { return _playCount; }
            set { _playCount = value; }
        }

        public int ClearCount {
            get { return _clearCount; }
            set { _clearCount = value; }
        }

        public int Difficulty {
            get { return _difficulty; }
            set { _difficulty = value; }
        }

        public int CharaSkinTableId {
            get { return _charaSkinTableId; }
            set { _charaSkinTableId = value; }
        }

        public int MazeSkinTableId {
            get { return _mazeSkinTableId; }
            set { _mazeSkinTableId = value; }
        }

        public int BgSkinTableId {
            get { return _bgSkinTableId; }
            set { _bgSkinTableId = value; }
        }

        public int BossSkintableId {
            get { return _bossSkinTableId; }
            set { _bossSkinTableId = value; }
        }

        public int BgmId {
            get { return _bgmId; }
            set { _bgmId = value; }
        }

        public int SlantTypeId {
            get { return _slantTypeId; }
            set { _slantTypeId = value; }
        }

        /// <summary>
        /// Updates only the three fields the record logic compares; every other field keeps its
        /// value.
        /// </summary>
        public void Set(int courceId, int starNum, long value) {
            this.CourceId = courceId;
            this.GainedStarNum = starNum;
            this.Value = value;
        }
    }

    /// <summary>
    /// Stored score attack result for one course and mode slot; a Score of 0 means nothing is
    /// recorded, which SetUpdatedSaParam maps to the D border.
    /// </summary>
    [Serializable]
    public class SAParam {
        [SerializeField] private int _courceId;
        [SerializeField] private long _score;
        [SerializeField] private int _playCount;
        [SerializeField] private int _clearCount;
        /// <summary>
        /// Rank and PrevRank start at -1, and the methods above never assign them.
        /// </summary>
        [SerializeField] private int _rank = -1;
        [SerializeField] private int _prevRank = -1;
        [SerializeField] private int _charaSkinTableId = -1;
        [SerializeField] private int _mazeSkinTableId = -1;
        [SerializeField] private int _bgSkinTableId = -1;
        [SerializeField] private int _bossSkinTableId = -1;
        [SerializeField] private int _bgmId = -1;
        [SerializeField] private int _slantTypeId = -1;

        public SAParam() {
        }

        public int CourceId {
            get { return _courceId; }
            set { _courceId = value; }
        }

        public long Score {
            get { return _score; }
            set { _score = value; }
        }

        public int Rank {
            get { return _rank; }
            set { _rank = value; }
        }

        public int PrevRank {
            get { return _prevRank; }
            set { _prevRank = value; }
        }

        public int PlayCount {
            get { return _playCount; }
            set { _playCount = value; }
        }

        public int ClearCount {
            get { return _clearCount; }
            set { _clearCount = value; }
        }

        public int CharaSkinTableId {
            get { return _charaSkinTableId; }
            set { _charaSkinTableId = value; }
        }

        public int MazeSkinTableId {
            get { return _mazeSkinTableId; }
            set { _mazeSkinTableId = value; }
        }

        public int BgSkinTableId {
            get { return _bgSkinTableId; }
            set { _bgSkinTableId = value; }
        }

        public int BossSkintableId {
            get { return _bossSkinTableId; }
            set { _bossSkinTableId = value; }
        }
        
        public int BgmId {
            get { return _bgmId; }
            set { _bgmId = value; }
        }

        public int SlantTypeId {
            get { return _slantTypeId; }
            set { _slantTypeId = value; }
        }

        /// <summary>
        /// Writes only the ID and score, which are all that SetSaParam and SetUpdatedSaParam
        /// change.
        /// </summary>
        public void Set(int courceId, long score) {
            this.CourceId = courceId;
            this.Score = score;
        }
    }
}
