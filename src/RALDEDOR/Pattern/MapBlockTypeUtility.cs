/*
 * Converts block-type names to MapBlockType values through one fixed static table, and derives
 * from the same table the list of names users may choose. GetBlockType is a direct lookup that
 * throws on unknown names. GetBlockTypeList hands out a cached array, filling it through
 * CreateBlockList on first use. The table is never modified in the shown code, so the lookup and
 * the user list always agree. The cached array is shared static state: every caller receives the
 * same instance, so writing into it changes what every later caller sees. The user list depends on
 * the order of entries in the table, because the scan ends at the first internal block, whose name
 * starts with 'B'.
 */
using PCE2.MapData;
using System;
using System.Collections.Generic;

namespace RALDEDOR.Pattern
{
    /// <summary>
    /// ブロック番号と MapBlockType のコンバート用クラス
    /// </summary>
    public static class MapBlockTypeUtility
    {
        /// <summary>
        /// ブロックタイプ変換テーブル
        /// </summary>
        private static Dictionary<string, MapBlockType> s_Dict = new Dictionary<string, MapBlockType>()
        {
            { "HSRect",         MapBlockType.HSRect     },
            { "VSRect",         MapBlockType.VSRect     },
            { "HMRect",         MapBlockType.HMRect     },
            { "HLRect",         MapBlockType.HLRect     },
            { "SSquare",        MapBlockType.SSquare    },
            { "MSquare",        MapBlockType.MSquare    },
            { "LSquare",        MapBlockType.LSquare    },
            { "RDLshape",       MapBlockType.RDLshape   },
            { "RULshape",       MapBlockType.RULshape   },
            { "LDLshape",       MapBlockType.LDLshape   },
            { "LULshape",       MapBlockType.LULshape   },
            { "REshape",        MapBlockType.REshape    },
            { "LEshape",        MapBlockType.LEshape    },
            { "RLEshape",       MapBlockType.RLEshape   },
            { "LLEshape",       MapBlockType.LLEshape   },
            { "UTshape",        MapBlockType.UTshape    },
            { "DTshape",        MapBlockType.DTshape    },
            { "SNest",          MapBlockType.SNest      },
            { "MNest",          MapBlockType.MNest      },
            { "UMIlegury",      MapBlockType.UMIlegury  },
            { "RMIlegury",      MapBlockType.RMIlegury  },
            { "LMIlegury",      MapBlockType.LMIlegury  },
            { "LSIlegury",      MapBlockType.LSIlegury  },
            { "RSIlegury",      MapBlockType.RSIlegury  },
            { "HLLRect",        MapBlockType.HLLRect    },
            { "LTshape",        MapBlockType.LTshape    },
            { "RTshape",        MapBlockType.RTshape    },
            { "URTshape",       MapBlockType.URTshape   },
            { "ULTshape",       MapBlockType.ULTshape   },
            { "RSshape",        MapBlockType.RSshape    },
            { "LSshape",        MapBlockType.LSshape    },
            { "RLLshape",       MapBlockType.RLLshape   },
            { "LLLshape",       MapBlockType.LLLshape   },
            { "LHandshape",     MapBlockType.LHandshape },
            { "RHandshape",     MapBlockType.RHandshape },
            { "OLWall",         MapBlockType.OLWall     },
            { "ODWall",         MapBlockType.ODWall     },
            { "ORWall",         MapBlockType.ORWall     },
            { "OUWall",         MapBlockType.OUWall     },
            { "OLLWall",        MapBlockType.OLLWall    },
            { "ORLWall",        MapBlockType.ORLWall    },
            { "ODRWall",        MapBlockType.ODRWall    },
            { "ODLWall",        MapBlockType.ODLWall    },
            { "OURWall",        MapBlockType.OURWall    },
            { "OULWall",        MapBlockType.OULWall    },
            { "MHLRect",        MapBlockType.MHLRect    },
            { "RCrow",          MapBlockType.RCrow      },
            { "LCrow",          MapBlockType.LCrow      },
            { "VMLRect",        MapBlockType.VMLRect    },
            { "VMRect",         MapBlockType.VMRect     },
            { "LMRect",         MapBlockType.LMRect     },
            { "RMRect",         MapBlockType.RMRect     },
            { "LLUshape",       MapBlockType.LLUshape   },
            { "RLDshape",       MapBlockType.RLDshape   },
            { "RSUshape",       MapBlockType.RSUshape   },
            { "LSUshape",       MapBlockType.LSUshape   },
            { "Deponshape",     MapBlockType.Deponshape },
            { "RDeponshape",    MapBlockType.RDeponshape},
            { "LDeponshape",    MapBlockType.LDeponshape},
            { "RDCrow",         MapBlockType.RDCrow     },
            { "LDCrow",         MapBlockType.LDCrow     },
            { "DeponHome",      MapBlockType.DeponHome  },
            { "HMLRect",        MapBlockType.HMLRect    },
            { "RUSshape",       MapBlockType.RUSshape   },
            { "LDSshape",       MapBlockType.LDSshape   },
            { "ELTshape",       MapBlockType.ELTshape   },
            { "ERTshape",       MapBlockType.ERTshape   },
            { "LUTshape",       MapBlockType.LUTshape   },
            { "LDTshape",       MapBlockType.LDTshape   },
            { "RDTshape",       MapBlockType.RDTshape   },
            { "RUTshape",       MapBlockType.RUTshape   },
            { "RUMLshape",      MapBlockType.RUMLshape  },
            { "RDMLshape",      MapBlockType.RDMLshape  },
            { "LDMLshape",      MapBlockType.LDMLshape  },
            { "LUMLshape",      MapBlockType.LUMLshape  },
            { "RMEshape",       MapBlockType.RMEshape   },
            { "LMEshape",       MapBlockType.LMEshape   },
            { "LDNshape",       MapBlockType.LDNshape   },
            { "LUNshape",       MapBlockType.LUNshape   },
            { "RUNshape",       MapBlockType.RUNshape   },
            { "RDNshape",       MapBlockType.RDNshape   },
            { "RHat",           MapBlockType.RHat       },
            { "LHat",           MapBlockType.LHat       },
            { "RSULshape",      MapBlockType.RSULshape  },
            { "RSDLshape",      MapBlockType.RSDLshape  },
            { "LSDLshape",      MapBlockType.LSDLshape  },
            { "LSULshape",      MapBlockType.LSULshape  },
            { "OLSqshape",      MapBlockType.OLSqshape  },
            { "ORSqshape",      MapBlockType.ORSqshape  },
            { "LDStairs",       MapBlockType.LDStairs   },
            { "LUStairs",       MapBlockType.LUStairs   },
            { "RUStairs",       MapBlockType.RUStairs   },
            { "RDStairs",       MapBlockType.RDStairs   },
            { "LDSMshape",      MapBlockType.LDSMshape  },
            { "RDSMshape",      MapBlockType.RDSMshape  },
            { "LDStep",         MapBlockType.LDStep     },
            { "LUStep",         MapBlockType.LUStep     },
            { "RUStep",         MapBlockType.RUStep     },
            { "RDStep",         MapBlockType.RDStep     },
            { "ORSSqshape",     MapBlockType.ORSSqshape },
            { "OLSSqshape",     MapBlockType.OLSSqshape },
            { "RUBud",          MapBlockType.RUBud      },
            { "RDBud",          MapBlockType.RDBud      },
            { "LUBud",          MapBlockType.LUBud      },
            { "LDBud",          MapBlockType.LDBud      },
            { "BLUCorner",      MapBlockType.BLUCorner  },
            { "BLDCorner",      MapBlockType.BLDCorner  },
            { "BRUCorner",      MapBlockType.BRUCorner  },
            { "BRDCorner",      MapBlockType.BRDCorner  },
            { "BHorizon",       MapBlockType.BHorizon   },
            { "BVertical",      MapBlockType.BVertical  },
        };

