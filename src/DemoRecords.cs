/*
 * Provides an editor-created asset that lists demo replays by course, with lookup by course ID and
 * a filter for the courses allowed to run demos.
 */
using System.Security.AccessControl;
using System.Security.Cryptography.X509Certificates;
using PCE2.Define;
using UnityEngine;

// ReSharper disable once CheckNamespace

[CreateAssetMenu(fileName = "DemoRecords", menuName = "Settings/DemoRecords", order = 1)]
public class DemoRecords : ScriptableObject {
    [Tag(Comment = "デモ記録テーブル")] public DemoRecord[] _demoRecordTable;
    private System.Collections.Generic.List<int> _atractCourceList = new System.Collections.Generic.List<int>(32);
    /// <summary>
    /// 指定したコースIDのデモ記録情報を取得する
    /// </summary>
    /// <param name="courceId"></param>
    /// <returns></returns>
    public DemoRecord GetDemoRecord(int courceId) {
        // Returns the first entry with a matching ID, or null when none matches; a null table
        // makes Array.Find throw.
        var rec = System.Array.Find(_demoRecordTable, p => p.courceId == courceId);
        return rec;
    }

    /// <summary>
    /// デモ再生可能なコースIDリストを取得する
    /// </summary>
    /// <returns></returns>
    public int[] GetAtractCourceIdList() {
        // The list field is reused and cleared on each call, and ToArray hands back a separate
        // array, so a later call does not change an earlier result.
        _atractCourceList.Clear();
        var globalParam = Framework.Instance.GetGameTuningParam();
        if (globalParam != null) {
            foreach (var record in _demoRecordTable) {
                var cource = globalParam.GetTuningParamCource(record.courceId);
                // Keeps only score attack courses that have demo replay enabled; when there is no
                // tuning data the result is an empty array.
                if (cource != null && cource.GetGameMode() == Property.GameSettingParam.GameMode.SCORE_ATTACK &&
                    cource.enableDemoReplay != 0) {
                    _atractCourceList.Add(record.courceId);
                }
            }
        }
        return _atractCourceList.ToArray();
    }

    /// <summary>
    /// デモ記録情報を設定する
    /// </summary>
    /// <param name="rec"></param>
    public void SetDemoRecord(ReplayRecord rec) {
    }
}
