/*
 * Defines notification codes as a general set plus separate sets for boss appearance and boss
 * exit, each starting at None = 0 and ending with Max.
 */
namespace PCE2 {
    /// <summary>
    /// 通知メッセージ
    /// </summary>
    public enum NotifyMessage {
        None = 0,
        GameWait,
        GameEnd,
        GameClear,
        MoveSameMap,
        MoveSameMapEnd,
        MoveOtherMap,
        MoveOtherMapEnd,
        BossAppearance,
        BossExit,
        SerialEat2D,
        SerialEat3D,
        SerialEat3DSp,
        PacmanDead,
        HitPacman,
        Eaten,
        ForceWakeup,
        ForceBlowout,
        MoveSameMapAdd,
        MoveSameMapDel,
        MoveOtherMapAdd,
        MoveOtherMapDel,
        StartPowerUp,
        EndPowerUp,
        Attack,
        Destruction,
        FadeIn,
        /// <summary>
        /// Max is 27; these values do not line up with same-named character states, e.g.
        /// MoveSameMap is 4 here but 7 in BossState.
        /// </summary>
        Max,
    }

    /// <summary>
    /// ボス登場時の通知メッセージ
    /// </summary>
    public enum NotifyMessageBossAppear {
        None = 0,
        Start,
        CombineBossMinion,
        CompressBossMinion,
        ExpandBoss,
        ApproachBoss,
        WaitGame,
        /// <summary>
        /// Max is 7, one past WaitGame.
        /// </summary>
        Max,
    }

    /// <summary>
    /// ボス退場時の通知メッセージ
    /// </summary>
    public enum NotifyMessageBossExit {
        None = 0,
        Start,
        AppearPacmanMinion,
        CompressBoss,
        SeparateBossMinion,
        SerialEat,
        Clear,
        FlyAwayBoss,
        WaitResultUI,
        WaitEnd,
        SkipDemo,
        /// <summary>
        /// Max is 11, one past SkipDemo.
        /// </summary>
        Max,
    }
}
