using System.Linq;
using System.Reflection;
using PCE2.Define;
using UnityEngine;
using Xunit;

// Scoring: GamePlayScore's rules as PacmanCharacter and the ghosts notify them, inside a GameFramework made
// as ModeGame makes it and started on a Score Attack course as OnCourceSelected and READY GO start it.
public class ScoreTests : System.IDisposable
{
    const int Course = 10401;
    static readonly Vector3 Here = Vector3.zero;

    // Tuning values follow the examples in GamePlayScore's comments: pellets 10, +10 every 4, at most 30; ghosts 200,
    // +200 a chain step, at most 600, a minion within 30 frames keeps the chain; fruit 500, +100 a fruit; 1UP every 2000.
    internal static GamePlayInfo StartGame(int scoreType = 0)
    {
        var tuning = ScriptableObject.CreateInstance<GameTuningParam>();
        tuning._paramCourceTable = new[] { new GameTuningParamCource { courceId = Course, gameMode = 0, gameRule = 0, ghostId = 1, courceMapId = 1 } };
        tuning._paramGhostTable = new[] { new GameTuningParamGhost { _ghostId = 1, _ScoreAddZanki = 2000 } };
        tuning._paramGameRuleTable = new[] { new GameTuningParamGameRule { gameRule = 0, scoreType = scoreType } };
        tuning._paramCourceMapTable = new GameTuningParamCourceMap[0];
        tuning._paramItemGhostTable = new GameTuningParamItemGhost[0];
        tuning._ScoreCookieStart = 10; tuning._ScoreCookieAdd = 10; tuning._ScoreCookieAddCount = 4; tuning._ScoreCookieMax = 30;
        tuning._ScoreGhostStart = 200; tuning._ScoreGhostAdd = 200; tuning._ScoreGhostMax = 600; tuning._ScoreGhostAddLimitTime = 30;
        tuning._ScoreGhostLeader1 = 1000; tuning._ScoreGhostLeader2 = 2000; tuning._ScoreGhostLeader3 = 3000; tuning._ScoreGhostLeader4 = 4000;
        tuning._ScoreFruitStart = 500; tuning._ScoreFruitAdd = 100;
        var serialEat = ScriptableObject.CreateInstance<SerialEatSettingParam>();
        serialEat._cameraDataTbl = new SerialEatCameraData2[0];
        typeof(Framework).GetField("_serialEatSettingParam", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(GameSetup.NewFramework(tuning), serialEat);
        Singleton<Property>.Instance.GameSetting.Mode = Property.GameSettingParam.GameMode.SCORE_ATTACK;

        var modeObject = new GameObject("ModeGame");
        modeObject.SetActive(false);
        GameFramework.CreateInstance(modeObject.AddComponent<ModeGame>());
        GamePlayInfo info = GameFramework.Instance.GetGamePlayInfo();
        info.Init(Course);
        info.InitProgressTimer();
        info.NotifyStart();
        return info;
    }

    public void Dispose() { GameSetup.Clear(); }

    static long[] EatCookies(GamePlayInfo info, int count)
    {
        return Enumerable.Range(0, count).Select(_ =>
        {
            long before = info.ScoreMng.Score.Total;
            info.ScoreMng.NotifyEatCookie(Here);
            return info.ScoreMng.Score.Total - before;
        }).ToArray();
    }

    // The pellet score climbs one step every 4 pellets and stops at the top; the combo stops growing there too.
    [Fact]
    public void PelletScoreClimbsWithTheComboUpToItsMaximum()
    {
        var info = StartGame();

        Assert.Equal(new long[] { 10, 10, 10, 10, 20, 20, 20, 20, 30, 30, 30, 30, 30, 30 }, EatCookies(info, 14));
        Assert.Equal(300, info.ScoreMng.Score.Cookie);
        Assert.Equal(12, info.ScoreMng.CookieCombo);
    }

    // A power pellet pays what the next pellet would, without adding to the combo.
    [Fact]
    public void PowerPelletPaysTheComboScoreWithoutRaisingIt()
    {
        var info = StartGame();
        EatCookies(info, 5);

        info.ScoreMng.NotifyEatPowerCookie(Here);

        Assert.Equal(4 * 10 + 20 + 20, info.ScoreMng.Score.Cookie);
        Assert.Equal(5, info.ScoreMng.CookieCombo);
    }

    // Losing a life (PacmanCharacter.Dead) drops the pellet combo back to the start score.
    [Fact]
    public void DeathResetsThePelletCombo()
    {
        var info = StartGame();
        EatCookies(info, 9);

        info.ScoreMng.NotifyCookieComboPenalty(0, true);

        Assert.Equal(new long[] { 10 }, EatCookies(info, 1));
    }

    // Ghosts eaten in a serial eat climb 200, 400, 600 and stay at 600; the power-up's end ends the chain.
    [Fact]
    public void SerialGhostsClimbToTheMaximumUntilThePowerUpEnds()
    {
        var info = StartGame();
        var paid = Enumerable.Range(0, 4).Select(_ =>
        {
            long before = info.ScoreMng.Score.Ghost;
            info.ScoreMng.NotifyEatGhost(true, ObjType.Minions, Here);
            return info.ScoreMng.Score.Ghost - before;
        }).ToArray();
        info.ScoreMng.NotifyEndPowerup(0);
        info.ScoreMng.NotifyEatGhost(true, ObjType.Minions, Here);

        Assert.Equal(new long[] { 200, 400, 600, 600 }, paid);
        Assert.Equal(1800 + 200, info.ScoreMng.Score.Ghost);
        Assert.Equal(5, info.EatGhostNum);
    }

    // Outside a serial eat, only a minion eaten within the limit time after the last chain bonus keeps the chain.
    [Theory]
    [InlineData(ObjType.Minions, 10, 600)]
    [InlineData(ObjType.Minions, 30, 200)]
    [InlineData(ObjType.Stray, 10, 200)]
    public void ChainOutsideASerialEatNeedsAMinionInTime(ObjType kind, int frames, long expected)
    {
        var info = StartGame();
        info.ScoreMng.NotifyEatGhost(true, ObjType.Minions, Here);
        info.ScoreMng.NotifyEatGhost(true, ObjType.Minions, Here);
        long before = info.ScoreMng.Score.Ghost;

        info.GetProgressTimer(true).Update(frames);
        info.ScoreMng.NotifyEatGhost(false, kind, Here);

        Assert.Equal(expected, info.ScoreMng.Score.Ghost - before);
    }

    // Each leader pays the next leader bonus (the 5th pays the 4th's) on top of the ghost score, and starts a new
    // ghost chain.
    [Fact]
    public void LeadersPayRisingBonusesAndRestartTheGhostChain()
    {
        var info = StartGame();
        info.ScoreMng.NotifyEatGhost(true, ObjType.Minions, Here);
        info.ScoreMng.NotifyEatGhost(true, ObjType.Minions, Here);
        var paid = Enumerable.Range(0, 5).Select(_ =>
        {
            long before = info.ScoreMng.Score.Ghost;
            info.ScoreMng.NotifyEatGhost(true, ObjType.GhostLeader, Here);
            return info.ScoreMng.Score.Ghost - before;
        }).ToArray();

        Assert.Equal(new long[] { 1000 + 200, 2000 + 200, 3000 + 200, 4000 + 200, 4000 + 200 }, paid);
        Assert.Equal(5, info.EatGhostLeaderNum);
    }

    // Fruit pays 500 and 100 more for each fruit already eaten this game (EatFruits counts the fruit first).
    [Fact]
    public void EachFruitPaysMoreThanTheLast()
    {
        var info = StartGame();
        var paid = Enumerable.Range(0, 3).Select(_ =>
        {
            long before = info.ScoreMng.Score.Fruit;
            info.AddFruitNum();
            info.ScoreMng.NotifyEatFruit(Here);
            return info.ScoreMng.Score.Fruit - before;
        }).ToArray();

        Assert.Equal(new long[] { 500, 600, 700 }, paid);
    }

    // A rule that scores only pellets (scoreType 1) or only ghosts (2) pays nothing for the others.
    [Theory]
    [InlineData(0, 10, 200, 500)]
    [InlineData(1, 10, 0, 0)]
    [InlineData(2, 0, 200, 0)]
    public void TheCourseRuleChoosesWhatScores(int scoreType, long cookie, long ghost, long fruit)
    {
        var info = StartGame(scoreType);

        info.ScoreMng.NotifyEatCookie(Here);
        info.ScoreMng.NotifyEatGhost(true, ObjType.Minions, Here);
        info.AddFruitNum();
        info.ScoreMng.NotifyEatFruit(Here);

        Assert.Equal(new[] { cookie, ghost, fruit, cookie + ghost + fruit },
            new[] { info.ScoreMng.Score.Cookie, info.ScoreMng.Score.Ghost, info.ScoreMng.Score.Fruit, info.ScoreMng.Score.Total });
    }

    // An extra life (EXTEND_PACMAN) comes once the total passes 2000, not on reaching it, and only while playing.
    [Fact]
    public void ExtraLifeComesPastTheThreshold()
    {
        var info = StartGame();
        info.ScoreMng.NotifyEatGhost(true, ObjType.GhostLeader, Here);   // 1000 + 200
        info.ScoreMng.NotifyEatGhost(true, ObjType.Minions, Here);       // + 400 = 1600
        info.ScoreMng.NotifyEatGhost(true, ObjType.Minions, Here);       // + 600 = 2200
        Assert.True(GameFramework.Instance.HasNotify(GameFramework.NotifyLabel.EXTEND_PACMAN));

        info = StartGame();
        info.AddFruitNum(3);
        info.ScoreMng.NotifyEatFruit(Here);                              // 700
        info.AddFruitNum(6);
        info.ScoreMng.NotifyEatFruit(Here);                              // + 1300 = 2000
        Assert.Equal(2000, info.ScoreMng.Score.Total);
        Assert.False(GameFramework.Instance.HasNotify(GameFramework.NotifyLabel.EXTEND_PACMAN));

        info.PlayState = GamePlayInfo.State.GameEnd;
        info.ScoreMng.NotifyEatCookie(Here);
        Assert.False(GameFramework.Instance.HasNotify(GameFramework.NotifyLabel.EXTEND_PACMAN));
    }
}
