/*
 * Converts wall-type names to MapItem values through a static table. The table keys are spelled
 * exactly like the MapItem member names, and any name not in the table gives NOTHING.
 */
using PCE2.MapData;
using System.Collections.Generic;

namespace PCE2.Pattern
{
	/// <summary>
	/// 壁情報と MapItem のコンバート用クラス
	/// </summary>
	public static class MapItemUtility
	{
		/// <summary>
		/// 壁情報変換テーブル
		/// </summary>
		private static Dictionary<string, MapItem> s_Dict = new Dictionary<string, MapItem>()
        {
			{ "NOTHING"	,	MapItem.NOTHING    },
			{ "INV_WALL",	MapItem.INV_WALL   },
			{ "RUC_WALL",	MapItem.RUC_WALL   },
			{ "RDC_WALL",	MapItem.RDC_WALL   },
			{ "LUC_WALL",	MapItem.LUC_WALL   },
			{ "LDC_WALL",	MapItem.LDC_WALL   },
			{ "VTN_WALL",	MapItem.VTN_WALL   },
			{ "HTN_WALL",	MapItem.HTN_WALL   },
			{ "VER_WALL",	MapItem.VER_WALL   },
			{ "HOR_WALL",	MapItem.HOR_WALL   },
			{ "NEST",		MapItem.NEST       },
			{ "NEST_ENTER",	MapItem.NEST_ENTER },
			{ "NEST_WALL",	MapItem.NEST_WALL  },
		};

		/// <summary>
		/// 指定された壁情報タイプ名に該当する壁情報を取得する
		/// </summary>
		/// <param name="iType">壁情報タイプの名前</param>
		/// <returns>該当する壁情報</returns>
		public static MapItem GetMapItemType( string iType )
		{
			// The dictionary uses the default case-sensitive string comparer, so "nest" or "Nest"
			// falls through to NOTHING. A null name makes ContainsKey throw ArgumentNullException.
			if( !s_Dict.ContainsKey( iType ) )
			{
				// An unknown name returns NOTHING, the same result as the "NOTHING" key, so
				// callers cannot tell the two cases apart.
				return MapItem.NOTHING;
			}
			return s_Dict[iType];
		}
	}
}
