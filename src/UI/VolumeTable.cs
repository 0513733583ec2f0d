/*
 * Lookup tables that turn a volume step from 0 to 12 into a level value, one table per sound
 * group. Step 0 is marked silent with -80 in each table. The BGM and SE tables hold identical
 * values, and the three remaining tables share a steeper curve that rises above zero at the top
 * steps.
 */
namespace UI
{
	/// <summary>
	/// Each table has 13 entries, so any step outside 0 to 12 throws IndexOutOfRangeException.
	/// readonly fixes only the array reference, and the elements can still be overwritten.
	/// </summary>
	public class VolumeTable
	{
	/**
	 * @var       値
	 * @brief     BGMのVol値
	 */
		public static readonly float[] BGMTable = {
			-80, // 0:無音
			-25, // 1
			-20, // 2
			-15, // 3
			-12, // 4
			-9,  // 5
			-6,  // 6
			-5,  // 7
			-4,  // 8
			-3.5f,  // 9
			-3,  // 10
			-2.5f,  // 11
			-2   // 12
		};
	/**
	 * @var       値
	 * @brief     SEのVol値
	 */
		public static readonly float[] SETable = {
			-80, // 0:無音
			-25, // 1
			-20, // 2
			-15, // 3
			-12, // 4
			-9,  // 5
			-6,  // 6
			-5,  // 7
			-4,  // 8
			-3.5f,  // 9
			-3,  // 10
			-2.5f,  // 11
			-2   // 12
		};
	/**
	 * @var       値
	 * @brief     EatGhostのVol値
	 */
		public static readonly float[] EatGhostTable = {
			-80, // 0:無音
			-20, // 1
			-15, // 2
			-10, // 3
			-5,  // 4
			-2,  // 5
			0,   // 6
			0.5f,   // 7
			1,   // 8
			1.5f,   // 9
			2,   // 10
			2.5f,   // 11
			3    // 12
		};
	/**
	 * @var       値
	 * @brief     Wakaのv値
	 */
		public static readonly float[] WakaTable = {
			-80, // 0:無音
			-20, // 1
			-15, // 2
			-10, // 3
			-5,  // 4
			-2,  // 5
			0,   // 6
			0.5f,   // 7
			1,   // 8
			1.5f,   // 9
			2,   // 10
			2.5f,   // 11
			3    // 12
		};
	/**
	 * @var       値
	 * @brief     Ijikeのv値
	 */
		public static readonly float[] IjikeTable = {
			-80, // 0:無音
			-20, // 1
			-15, // 2
			-10, // 3
			-5,  // 4
			-2,  // 5
			0,   // 6
			0.5f,   // 7
			1,   // 8
			1.5f,   // 9
			2,   // 10
			2.5f,   // 11
			3    // 12
		};
	}
}