        /// <summary>
        /// ユーザーブロックテーブル
        /// </summary>
        private static string[] m_BlockList = null;

        /// <summary>
        /// ユーザーブロックリスト作成
        /// </summary>
        public static void CreateBlockList()
        {
            // The list keeps the key order of s_Dict's initializer, so the order shown to users
            // follows the table above.
            List<string> blockList = new List<string>();
            // Enumerates s_Dict in the order the entries were added, so position in the
            // initializer decides what is included.
            foreach (var key in s_Dict.Keys)
            {
                // Stops at the first key starting with 'B' rather than skipping it. Keys placed
                // after the first 'B' entry are left out even when they don't start with 'B'.
                // Internal B-blocks must stay at the end of the table, and new user blocks must go
                // above them.
                if (key[0] == 'B') // Bから始まるブロックは内部的に利用されるブロック
                {
                    // Traced on the table as shown, the scan adds every name from "HSRect" down to
                    // "LDBud". It then reaches "BLUCorner" and stops. "BLDCorner", "BRUCorner",
                    // "BRDCorner", "BHorizon" and "BVertical" are never examined, so none of the
                    // six corner and line blocks are offered to users. GetBlockType still resolves
                    // all of them.
                    break;
                }
                // The stored names are the same strings used as table keys. Any name taken from
                // the user list can therefore be passed back to GetBlockType and resolves without
                // an exception.
                blockList.Add( key );
            }
            // Cached as an array. Later calls to GetBlockTypeList return this same instance until
            // CreateBlockList runs again.
            m_BlockList = blockList.ToArray();
        }

        /// <summary>
        /// 指定されたブロックタイプ名に該当するブロックタイプを取得する
        /// </summary>
        /// <param name="iType">ブロックタイプの名前</param>
        /// <returns>該当するブロックタイプ</returns>
		public static MapBlockType GetBlockType( string iType )
		{
            // Unknown names throw, so a mistyped block name in data stops loading instead of
            // placing a wrong block. A null name throws ArgumentNullException from ContainsKey.
            if (!s_Dict.ContainsKey(iType))
            {
                // The thrown type is the plain Exception carrying a message that includes the
                // rejected name. A caller that wants to recover has to catch Exception itself. The
                // lookup uses the dictionary's default string comparison, which is case-sensitive,
                // so "hsrect" or "HSRECT" lands here even though "HSRect" is valid.
                throw new Exception( iType + "は有効なブロックタイプではありません" );
            }
            // This second lookup follows a successful ContainsKey, and the table never changes.
            // The indexer therefore cannot raise KeyNotFoundException here, and the result is the
            // single MapBlockType paired with the name in the table.
            return s_Dict[iType];
        }

        /// <summary>
        /// ユーザーが利用できるブロック名一覧を取得する
        /// </summary>
        public static string[] GetBlockTypeList()
		{
            // Builds the list lazily on first use. Calling CreateBlockList directly rebuilds it
            // and replaces the cached array.
            if (m_BlockList == null)
            {
                // The first call of GetBlockTypeList pays the cost of the scan; later calls only
                // read the field. There is no lock around the null check. If two threads make the
                // first call together, each may run CreateBlockList. Both build arrays with equal
                // contents from the same unchanging table, and the field keeps whichever
                // assignment happens last.
                CreateBlockList();
            }
            // The cached array itself is returned, not a copy. Every call after the first returns
            // the same reference until CreateBlockList is called again and replaces it. A caller
            // holding an older reference keeps that older array.
            return m_BlockList;
        }
    }
}
