/*
 * Defines the value pairs that link an ItemState to the state class to instantiate and to its
 * ISAtr flags, plus the single-entry kNone table each ItemStateController loads before its own.
 */
namespace PCE2
{
	// アイテムステート用パラメータ
	public struct ItemStateParam
	{
		public System.Type stateType;		// ステートの型
		public ISAtr attribute;

		public ItemStateParam(System.Type type, ISAtr attr) { stateType = type;	attribute = attr; }
	}

	// アイテムステートペア
	public struct ItemStatePair
	{
		public ItemState state;
		public ItemStateParam stateParam;

		public ItemStatePair(ItemState s, ItemStateParam p) { state = s; stateParam = p; }
	}

	public struct ItemStateBase
	{
		public static readonly ItemStatePair[] Table = new[]
		{ new ItemStatePair(ItemState.kNone, new ItemStateParam(typeof(StateItemBase), ISAtr.None)), };
	}
}
