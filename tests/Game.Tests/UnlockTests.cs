using System.IO;
using System.Reflection;
using PCE2.Define;
using UI;
using UnityEngine;
using Xunit;

// Content locks: the main menu's panels and the skins unlocked by course progress, and the
// leaderboard index of a course.
public class UnlockTests : System.IDisposable
{
    const int SaCourse = 10401;
    const int AdvCourse = 20101;

    public void Dispose() { GameSetup.Clear(); }

    // Score Attack course 10401 ranks S..D from 5000 down to 1000 points; adventure course 20101 is the last of area 2,
    // the last adventure area.
    static GameTuningParam Tuning()
    {
        var tuning = ScriptableObject.CreateInstance<GameTuningParam>();
        tuning._paramCourceTable = new[]
        {
            new GameTuningParamCource { courceId = SaCourse, gameMode = 0, saColumnIdx = 0, saRowIdx = 0,
                rankValueS = 5000, rankValueA = 4000, rankValueB = 3000, rankValueC = 2000, rankValueD = 1000 },
            new GameTuningParamCource { courceId = AdvCourse, gameMode = 1, advAreaId = 2, advAreaSubId = 0 },
        };
        tuning._paramAreaTable = new[] { new GameTuningParamAdvArea { advAreaId = 2 } };
        tuning._paramCharaSkinTable = new GameTuningParamCharaSkin[0];
        tuning._paramMazeSkinTable = new GameTuningParamMazeSkin[0];
        tuning._paramBGSkinTable = new GameTuningParamBGSkin[0];
        tuning._paramBgmTable = new GameTuningParamBgm[0];
        return tuning;
    }

    // Main menu: Score Attack opens once course 15011 is cleared, Adventure once SA course 10401 has been played to a
    // rank above E. ModeMainMenu decides in _InitializePanel (called from _BeginScene) and shows the lock icon on each
    // panel still locked; the unlock animation has played here (LocksOption set), so only the rule decides.
    [Theory]
    [InlineData(1, 0, 0, false, true)]
    [InlineData(1, 1, 999, false, true)]  // played, but only rank E
    [InlineData(0, 1, 1000, true, false)] // rank D
    public void MainMenuPanelLocks(int clears15011, int plays10401, long score10401, bool scoreAttackLocked, bool adventureLocked)
    {
        var tuning = Tuning();
        tuning._paramCourceTable = new[] { tuning._paramCourceTable[0], new GameTuningParamCource { courceId = 15011, gameMode = 1, advAreaId = 1, advAreaSubId = 0 } };
        var profile = GameSetup.NewFramework(tuning).currentUserProfile.saveProperty;
        profile.GetGameRecords().GetAdvParam(15011).ClearCount = clears15011;
        profile.GetGameRecords().GetSaParam(SaCourse).PlayCount = plays10401;
        profile.GetGameRecords().GetSaParam(SaCourse).Score = score10401;
        var locks = profile.GetOptionRecords().LocksOption;
        locks.ScoreAttackLock = locks.AdventureLock = true;
        locks.ScoreAttackNew = locks.AdventureNew = false;

        var menu = MainMenu();
        typeof(ModeMainMenu).GetMethod("_InitializePanel", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, null);

        var panels = GameObject.Find("ModeMainMenu/SelectGroup").transform;
        Assert.Equal(scoreAttackLocked, panels.Find("ScoreAttackWindow/LockIcon").gameObject.activeSelf);
        Assert.Equal(adventureLocked, panels.Find("AdventureWindow/LockIcon").gameObject.activeSelf);
    }

    // The mode with its layout as ModeDLBase._InitializeScene and ModeMainMenu._Initialize set it up; the layout holds
    // only what _InitializePanel reads (the shipped prefab is not in the repository).
    static ModeMainMenu MainMenu()
    {
        string window = "<GameObject name=\"{0}\"><GameObject name=\"LockIcon\" active=\"false\" />"
            + "<GameObject name=\"ModeInfo\"><Component type=\"UnityEngine.UI.Text\" /></GameObject></GameObject>";
        string view = "<GameObject name=\"ModeMainMenu\"><Component type=\"UI.ModeDefBase\" MaterialList=\"res:Grayscale\" "
            + "GameObjectList=\"SelectGroup/Tutorial;SelectGroup/ScoreAttackWindow;SelectGroup/AdventureWindow;SelectGroup/Option\" />"
            + "<GameObject name=\"SelectGroup\"><Component type=\"UI.SelectMenu\" /><GameObject name=\"Tutorial\" /><GameObject name=\"Option\" />"
            + string.Format(window, "ScoreAttackWindow") + string.Format(window, "AdventureWindow") + "</GameObject></GameObject>";
        string file = Path.Combine(System.Environment.GetEnvironmentVariable("GAME_DATA_DIR"), "ModeMainMenu.xml");
        File.WriteAllText(file, view);
        var layout = ViewLoader.LoadScene(file);

        var holder = new GameObject("Mode");
        holder.SetActive(false);
        var menu = holder.AddComponent<ModeMainMenu>();
        var flags = BindingFlags.NonPublic | BindingFlags.Instance;
        typeof(ModeDLBase).GetField("mBaseObject", flags).SetValue(menu, layout);
        typeof(ModeDLBase).GetField("mModeDef", flags).SetValue(menu, layout.GetComponent<ModeDefBase>());
        typeof(ModeDLBase).GetField("mBaseGUI", flags).SetValue(menu, new DORLABEX.DLGUI(layout));
        typeof(ModeMainMenu).GetField("mSelectMenu", flags).SetValue(menu, layout.transform.Find("SelectGroup").GetComponent<SelectMenu>());
        return menu;
    }

