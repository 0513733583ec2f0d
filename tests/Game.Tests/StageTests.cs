using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UI;
using UnityEngine;
using Xunit;

// A stage and the screens around it, in the start program's scene booted in this process to the title; each test
// then starts a game or opens a screen as ModeGame does. The stage itself stops where the code waits for the in-game
// HUD, a blank prefab of the encrypted bundles (README, "Stage play").
public class StageTests : IDisposable
{
    readonly string dir = Directory.CreateTempSubdirectory("stage").FullName;

    public void Dispose()
    {
        EngineLoop.Reset();
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
        Directory.Delete(dir, true);
    }

    static ModeManager Modes { get { return ModeManager.Instance; } }
    static Property Prop { get { return Singleton<Property>.Instance; } }

    // As the start program: the first scene's objects, then frames until the title is up.
    void Boot()
    {
        SteamRig.Clear();
        Directory.CreateDirectory(Path.Combine(dir, "config"));
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(dir, "data"));
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(dir, "config"));
        Start.LoadFirstScene();
        Until(() => Modes != null && IsUp<ModeTitle>(), 2000);
    }

    // A score-attack game of course 10401 as the course select (or, with a replay type, the score board) starts it;
    // it waits for the HUD.
    ModeGame StartGame(Property.ReplayParamData.ReplayType replay = Property.ReplayParamData.ReplayType.NONE)
    {
        Boot();
        Modes.GetMode<ModeTitle>().End(false);
        Until(() => Modes.GetMode<ModeTitle>() == null);
        Prop.GameSetting.Mode = Property.GameSettingParam.GameMode.SCORE_ATTACK;
        Prop.GameSetting.ScoreAttackSetting.SetCourceId(10401);
        Prop.ReplayParam.ReplayModeType = replay;
        var game = Modes.CreateMode<ModeGame>();
        Frames(30);
        return game;
    }

    // The screen of that type is open, its set-up done.
    static bool IsUp<T>() where T : ModeBase
    {
        var mode = Modes.GetMode<T>();
        return mode != null && Get(mode, "_state").ToString() == "Active";
    }

    // An adventure game of the tutorial course 15011, given a mission with a hint (test data: the shipped goals hold ids
    // only), or made a time course with no mission, at the setting phase: SKIN_LOAD_END, which the bundles' skins would
    // send, has ModeGame start the mission and open ModeAdventureReady.
    ModeGame StartAdventure(int gameRule = 0)
    {
        Boot();
        Modes.GetMode<ModeTitle>().End(false);
        Until(() => Modes.GetMode<ModeTitle>() == null);
        var course = Framework.Instance.GetGameTuningParam().GetTuningParamCource(15011);
        course.gameRule = gameRule;
        course.missionGoalId = gameRule == 0 ? 1 : -1;  // a time course has no mission
        if (gameRule == 0)
        {
            string xml = "<ArrayOfMissionGoal xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><MissionGoal><ID>1</ID><Label>l</Label>"
                + "<Title /><HintID>h</HintID><Expressions><Expression xsi:type=\"EatFruit\" /></Expressions></MissionGoal></ArrayOfMissionGoal>";
            var asset = Activator.CreateInstance(typeof(TextAsset), BindingFlags.NonPublic | BindingFlags.Instance, null,
                new object[] { System.Text.Encoding.UTF8.GetBytes(xml), "TutorialMissions" }, null);
            typeof(Framework).GetField("_tutorialTextAsset", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Framework.Instance, asset);
            Quest.Call("LoadMissionData");
        }
        Prop.GameSetting.Mode = Property.GameSettingParam.GameMode.ADVENTURE;
        Prop.GameSetting.AdventureSetting.SetCourceId(15011);
        var game = Modes.CreateMode<ModeGame>();
        Frames(30);
        game.Notify(ModeGame.NotifyLabel.SKIN_LOAD_END);
        return game;
    }

    // That game in play: OK on the hint, then on the ready screen.
    ModeGame PlayAdventure()
    {
        var game = StartAdventure();
        Until(IsUp<ModeShowHint>);
        Press(KeyCode.Return);
        Until(IsUp<ModeAdventureReady>);
        Press(KeyCode.Return);
        Until(() => Get(game, "_gamePhase").ToString() == "PLAYING");
        return game;
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n; i++) EngineLoop.RunFrame();
    }

    static void Until(Func<bool> done, int frames = 600)
    {
        for (int i = 0; i < frames && !done(); i++) EngineLoop.RunFrame();
        Assert.True(done(), "not reached in " + frames + " frames; modes " + (Modes == null ? "-" : string.Join(",", Modes.GetModeList().Select(m => m.GetType().Name + ":" + Get(m, "_state")))));
    }

    static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        EngineLoop.RunFrame();
        Input.SetKey(key, false);
        Frames(60);
    }

    static object Get(object o, string name)
    {
        for (var t = o.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
            if (f != null) return f.GetValue(o);
        }
        return null;
    }

    // The attract demo: the focused window's title, left alone for 90 seconds, starts a replay of the course that
    // DemoRecords lists (score attack 10401); the stage then waits for its HUD, like any other.
    [Fact]
    public void IdleTitleStartsTheAttractDemo()
    {
        Boot();
        Until(() => Modes.GetMode<ModeGame>() != null, 90 * 60 + 300);
        Assert.Equal(Property.ReplayParamData.ReplayType.ATRACT_DEMO, Prop.ReplayParam.ReplayModeType);
        Assert.Equal(10401, Prop.GameSetting.GetGameModeSetting().GetCourceId());
        Until(() => Get(Get(GameFramework.Instance, "_gameStateController"), "_curState") is StateGameLoading);
    }

    // The score-attack course select (opened as the main menu opens it): OK on its first course starts a game of that
    // course, which waits for the HUD. (The tutorial select and the score board start theirs in ScreenTests.)
    [Fact]
    public void ScoreAttackCourseSelectStartsTheGame()
    {
        Boot();
        Modes.GetMode<ModeTitle>().End(false);
        Until(() => Modes.GetMode<ModeTitle>() == null);
        Prop.GameSetting.Mode = Property.GameSettingParam.GameMode.SCORE_ATTACK;
        Modes.CreateMode<ModeScoreAttackCourseSelect>();
        Until(IsUp<ModeScoreAttackCourseSelect>);
        Press(KeyCode.Return);
        Until(() => Get(Get(GameFramework.Instance, "_gameStateController"), "_curState") is StateGameLoading);
        Assert.Equal(10101, Prop.GameSetting.ScoreAttackSetting.GetCourceId());
    }

    // Pause, opened as ModeGame.UpdatePause opens it on PAUSE (pausing is allowed once the HUD's READY GO has
    // started play): resume, how to play, exit; exit and Yes restart the game from its setting screen
    // (RestartGame(2)): ModeScoreAttackRetry starts a new ModeGame.
    [Fact]
    public void PauseExitRestartsTheGame()
    {
        var game = StartGame();
        Modes.CreateMode<ModePause>();
        Until(IsUp<ModePause>);
        Frames(60);
        Press(KeyCode.DownArrow);
        Press(KeyCode.DownArrow);
        Press(KeyCode.Return);
        Press(KeyCode.UpArrow);  // the Yes/No dialog opens on No
        Press(KeyCode.Return);
        Until(() => Modes.GetMode<ModeGame>() != null && Modes.GetMode<ModeGame>() != game);
        Assert.Equal(Property.GameSettingParam.RestartType.SETTING, Prop.GameSetting.RestartPoint);
        Assert.Null(Modes.GetMode<ModePause>());
    }

    // Score-attack setting, which ModeGame.OnSetting opens once the skins are loaded (SKIN_LOAD_END): on its start
    // row OK starts play (SettingAction 0). (Moving to the skin rows throws at SkinSettingSystem.cs:713: the skin tables
    // are empty.)
    [Fact]
    public void ScoreAttackSettingStartsPlay()
    {
        var game = StartGame();
        game.Notify(ModeGame.NotifyLabel.SKIN_LOAD_END);
        Until(IsUp<ModeScoreAttackSetting>);
        Assert.Equal("SETTING", Get(game, "_gamePhase").ToString());
        Press(KeyCode.Return);
        Until(() => Get(game, "_gamePhase").ToString() == "PLAYING");
        Assert.Null(Modes.GetMode<ModeScoreAttackSetting>());
    }

    // End of a score-attack game, from the game over as GameFramework sends it: the result is stored, the
    // save (ModeSaveData), the upload of a better score (ModeRankingUpload), then the result screen. Its end (ResultEnd,
    // which the bar graph sends on OK) retries: ModeScoreAttackRetry starts a new ModeGame.
    [Fact]
    public void GameEndSavesUploadsShowsTheResultAndRetries()
    {
        var game = StartGame();
        GameFramework.Instance.GetGamePlayInfo().ScoreMng.Score.Total = 1234;
        // The run's replay, as GamePlayInput.End leaves it when play ends.
        Prop.SetReplayRecord(10401, ReplayTests.Record(10401), true);
        GameFramework.Instance.Notify(GameFramework.NotifyLabel.GAMEOVER_COMPLETE);
        Until(() => Modes.GetMode<ModeSaveData>() != null);
        Until(() => Modes.GetMode<ModeRankingUpload>() != null);
        Until(() => Modes.GetMode<ModeLineGraphResult>() != null);
        Assert.Equal(1234, Framework.Instance.currentUserProfile.saveProperty.GetGameRecords().GetSaParam(10401).Score);
        // The save's and the upload's icons go with them.
        Assert.Null(GameObject.Find("SavingIcon(Clone)"));
        Assert.Null(GameObject.Find("LoadingIcon(Clone)"));
        game.Notify(ModeGame.NotifyLabel.RESULT_END);
        Until(() => Modes.GetMode<ModeGame>() != null && Modes.GetMode<ModeGame>() != game);
    }

    // The score results, opened as ModeGame's result phase opens them, with the fruit icons of a loaded character
    // skin (test data: the skin's bundle is blank, and without them both graphs stop at ModeGraphResultBase.cs:134; the
    // running characters' models stay blank): OK on the line graph opens the bar graph, whose CANCEL goes back to the
    // line graph and whose OK ends the result: ModeScoreAttackRetry starts a new ModeGame.
    [Fact]
    public void BarGraphGoesBackToTheLineGraphOrEndsTheResult()
    {
        var game = StartGame();
        var skin = ScriptableObject.CreateInstance<CharaDependentSettingParam>();
        typeof(CharaDependentSettingParam).GetField("_fruitIcons", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(skin, new[] { Resources.Load<Sprite>("Fruit") });
        typeof(DisplayGame).GetField("_charaDependentSettingParam", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, skin);
        GameFramework.Instance.GetGamePlayInfo().ScoreMng.Score.Total = 1234;
        var setPhase = typeof(ModeGame).GetMethod("SetPhase", BindingFlags.NonPublic | BindingFlags.Instance);
        setPhase.Invoke(game, new[] { Enum.Parse(setPhase.GetParameters()[0].ParameterType, "RESULT") });
        Until(IsUp<ModeLineGraphResult>);
        Press(KeyCode.Return);
        Until(IsUp<ModeBarGraphResult>);
        Assert.Equal("1,234", GameObject.Find("ResultCanvas/ModeBarGraphResult/OtherGroup/TotalScoreGroup/Score").GetComponent<UnityEngine.UI.Text>().text);
        Press(KeyCode.Escape);
        Until(IsUp<ModeLineGraphResult>);
        Press(KeyCode.Return);
        Until(IsUp<ModeBarGraphResult>);
        Press(KeyCode.Return);
        Until(() => Modes.GetMode<ModeGame>() != null && Modes.GetMode<ModeGame>() != game);
        DisplayGame.UnloadCharaSkin();
    }

    // The end of a ranked replay from the score board: the line-graph result skips its graph in a replay's exit
    // and ends the result, and ModeGame goes back to the score board. (It then waits for the menu skybox, which the
    // blank skybox bundle never gives: README, "Stage play".)
    [Fact]
    public void RankedReplayEndsOnTheScoreBoard()
    {
        var game = StartGame(Property.ReplayParamData.ReplayType.RANKINGBOARD);
        game.Notify(ModeGame.NotifyLabel.DEMO_PLAY_END);
        Until(() => Modes.GetMode<ModeLineGraphResult>() != null);
        Until(() => Modes.GetMode<ModeLineGraphResult>() == null && Get(game, "_nextMode").ToString() == "RANKINGBOARD");
    }

    // Adventure ready on a mission course: the hint opens by itself on a first try (ModeShowHint; OK closes it),
    // then OK starts play and hands the mission rows to ModeShowMission.
    [Fact]
    public void AdventureReadyShowsTheHintThenStartsPlay()
    {
        var game = StartAdventure();
        Until(IsUp<ModeShowHint>);
        Assert.True(IsUp<ModeAdventureReady>() == false);
        Press(KeyCode.Return);
        Until(() => Modes.GetMode<ModeShowHint>() == null && IsUp<ModeAdventureReady>());
        Press(KeyCode.Return);
        Until(() => Get(game, "_gamePhase").ToString() == "PLAYING");
        Until(IsUp<ModeShowMission>);
    }

    // The mission shown in play (ModeShowMission): its row follows the mission; GAME_END (pause's exit) closes it.
    [Fact]
    public void ShowMissionKeepsTheMissionUntilTheGameEnds()
    {
        PlayAdventure();
        Until(IsUp<ModeShowMission>);
        var mission = Modes.GetMode<ModeShowMission>();
        Assert.NotNull(((GameObject)Get(mission, "mBaseObject")).transform.Find("MissionGroup/Mission0"));
        var message = new ModeManager.SEventParam { type = ModeManager.EventType.OutGame, outgameMessage = OutGameMessage.GAME_END };
        Modes.NotifyEvent(ref message);
        Until(() => Modes.GetMode<ModeShowMission>() == null);
    }

    // Adventure setting (skins, camera, BGM), opened with RU from the ready screen of a time course (its difficulty
    // panel): CANCEL goes back to the ready screen, whose OK starts play.
    [Fact]
    public void AdventureSettingGoesBackToTheReadyScreen()
    {
        var game = StartAdventure(2000);
        Until(IsUp<ModeAdventureReady>);
        Press(KeyCode.R);
        Until(IsUp<ModeAdventureSetting>);
        Press(KeyCode.Escape);
        Until(() => Modes.GetMode<ModeAdventureSetting>() == null);
        Press(KeyCode.Return);
        Until(() => Get(game, "_gamePhase").ToString() == "PLAYING");
    }

    // The end of an adventure game: the game over goes through the save to the adventure result; RU retries
    // from READY GO (RestartGame(0)) through ModeAdventureRetry to a new ModeGame.
    [Fact]
    public void AdventureResultRetries()
    {
        var game = PlayAdventure();
        GameFramework.Instance.Notify(GameFramework.NotifyLabel.GAMEOVER_COMPLETE);
        Until(IsUp<ModeAdventureResult>);
        Press(KeyCode.R);  // the first press ends the result's animation
        Press(KeyCode.R);
        Until(() => Modes.GetMode<ModeGame>() != null && Modes.GetMode<ModeGame>() != game);
        Assert.Equal(Property.GameSettingParam.RestartType.READY_GO, Prop.GameSetting.RestartPoint);
    }

    // ModeAging beside the boot, as `--aging` creates it: its presses take the title and the main menu into the chosen
    // panel's course select, and its CANCEL on a screen it has no rule for brings the main menu back.
    [Fact]
    public void AgingRunWalksTheTitleAndTheMainMenuByItself()
    {
        Boot();
        Modes.CreateMode<ModeAging>();
        Until(() => Modes.GetMode<ModeTutorialCourseSelect>() != null, 3000);
        Until(() => Modes.GetMode<ModeMainMenu>() != null);
    }
}
