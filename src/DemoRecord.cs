/*
 * Holds one course's demo replay as raw bytes, with its header info and play time, and turns the
 * bytes into a ReplayRecord on demand.
 */
using System;
using UniRx;
using UnityEngine;

[Serializable]
public class DemoRecord {
    [Tag(Comment = "コースID")]
    public int courceId;

    [Tag(Comment = "デモ再生時間")]
    public float demoTimeSec;

    [Tag(Comment = "デモリプレイ記録データ")]
    public byte[] demoReplayData;

    [Tag(Comment = "デモリプレイ記録情報")]
    public ReplayRecord.HeaderInfo demoReplayInfo = new ReplayRecord.HeaderInfo();

    public ReplayRecord GetReplayRecord() {
        var rec = new ReplayRecord();
        // When no data is stored, an empty ReplayRecord is returned.
        if (demoReplayData != null) {
            rec.Deserialize(demoReplayData, true, true);
        }
        return rec;
    }
}
