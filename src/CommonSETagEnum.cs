//----------------------------------------
//	このソースは	CommonSE.xlsxから
            //	自動生成されます
//----------------------------------------

public class CommonSETagEnum
{
	/// <summary>
	/// Lists every CommonSETag member in declaration order, so TagTable[(int)tag] returns tag
	/// itself, from index 0 (WaKa) to 21 (BossDefeat).
	/// </summary>
	public static readonly CommonSETag[] TagTable = new CommonSETag[]
	{
		
		CommonSETag.WaKa,
		CommonSETag.GhostEat,
		CommonSETag.Ijike,
		CommonSETag.VolumeCheck,
		CommonSETag.Credit,
		CommonSETag.menu_wa,
		CommonSETag.menu_ka,
		CommonSETag.Select,
		CommonSETag.Add_Stock,
		CommonSETag.Add_Bomb,
		CommonSETag.Result_Fireworks1,
		CommonSETag.Result_Fireworks2,
		CommonSETag.Star_Stock,
		CommonSETag.Get_Star1,
		CommonSETag.Get_Star2,
		CommonSETag.Unlock,
		CommonSETag.Result_Fireworks3,
		CommonSETag.Result_Fireworks4,
		CommonSETag.Result_Fireworks5,
		CommonSETag.MissionSuccess,
		CommonSETag.MissionFailed,
		CommonSETag.BossDefeat,
	};

	/// <summary>
	/// Values are implicit, 0 to 21 in the order written; Result_Fireworks3 to 5 follow Unlock
	/// rather than Result_Fireworks2, and inserting a member renumbers everything after it and must
	/// be mirrored in TagTable at the same position.
	/// </summary>
	public enum CommonSETag
	{
		WaKa,
		GhostEat,
		Ijike,
		VolumeCheck,
		Credit,
		menu_wa,
		menu_ka,
		Select,
		Add_Stock,
		Add_Bomb,
		Result_Fireworks1,
		Result_Fireworks2,
		Star_Stock,
		Get_Star1,
		Get_Star2,
		Unlock,
		Result_Fireworks3,
		Result_Fireworks4,
		Result_Fireworks5,
		MissionSuccess,
		MissionFailed,
		BossDefeat,
	}
}