    // The skin's two conditions (course or special id, value) against the saved score and stars; either one unlocks.
    [Theory]
    [InlineData(SaCourse, (int)PlayRank.B, -1, -1, 3000, 0, true)]  // SA rank B reached
    [InlineData(SaCourse, (int)PlayRank.B, -1, -1, 2999, 0, false)] // only rank C
    [InlineData(AdvCourse, 2, -1, -1, 0, 2, true)]                  // 2 stars gained
    [InlineData(AdvCourse, 2, -1, -1, 0, 1, false)]
    [InlineData(SaCourse, (int)PlayRank.S, AdvCourse, 1, 0, 1, true)] // the second condition alone
    [InlineData(800000, (int)PlayRank.D, -1, -1, 1000, 0, true)]    // lowest SA rank at least D
    [InlineData(800000, (int)PlayRank.D, -1, -1, 999, 0, false)]
    [InlineData(900000, 0, -1, -1, 0, 1, true)]                     // the last adventure area cleared
    [InlineData(900000, 0, -1, -1, 0, 0, false)]
    [InlineData(12345, 0, -1, -1, 0, 0, false)]                     // a course that doesn't exist
    public void CharaSkinUnlock(int course1, int value1, int course2, int value2, long saScore, int advStars, bool expected)
    {
        var tuning = Tuning();
        tuning._paramCharaSkinTable = new[] { new GameTuningParamCharaSkin { charaSkinTableId = 3,
            unlockTgtCourceId1 = course1, unlockTgtCourceValue1 = value1, unlockTgtCourceId2 = course2, unlockTgtCourceValue2 = value2 } };
        var records = GameSetup.NewFramework(tuning).currentUserProfile.saveProperty.GetGameRecords();
        records.GetSaParam(SaCourse).Score = saScore;
        records.GetAdvParam(AdvCourse).GainedStarNum = advStars;

        Assert.Equal(expected, tuning.IsUnlockCharaSkin(3));
    }

    // Each kind reads its own table: its row 3 (locked behind SA rank S) is locked, an id without a row is locked too,
    // and its row 4 (no condition) is open.
    [Theory]
    [InlineData("chara")]
    [InlineData("maze")]
    [InlineData("bg")]
    [InlineData("bgm")]
    public void EachSkinKindReadsItsOwnRows(string kind)
    {
        var tuning = Tuning();
        int s = (int)PlayRank.S;
        switch (kind)
        {
            case "chara": tuning._paramCharaSkinTable = new[] { new GameTuningParamCharaSkin { charaSkinTableId = 3, unlockTgtCourceId1 = SaCourse, unlockTgtCourceValue1 = s }, new GameTuningParamCharaSkin { charaSkinTableId = 4 } }; break;
            case "maze": tuning._paramMazeSkinTable = new[] { new GameTuningParamMazeSkin { mazeSkinTableId = 3, unlockTgtCourceId1 = SaCourse, unlockTgtCourceValue1 = s }, new GameTuningParamMazeSkin { mazeSkinTableId = 4 } }; break;
            case "bg": tuning._paramBGSkinTable = new[] { new GameTuningParamBGSkin { bgSkinTableId = 3, unlockTgtCourceId1 = SaCourse, unlockTgtCourceValue1 = s }, new GameTuningParamBGSkin { bgSkinTableId = 4 } }; break;
            default: tuning._paramBgmTable = new[] { new GameTuningParamBgm { bgmTableId = 3, unlockTgtCourceId1 = SaCourse, unlockTgtCourceValue1 = s }, new GameTuningParamBgm { bgmTableId = 4 } }; break;
        }
        GameSetup.NewFramework(tuning);
        System.Func<int, bool> isUnlock = kind == "chara" ? tuning.IsUnlockCharaSkin : kind == "maze" ? tuning.IsUnlockMazeSkin
            : kind == "bg" ? tuning.IsUnlockBGSkin : tuning.IsUnlockBgm;

        Assert.False(isUnlock(3));
        Assert.False(isUnlock(5));
        Assert.True(isUnlock(4));
    }

    // The leaderboard "StageNN" of a course is its index in Framework.CourseIDTable; unknown courses have none.
    [Theory]
    [InlineData(10101, 1)]
    [InlineData(10104, -1)]
    public void CourseIndex(int courseId, int expected)
    {
        Assert.Equal(expected, Framework.GetIndexOfCourseID(courseId));
    }
}
