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
    public static string Start(Action<string> seed = null)
    {
        Clear();
        string dir = Path.Combine(Path.GetTempPath(), "t2-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        if (seed != null) seed(dir);
        new GameObject("PlatformManager").AddComponent<PlatformManageObject>();
        // FindBoardsCoroutine looks the boards up one after another; wait until Stage30 is cached.
        Pump(() => SteamService.Instance.GetTotalRankCount(30) >= 0);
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

    // Course select's RL refresh and the MyScore filter: null when the user has no entry.
    static RankInfo OwnRank(int courseId)
    {
        RankInfo got = null;
        bool done = false;
        BaseRanking.gotOwnRank handler = info => { got = info; done = true; };
        Ranking.GotOwnRank += handler;
        Assert.True(Ranking.RequestGetOwnRank(courseId));
        SteamRig.Pump(() => done);
        Ranking.GotOwnRank -= handler;
        return got;
    }

    static RankInfo[] Friends(int courseId)
    {
        RankInfo[] got = null;
        bool done = false;
        BaseRanking.gotFriendList handler = list => { got = list; done = true; };
        Ranking.GotFriendList += handler;
        Assert.True(Ranking.RequestFriendRankingList(courseId, 0, 30));
        SteamRig.Pump(() => done);
        Ranking.GotFriendList -= handler;
        return got;
    }

    [Fact]
    public void UploadedScoreIsReadBackFromTheCoursesBoard()
    {
        string dir = SteamRig.Start();
        Assert.Null(Global(10202, 1));

        Assert.True(Upload(10202, 12345));

        var list = Global(10202, 1);
        var own = Assert.Single(list);
        Assert.Equal(1, own.Rank);
        Assert.Equal(12345UL, own.ScorePoint);
        Assert.Equal(Environment.UserName, own.UserName);
        Assert.Equal(1, Ranking.GetTotalRankCount());
        // Course 10202 stands at index 12 of Framework.CourseIDTable.
        Assert.True(File.Exists(Path.Combine(dir, "steam", "leaderboards", "Stage12.txt")));
        Assert.Null(Global(10102, 1));
    }

    [Fact]
    public void KeepBestKeepsTheHigherScore()
    {
        SteamRig.Start();
        Assert.Null(OwnRank(10301));

        Assert.True(Upload(10301, 5000));
        Assert.False(Upload(10301, 3000));
        Assert.Equal(5000UL, OwnRank(10301).ScorePoint);

        Assert.True(Upload(10301, 7000));
        Assert.Equal(7000UL, OwnRank(10301).ScorePoint);
    }

    [Fact]
    public void AroundMeListIsCentredOnTheOwnRank()
    {
        // 60 rivals from 100000 down by 1000: 40 of them stay above 60500.
        SteamRig.Start(dir => SteamRig.SeedBoard(dir, "Stage05", Enumerable.Range(0, 60).Select(i => 100000 - i * 1000).ToArray()));
        Assert.True(Upload(10501, 60500));

        var own = OwnRank(10501);
        Assert.Equal(41, own.Rank);
        // ModeScoreBoard's MyScore filter asks for 30 ranks from own rank - 15.
        var list = Global(10501, Mathf.Max(own.Rank - 15, 1));
        Assert.Equal(Enumerable.Range(26, 30), list.Select(r => r.Rank));
        Assert.Equal(61, Ranking.GetTotalRankCount());
        Assert.Equal(60500UL, list.Single(r => r.UserName == Environment.UserName).ScorePoint);
        Assert.Equal(list.Select(r => r.Rank <= 50), list.Select(r => r.userInfo.under50));
    }

    [Fact]
    public void FriendsListHoldsTheUsersOwnEntry()
    {
        SteamRig.Start(dir => SteamRig.SeedBoard(dir, "Stage07", 90000, 80000));
        Assert.Null(Friends(10701));
        Assert.Equal(-1, Ranking.GetFriendTotalRankCount());

        Upload(10701, 5000);
        var own = Assert.Single(Friends(10701));
        Assert.Equal(3, own.Rank);
        Assert.Equal(5000UL, own.ScorePoint);
        Assert.Equal(1, Ranking.GetFriendTotalRankCount());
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
