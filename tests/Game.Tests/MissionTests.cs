using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

// Missions: the mission XML that ModeLoad has QuestController load, a mission started as
// ModeGame.OnSetting starts it, and the game's notifications checked once a frame as GameFramework.PostUpdate does.
public class MissionTests : IDisposable
{
    const int Course = 20101;

    public void Dispose()
    {
        GameFramework.DeleteInstance();
        GameSetup.Clear();
    }

    // Goal 14 is the shipped "Training02" (brake, then eat a fruit); goal 18 stands beside it so that the goal is found by ID.
    static readonly string TrainingXml = MissionXml(Goal(14, Expr("EatFruitWithBrake"), Expr("EatFruit")), Goal(18, Expr("NextStageWithoutScoreDown")));

    [Fact]
    public void BrakeThenFruit_Accomplished()
    {
        StartMission(14, TrainingXml);
        Assert.Equal("CONTINUE", Frames(3));

        Quest.Call("NotifyUseBrake");
        Assert.Equal("CONTINUE", Frames(1));
        Quest.Call("NotifyEatFruit");
        Assert.Equal("SUCCEED", Frames(1));
        Assert.Equal(2, Quest.Call("GetExpressionIndex"));
    }

    [Fact]
    public void FruitWithoutBrake_Failed()
    {
        StartMission(14, TrainingXml);
        Quest.Call("NotifyEatFruit");
        Assert.Equal("FAILURE", Frames(3));
        Assert.Equal(-1, Quest.Call("GetResult", 0L));
    }

    [Fact]
    public void GoalMissingFromTheXml_NotWorking()
    {
        StartMission(99, TrainingXml);
        Assert.Equal("CONTINUE", Frames(1));
        Assert.Equal("NOT_WORKING", Frames(2));
    }

    // Each notification reaches the goal through its event class: the expression reads the counter that the event moves.
    [Theory]
    [InlineData("NextStageWithoutScoreDown", null, 0, "NotifyMoveMap", "SUCCEED")]
    [InlineData("NextStageWithoutScoreDown", null, 0, "NotifyScoreDown NotifyMoveMap", "FAILURE")]
    [InlineData("Reach500WithoutScoreDown", null, 0, "NotifyScore500", "SUCCEED")]
    [InlineData("EatSuperPowerCoockieWithRemaining", null, 0, "NotifyRemainingPacmanNum:2 NotifyEatPacmanOnMap", "CONTINUE")]
    [InlineData("EatSuperPowerCoockieWithRemaining", null, 0, "NotifyRemainingPacmanNum:2 NotifyEatPacmanOnMap NotifyEatPacmanOnMap", "SUCCEED")]
    [InlineData("CheckStock", "Stock", 2, "NotifyStockPacmanNum:2", "SUCCEED")]
    [InlineData("TrainGhostCount", "TrainLength", 2, "NotifyIncrimentTrainLength", "CONTINUE")]
    [InlineData("TrainGhostCount", "TrainLength", 2, "NotifyIncrimentTrainLength NotifyIncrimentTrainLength", "SUCCEED")]
    [InlineData("EatAfraidGhost", null, 0, "NotifyIndigatorTimeout", "FAILURE")]
    public void EventsMoveTheirGoal(string expression, string field, int value, string notifications, string expected)
    {
        StartMission(30, MissionXml(Goal(30, Expr(expression, field, value))));
        foreach (var n in notifications.Split(' '))
        {
            var parts = n.Split(':');
            Quest.Call(parts[0], parts.Skip(1).Select(a => (object)int.Parse(a)).ToArray());
        }
        Assert.Equal(expected, Frames(3));
    }

    // The XML that MissionGoal.XMLSaveTest writes: XmlSerializer of MissionGoal[], each expression tagged with its type.
    static string MissionXml(params string[] goals)
    {
        return "<?xml version=\"1.0\"?>\n<ArrayOfMissionGoal xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" "
            + "xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">" + string.Concat(goals) + "</ArrayOfMissionGoal>";
    }

    static string Goal(int id, params string[] expressions)
    {
        return "<MissionGoal><ID>" + id + "</ID><Label>stage" + id + "</Label><Title /><Expressions>"
            + string.Concat(expressions) + "</Expressions></MissionGoal>";
    }

    static string Expr(string type, string field = null, int value = 0)
    {
        return "<Expression xsi:type=\"" + type + "\">" + (field == null ? "" : "<" + field + ">" + value + "</" + field + ">") + "</Expression>";
    }

