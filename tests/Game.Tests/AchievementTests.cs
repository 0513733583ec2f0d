using System;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

public sealed class AchievementTests : IDisposable
{
    const int Course = 10101;
    // The raw table value that the course reads as score attack.
    static readonly int ScoreAttack = Enumerable.Range(0, 3).First(v => new GameTuningParamCource { gameMode = v }.GetGameMode() == Property.GameSettingParam.GameMode.SCORE_ATTACK);

    public void Dispose() { SteamRig.Clear(); }

    // The Framework that the scene holds, without its Awake (which boots the whole game): its tuning asset with one
    // score-attack course, and a user profile whose records ModeEntrance has bound to the tuning.
    static void StartFramework(int saMode)
    {
        var tuning = UnityEngine.Object.Instantiate(Resources.Load<GameTuningParam>("Settings/GameTuningParam"));
        tuning._paramCourceTable = new[] {
            new GameTuningParamCource { courceId = Course, gameMode = ScoreAttack, saColumnIdx = 0, saRowIdx = saMode,
                rankValueS = 10000, rankValueA = 8000, rankValueB = 6000, rankValueC = 4000, rankValueD = 2000 },
        };
        var go = new GameObject("Framework");
        go.SetActive(false);
        var framework = go.AddComponent<Framework>();
        typeof(Framework).GetField("_gameTuningParam", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(framework, tuning);
        framework.currentUserProfile = new UserInfo.UserProfile();
        framework.currentUserProfile.Init();
        framework.currentUserProfile.saveProperty.GetGameRecords().Init(tuning);
        SteamRig.SetStatic(typeof(SingletonMonoBehaviour<Framework>), "monoInstance", framework);
        Singleton<GameTuningParamCache>.Instance.Reset();
        Singleton<Property>.Destroy();
        // Framework.Awake's Singleton<QuestController>.Create() (the class is internal to the game).
        typeof(Singleton<>).MakeGenericType(typeof(Framework).Assembly.GetType("QuestController")).GetProperty("Instance").GetValue(null);
    }

    static string[] Achieved(string dir)
    {
        string file = Path.Combine(dir, "steam", "users", SteamUser.GetSteamID().GetAccountID().m_AccountID.ToString(), "achievements.txt");
        return File.Exists(file) ? File.ReadAllLines(file).OrderBy(a => a, StringComparer.Ordinal).ToArray() : new string[0];
    }

    // GameFramework at game end: QuestController.StoreScoreAttackResult stores the score, then
    // CheckResultAchievement(GameEnd) sends what the stored rank earns.
    [Theory]
    [InlineData(0, 8500, GamePlayInfo.CheckPhase.GameEnd, false, "Achievement_10,Achievement_9")]
    [InlineData(2, 6000, GamePlayInfo.CheckPhase.GameEnd, false, "Achievement_18")]
    [InlineData(0, 1000, GamePlayInfo.CheckPhase.GameEnd, false, "")]
    [InlineData(0, 8500, GamePlayInfo.CheckPhase.ResultEnd, false, "")]
    [InlineData(0, 8500, GamePlayInfo.CheckPhase.GameEnd, true, "")]
    public void ScoreAttackRankUnlocksItsAchievements(int saMode, long score, GamePlayInfo.CheckPhase phase, bool replay, string expected)
    {
        string dir = SteamRig.Start();
        StartFramework(saMode);
        if (replay) Singleton<Property>.Instance.ReplayParam.ReplayModeType = Property.ReplayParamData.ReplayType.RANKINGBOARD;
        var info = new GamePlayInfo();
        info.Init(Course);
        var result = new GameRecords.SAParam();
        result.Set(Course, score);
        Framework.Instance.currentUserProfile.saveProperty.GetGameRecords().SetUpdatedSaParam(result);

        info.CheckResultAchievement(phase);

        Assert.Equal(expected, string.Join(",", Achieved(dir)));
    }
}
