using System;
using System.IO;
using System.Linq;
using System.Text;
using GaltaRio;
using MisaRel;
using UnityEngine;
using UserInfo;
using XInputDotNetPure;
using Xunit;

// The screens past the main menu, each opened from the start program by a key script (README, "Screens past the
// main menu"). Main menu: panel 0 tutorial, LEFT to panel 3 options, RIGHT to panel 1 score attack.
public class ScreenTests : IDisposable
{
    const string ToMainMenu = "1300:Return ";
    const string ToOptions = ToMainMenu + "1500:LeftArrow 1600:Return ";
    static readonly string s_TryDir = Environment.GetEnvironmentVariable("SCREEN_TRY_DIR");
    readonly string dir = s_TryDir ?? Path.Combine(Path.GetTempPath(), "screens-" + Guid.NewGuid().ToString("N"));

    public ScreenTests() { Directory.CreateDirectory(Path.Combine(dir, "config")); }

    public void Dispose() { if (s_TryDir == null) Directory.Delete(dir, true); }

    string Run(int frames, string keys, string account = "1")
    {
        string output = Start.Run(dir, account, "--frames", frames.ToString(), "--keys", keys);
        Assert.DoesNotContain("NotFound ModePrefabPath", output);
        return output;
    }

    // A save that the game's own save code writes (UserProfile.SaveProperty2), with course 15011 cleared and score
    // attack course 10401 played to rank S (its rank thresholds are 0): both locked panels open. SCREEN_TRY_DIR keeps
    // it (and the board below) in that folder for runs by hand.
    void WriteUnlockedSave()
    {
        using (new SaveWorld())
        {
            var profile = SaveWorld.NewProfile();
            var records = profile.saveProperty.GetGameRecords();
            records.Init(Resources.Load<GameTuningParam>("Settings/GameTuningParam"));
            records.GetAdvParam(15011).ClearCount = 1;
            records.GetSaParam(10401).PlayCount = 1;
            records.GetSaParam(10401).Score = 3000;
            bool saved = false;
            profile.OnSaved += () => saved = true;
            Assert.True(profile.SaveProperty2());
            SaveWorld.RunFramesUntil(() => saved);
            string file = SaveWorld.UserFile("AutoSave", "SaveData.dat");
            string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            string target = Path.Combine(dir, "config") + file.Substring(config.Length);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target, true);
        }
    }

    // Board "Stage04" (course 10401) filled through the game's upload path (W64Ranking, as ModeRankingUpload sends it)
    // by the accounts 2 and 3, with their replays, and by account 1 (the one that runs the start) with its saved score:
    // ranks 1-3.
    void FillBoard()
    {
        foreach (var entry in new[] { new { Account = "2", Score = 5000UL }, new { Account = "3", Score = 4000UL }, new { Account = "1", Score = 3000UL } })
        {
            Environment.SetEnvironmentVariable("STEAM_ACCOUNT_ID", entry.Account);
            SteamRig.Clear();
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(dir, "data"));
            new GameObject("PlatformManager").AddComponent<PlatformManageObject>();
            SteamRig.Pump(() => SteamService.Instance.GetTotalRankCount(30) >= 0);
            var record = new ReplayRecord();
            record.SetCourceId(10401);
            record.SetInputRecordData(600, 600, new byte[600]);
            bool sent = false;
            PlatformManageObject.Ranking.SentRanking += r => sent = true;
            Assert.True(PlatformManageObject.Ranking.SendGameDataByCourseID(10401, entry.Score, record.Serialize(true)));
            SteamRig.Pump(() => sent);
            SteamRig.Frames(5);
        }
        SteamRig.Clear();
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
        Environment.SetEnvironmentVariable("STEAM_ACCOUNT_ID", null);
    }

    OptionRecords SavedOptions()
    {
        string save = Assert.Single(Directory.GetFiles(dir, "SaveData.dat", SearchOption.AllDirectories));
        var json = Encoding.UTF8.GetString(Envelope.Open(File.ReadAllBytes(save)));
        return JsonUtility.FromJson<SaveProperty>(json).GetOptionRecords();
    }

    // Settings: RIGHT turns vibration off, DOWN and RIGHT x3 take brightness 0 to 3, DOWN to the confirm row, OK saves
    // and the dialog's OK closes the page. Audio: (one row down, the list keeps its row) LEFT x2 takes the SE volume down two steps, RU opens the details,
    // LEFT the eat-ghost volume, CANCEL back, DOWN x2 and OK save. The next run loads the settings back.
    [Fact]
    public void OptionsSettingsAndAudioAreSavedAndLoadedBack()
    {
        Run(3800, ToOptions + "1800:DownArrow 1900:Return 2000:RightArrow 2100:DownArrow 2200:RightArrow 2250:RightArrow "
            + "2300:RightArrow 2400:DownArrow 2450:Return 2650:Return 2900:DownArrow 3000:Return 3100:LeftArrow "
            + "3150:LeftArrow 3200:R 3350:LeftArrow 3400:Escape 3500:DownArrow 3550:DownArrow 3600:Return 3750:Return");
        var options = SavedOptions();
        Assert.False(options.SettingsOption.Vibration);
        Assert.Equal(3, options.SettingsOption.Gamma);
        Assert.Equal(new OptionRecords().AudioOption.SEVolume - 2, options.AudioOption.SEVolume);
        Assert.Equal(new OptionRecords().AudioOption.EatGhostVolume - 1, options.AudioOption.EatGhostVolume);

        string output = Run(2000, ToOptions + "1800:DownArrow 1900:Return");
        Assert.Contains("ModeOptionSettings/SelectGroup/VibrationGroup/OnOffGroup/OffGroup/Background [Image]", output);
    }

    // Settings with pad 1 attached (JOYSTICKS=1), whose A starts the title, so it is the controller that rumbles; in
    // this process, as the start program runs, so that the XInput stand-in can be read. RIGHT turns vibration off: no
    // rumble; LEFT turns it on and the test rumble (pattern 1: both motors full) reaches pad One.
    [Fact]
    public void SettingsTestRumbleReachesThePad()
    {
        Environment.SetEnvironmentVariable("JOYSTICKS", "1");
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(dir, "data"));
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(dir, "config"));
        try
        {
            EngineLoop.Reset();
            SteamRig.Clear();
            Start.LoadFirstScene();
            Play(2010, "1300:Joystick1Button0 1500:LeftArrow 1600:Joystick1Button0 1800:DownArrow 1900:Joystick1Button0 2000:RightArrow");
            Assert.Equal(new[] { 0f, 0f }, PadOneMotors());
            Play(2020, "2011:LeftArrow");
            Assert.Equal(new[] { 1f, 1f }, PadOneMotors());
        }
        finally
        {
            EngineLoop.Reset();
            foreach (var name in new[] { "JOYSTICKS", "GAME_DATA_DIR", "XDG_CONFIG_HOME" }) Environment.SetEnvironmentVariable(name, null);
        }
    }

    // The motor values that the XInput stand-in's pad One last got (the pad's own state, read as a device would feel it).
    static float[] PadOneMotors()
    {
        var motors = (float[,])typeof(GamePad).GetField("s_Motors", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
        return new[] { motors[0, 0], motors[0, 1] };
    }

    // The frame loop up to that frame, with the keys as the start's --keys holds them (one frame each).
    static void Play(int until, string keys)
    {
        var script = keys.Split(' ').Select(k => k.Split(':')).ToLookup(k => int.Parse(k[0]), k => Enum.Parse<KeyCode>(k[1]));
        while (Time.frameCount < until)
        {
            int frame = Time.frameCount + 1;
            foreach (var key in script[frame]) Input.SetKey(key, true);
            foreach (var key in script[frame - 1]) Input.SetKey(key, false);
            EngineLoop.RunFrame();
        }
    }

    // How to play (options row 0) shows its index frame; CANCEL goes back, UP and OK open the user support page
    // (row 4), CANCEL back, UP and OK the credits (row 3), which scroll their one entry and end by themselves.
    [Fact]
    public void OptionPagesOpenAndGoBackToTheList()
    {
        Assert.Contains("ModeOptionHowToPlay/IndexGroup/ClientGroup/Frame [Image]", Run(2000, ToOptions + "1900:Return"));

        string output = Run(3200, ToOptions + "1900:Return 2000:Escape 2200:UpArrow 2300:Return 2450:Escape "
            + "2650:UpArrow 2700:Return");
        Assert.Contains("ModeOptionMain/SelectGroup/ListGroup/Frame [Image]", output);
        Assert.DoesNotContain("ModeOptionCredits", output);
    }

    // Tutorial (panel 0): its one area holds the two tutorial courses; RIGHT and OK start the game (the wait icon).
    [Fact]
    public void TutorialCourseSelectStartsTheGame()
    {
        Assert.Contains("ModeTutorialCourseSelect/TutoAdvCourseSelectSystem/CourseListGroup/CourseList/AreaGroup0/IconGroup/Course15011",
            Run(1800, ToMainMenu + "1600:Return"));
        string output = Run(2000, ToMainMenu + "1600:Return 1800:RightArrow 1900:Return");
        Assert.Contains("UICanvas/WaitIcon/Image [Image]", output);
        Assert.DoesNotContain("ModeTutorialCourseSelect", output);
    }

    // Adventure (panel 2, opened by the save): R1 turns to the second area.
    [Fact]
    public void AdventureCourseSelectChangesTheArea()
    {
        WriteUnlockedSave();
        string output = Run(3200, ToMainMenu + "2700:RightArrow 2800:Return 3000:D");
        Assert.Contains("ModeAdventureCourseSelect/TutoAdvCourseSelectSystem/CourseInfoGroup/TextGroup/AreaName [Text] \"2-1\"", output);
        Assert.Contains("ModeAdventureCourseSelect/AreaGroup/Icon1/Select [Image]", output);
    }

    // Score attack (panel 1, opened by the save): OK on the first-entry how-to, RIGHT x3 to course 10401, RL reads the
    // own rank from the board; the save keeps both.
    [Fact]
    public void ScoreAttackCourseSelectReadsTheOwnRank()
    {
        WriteUnlockedSave();
        FillBoard();
        string output = Run(3800, ToMainMenu + "2700:Return 3000:Return 3300:RightArrow 3350:RightArrow 3400:RightArrow 3500:H");
        Assert.Contains("ModeScoreAttackCourseSelect/InfomationGroup/ClientGroup/UnlockGroup/RankGroup/Ranking/Rank [Text] \"3\"", output);
        string save = Assert.Single(Directory.GetFiles(dir, "SaveData.dat", SearchOption.AllDirectories));
        var records = JsonUtility.FromJson<SaveProperty>(Encoding.UTF8.GetString(Envelope.Open(File.ReadAllBytes(save)))).GetGameRecords();
        Assert.False(records.IsInitScoreAttack());
        records.Init(Resources.Load<GameTuningParam>("Settings/GameTuningParam"));
        Assert.Equal(3, records.GetSaParam(10401).Rank);
    }

    // Score board (RU on course 10401): around me first, then RU, UP, OK to the global list, whose top entry is chosen;
    // OK downloads its replay and starts it (the wait icon).
    [Fact]
    public void ScoreBoardListsTheBoardAndStartsAReplay()
    {
        WriteUnlockedSave();
        FillBoard();
        string keys = ToMainMenu + "2700:Return 3000:Return 3300:RightArrow 3350:RightArrow 3400:RightArrow 3500:R 3850:R 3900:UpArrow 3950:Return ";
        string output = Run(4100, keys);
        Assert.Contains("RecordItem1/Selected [Image]", output);
        Assert.Contains("RecordItem1/Score [Text] \"5,000\"", output);
        Assert.Contains("RecordItem3/Score [Text] \"3,000\"", output);
        Assert.Contains("UICanvas/WaitIcon/Image [Image]", Run(4400, keys + "4200:Return"));
    }
}
