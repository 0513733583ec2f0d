/*
 * Groups compile-time constants for the boss animator: a base layer index and layer maximum, then
 * three parallel sets keyed by the same ten state suffixes, giving each state's name string, an
 * integer hash and a loop flag. All values are literals fixed at compile time, so a state that is
 * added or renamed needs its name, hash and loop constants edited together.
 */
#region Animator StateName
public static class AnimatorStateName{
    public static class AnimState_BossAnim {
		// Baseレイヤーの定義
		public const int LayerIndex_BaseLayer = 0;
		public const int LayerMaxIndex = 1;

		// ステートの定義

		public const string StateName_Wait = "Wait";
		public const string StateName_Attack1st = "Attack1st";
		public const string StateName_AttackLast = "AttackLast";
		public const string StateName_Attack2nd = "Attack2nd";
		public const string StateName_StageUpdating = "StageUpdating";
		public const string StateName_Appearance = "Appearance";
		public const string StateName_GameOver = "GameOver";
		public const string StateName_AttackBossStart = "AttackBossStart";
		public const string StateName_Default = "Default";
		public const string StateName_Defeating = "Defeating";
		/// <summary>
		/// These hash literals are not computed from the name strings here, so code comparing
		/// against them sees only these fixed numbers.
		/// </summary>
		public const int StateNameHash_Wait = -572773157;
		public const int StateNameHash_Attack1st = -1743529617;
		public const int StateNameHash_AttackLast = -1857442784;
		public const int StateNameHash_Attack2nd = 2022579022;
		public const int StateNameHash_StageUpdating = 1703378466;
		public const int StateNameHash_Appearance = -437354176;
		public const int StateNameHash_GameOver = -1148623858;
		public const int StateNameHash_AttackBossStart = 1335363390;
		public const int StateNameHash_Default = 753088835;
		public const int StateNameHash_Defeating = 1652696071;
		/// <summary>
		/// Four states are flagged as looping, Wait, GameOver, Default and Defeating, and the other
		/// six are false.
		/// </summary>
		public const bool StateIsLoop_Wait = true;
		public const bool StateIsLoop_Attack1st = false;
		public const bool StateIsLoop_AttackLast = false;
		public const bool StateIsLoop_Attack2nd = false;
		public const bool StateIsLoop_StageUpdating = false;
		public const bool StateIsLoop_Appearance = false;
		public const bool StateIsLoop_GameOver = true;
		public const bool StateIsLoop_AttackBossStart = false;
		public const bool StateIsLoop_Default = true;
		public const bool StateIsLoop_Defeating = true;
	}

}
#endregion