    // As ModeLoad, ModeGame.OnSetting and GameFramework.InitTimer do for an adventure course whose mission is goalId.
    static void StartMission(int goalId, string xml)
    {
        var tuning = ScriptableObject.CreateInstance<GameTuningParam>();
        tuning._paramCourceTable = new[] { new GameTuningParamCource { courceId = Course, courceMapId = 1, gameMode = 1, gameRule = 1000, missionGoalId = goalId, advAreaId = 1, advAreaSubId = 0 } };
        tuning._paramCourceMapTable = new[] { new GameTuningParamCourceMap { courceMapId = 1, paramMapTable = new[] { new GameTuningParamMap() } } };
        GameSetup.NewFramework(tuning, xml);
        Quest.Call("LoadMissionData");

        Singleton<Property>.Instance.GameSetting.Mode = Property.GameSettingParam.GameMode.ADVENTURE;
        Singleton<Property>.Instance.GameSetting.GetGameModeSetting().SetCourceId(Course);
        GameFramework.CreateInstance(null);
        Assert.True(GameFramework.Instance.GetMapFramework().Init());

        var tpc = tuning.GetTuningParamCource(Course);
        Quest.Call("StartMission", tpc.GetGameRule(), tpc.missionGoalId, tpc.goalValue1, tpc.goalValue2, tpc.goalValue3);
        Quest.Call("StartCheck");
    }

    // GameFramework.PostUpdate while playing: the queued notifications go to the script, then the mission is checked.
    static string Frames(int count)
    {
        object ret = null;
        for (int i = 0; i < count; i++)
        {
            Quest.Call("Update");
            ret = Quest.Call("CheckMission");
        }
        return ret.ToString();
    }
}

// QuestController is internal to the game assembly, so the tests reach it, and its singleton, by name.
static class Quest
{
    static readonly Type Type = typeof(Framework).Assembly.GetType("QuestController", true);
    static readonly Type Holder = typeof(Singleton<>).MakeGenericType(Type);

    public static void Reset()
    {
        Holder.GetMethod("Destroy").Invoke(null, null);
        Holder.GetMethod("Create").Invoke(null, null);
    }

    public static object Call(string method, params object[] args)
    {
        MethodInfo m = Type.GetMethod(method);
        try { return m.Invoke(m.IsStatic ? null : Holder.GetProperty("Instance").GetValue(null), args); }
        catch (TargetInvocationException e) { throw e.InnerException; }
    }
}

// What the first scene and the save give the code: the Framework object with its settings (its Awake, which needs the
// whole scene, is not run), the user profile with records bound to the courses as ModeEntrance binds them, fresh
// Property and QuestController singletons, and the save folder in a temp folder.
static class GameSetup
{
    static string s_Dir, s_OldData;

    public static Framework NewFramework(GameTuningParam tuning, string missionXml = null)
    {
        EngineLoop.Reset();
        Clear();
        s_OldData = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        s_Dir = Directory.CreateTempSubdirectory("game-tests").FullName;
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", s_Dir);
        Singleton<GameTuningParamCache>.Instance.Reset();
        Singleton<Property>.Destroy();
        Quest.Reset();

        var go = new GameObject("Framework");
        go.SetActive(false);
        var framework = go.AddComponent<Framework>();
        // The settings as the scene gives them (Resources/Settings/<type>), with the test's own tuning.
        foreach (var f in typeof(Framework).GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(f => typeof(ScriptableObject).IsAssignableFrom(f.FieldType)))
            f.SetValue(framework, f.FieldType == typeof(GameTuningParam) ? tuning : Resources.Load("Settings/" + f.FieldType.Name, f.FieldType));
        if (missionXml != null)
        {
            var asset = (TextAsset)Activator.CreateInstance(typeof(TextAsset), BindingFlags.NonPublic | BindingFlags.Instance, null,
                new object[] { Encoding.UTF8.GetBytes(missionXml), "TutorialMissions" }, null);
            typeof(Framework).GetField("_tutorialTextAsset", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(framework, asset);
        }
        typeof(SingletonMonoBehaviour<Framework>).GetField("monoInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, framework);

        framework.currentUserProfile = new UserInfo.UserProfile();
        framework.currentUserProfile.Init();
        framework.currentUserProfile.saveProperty.GetGameRecords().Init(tuning);
        return framework;
    }

    // The test class's Dispose: the temp save folder goes, and GAME_DATA_DIR is as it was.
    public static void Clear()
    {
        if (s_Dir == null) return;
        Directory.Delete(s_Dir, true);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", s_OldData);
        s_Dir = null;
    }
}
