using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using GaltaRio;
using MisaRel;
using Steamworks;
using UnityEngine;
using Xunit;

// Steam as the game starts it: PlatformManageObject.Start creates SteamService, whose Update runs the callbacks.
static class SteamRig
{
    // Each test gets a fresh engine, fresh Steam singletons and an empty Steam store in its own temp folder;
    // seed may lay board files before the boards are first looked up.
    public static string Start(Action<string> seed = null, int cachedBoards = 30)
    {
        Clear();
        string dir = Path.Combine(Path.GetTempPath(), "t2-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        if (seed != null) seed(dir);
        new GameObject("PlatformManager").AddComponent<PlatformManageObject>();
        // FindBoardsCoroutine looks the boards up one after another; wait until Stage30 (or the given board) is cached.
        Pump(() => SteamService.Instance.GetTotalRankCount(cachedBoards) >= 0);
        return dir;
    }

    public static void Clear()
    {
        EngineLoop.Reset();
        string old = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        if (old != null && Path.GetFileName(old).StartsWith("t2-"))
        {
            if (Directory.Exists(old)) Directory.Delete(old, true);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
        }
        SetStatic(typeof(SteamService), "s_instance", null);
        SetStatic(typeof(SteamService), "s_EverInialized", false);
        SetStatic(typeof(X64ASyncFileManager), "s_instance", null);
        SetStatic(typeof(X64ASyncFileManager), "s_EverInialized", false);
        SetStatic(typeof(PlatformManageObject), "_ranking", null);
        SetStatic(typeof(PlatformManageObject), "_achievement", null);
        ((IList)GetStatic(typeof(SteamUserStats), "s_boards")).Clear();
        SetStatic(typeof(SteamUserStats), "s_achievements", null);
    }

    public static void Pump(Func<bool> done, int frames = 300)
    {
        for (int i = 0; i < frames; i++)
        {
            EngineLoop.RunFrame();
            if (done()) return;
        }
        throw new TimeoutException("no result after " + frames + " frames");
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++) EngineLoop.RunFrame();
    }

    // Other players on a board, in the stand-in's board file: steam id, score, UGC, details, name.
    public static void SeedBoard(string dir, string board, params int[] scores)
    {
        string folder = Path.Combine(dir, "steam", "leaderboards");
        Directory.CreateDirectory(folder);
        File.WriteAllLines(Path.Combine(folder, board + ".txt"),
            scores.Select((s, i) => string.Join("\t", 90000UL + (ulong)i, s, ulong.MaxValue, "", "Rival" + i)));
    }

    public static void SetStatic(Type type, string name, object value) { Field(type, name).SetValue(null, value); }
    static object GetStatic(Type type, string name) { return Field(type, name).GetValue(null); }

    static FieldInfo Field(Type type, string name)
    {
        var field = type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
        if (field == null) throw new MissingFieldException(type.Name, name);
        return field;
    }
}

public sealed class RankingTests : IDisposable
{
    public void Dispose() { SteamRig.Clear(); }

    static BaseRanking Ranking { get { return PlatformManageObject.Ranking; } }

    // As ModeRankingUpload sends it: the course's replay record, serialized and encrypted.
    static byte[] Replay(int courseId)
    {
        var record = new ReplayRecord();
        record.SetCourceId(courseId);
        record.SetInputRecordData(600, 600, Enumerable.Range(0, 600).Select(i => (byte)(i % 7)).ToArray());
        return record.Serialize(true);
    }

    static bool Upload(int courseId, ulong score, byte[] data = null)
    {
        bool? newRecord = null;
        bool failed = false;
        BaseRanking.sentRanking sent = r => newRecord = r;
        BaseRanking.sendRankingError error = m => failed = true;
        Ranking.SentRanking += sent;
        Ranking.SendRankingError += error;
        try
        {
            Assert.True(Ranking.SendGameDataByCourseID(courseId, score, data ?? Replay(courseId)));
            SteamRig.Pump(() => newRecord != null || failed);
        }
        finally
        {
            Ranking.SentRanking -= sent;
            Ranking.SendRankingError -= error;
        }
        // The save, share and attach of a top-50 replay finish a few frames after the success.
        SteamRig.Frames(5);
        Assert.False(failed);
        return newRecord.Value;
    }

    // The All / MyScore filters of ModeScoreBoard: ranks from firstRank on; null when the range is empty.
    static RankInfo[] Global(int courseId, int firstRank, int count = 30)
    {
        RankInfo[] got = null;
        bool done = false;
        BaseRanking.gotRankingList handler = list => { got = list; done = true; };
        Ranking.GotRankingList += handler;
        Assert.True(Ranking.RequestRankingList(courseId, firstRank, count));
        SteamRig.Pump(() => done);
        Ranking.GotRankingList -= handler;
        return got;
    }

    [Fact]
    public void UploadedScoreIsReadBackFromTheCoursesBoard()
    {
        // Course 10202 stands at index 12 of Framework.CourseIDTable: its board is Stage12, where a rival stands.
        SteamRig.Start(dir => SteamRig.SeedBoard(dir, "Stage12", 20000));
        Assert.Single(Global(10202, 1));

        Assert.True(Upload(10202, 12345));

        var list = Global(10202, 1);
        Assert.Equal(new[] { 20000UL, 12345UL }, list.Select(r => r.ScorePoint));
        Assert.Equal(2, list[1].Rank);
        Assert.Equal(2, Ranking.GetTotalRankCount());
        Assert.Null(Global(10102, 1));
    }

    // A board asked for while the start's own lookup of it is still pending answers too.
    [Fact]
    public void BoardAskedForDuringItsStartupLookupAnswers()
    {
        // Stage11 is cached, so the lookup of Stage12 (course 10202) is pending when its list is asked for.
        SteamRig.Start(dir => SteamRig.SeedBoard(dir, "Stage12", 20000), 11);
        Assert.Single(Global(10202, 1));
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(50, false)]
    public void ReplayIsAttachedToATop50ScoreAndDownloadsBack(int rivalsAbove, bool attached)
    {
        SteamRig.Start(dir => SteamRig.SeedBoard(dir, "Stage30", Enumerable.Range(0, rivalsAbove).Select(i => 900000 - i).ToArray()));
        byte[] replay = Replay(11003);
        Assert.True(Upload(11003, 1000, replay));

        var own = Assert.Single(Global(11003, rivalsAbove + 1, 1));
        Assert.Equal(attached, own.userInfo.under50);
        Assert.Equal(attached, own.userInfo.handle.m_UGCHandle != UGCHandle_t.Invalid.m_UGCHandle);
        byte[] got = null;
        BaseRanking.gotUserGameData handler = (info, data) => got = data;
        Ranking.GotUserGameData += handler;
        Assert.Equal(attached, Ranking.RequestUserGameData(11003, own.userInfo));
        if (attached)
        {
            SteamRig.Pump(() => got != null);
            Assert.Equal(replay, got);
            // ModeScoreBoard then plays it back.
            var record = new ReplayRecord();
            Assert.True(record.Deserialize(got, true, true));
            Assert.Equal(11003, record.GetCourceId());
        }
        Ranking.GotUserGameData -= handler;
    }
}
