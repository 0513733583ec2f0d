namespace PCE2
{
	/// <summary>
	/// ボス戦の結果 (the value GamePlayInfo.GetBossResult gives). Up to kWin_Four the fleeing
	/// ghosts split between two fly-away points.
	/// </summary>
	public enum BossResult
	{
		kWin_Four = 1,
	}
}
