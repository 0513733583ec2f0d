/*
 * Defines two serializable per-cell records. MapBlockInfo holds a cell's item, gimmick with its
 * id, character and grid position for play. MapBlockTypeInfo holds only a block type and grid
 * position for editing, with MapBlockType aliased from another namespace.
 */
using UnityEngine;

using PCE2.Pattern;
using MapBlockType = RALDEDOR.Pattern.MapBlockType;

namespace PCE2.MapData
{
    /**
     *	ゲーム全般用
     */
    [System.Serializable]
    public struct MapBlockInfo
    {
        public MapItem     m_Item;
        public MapGimmick  m_Gimmick;
        public int         m_GimmickId;
        public MapCharacter m_Object;
        public Vector2     m_GridPos;

        /// <summary>
        /// The argument order is item, character, gimmick, gimmick id, position, which differs from
        /// the field order, so positional calls must follow this signature.
        /// </summary>
        public MapBlockInfo(MapItem iItem, MapCharacter iObject, MapGimmick iGimmick, int iGimmickId, Vector2 iPos)
        {
            m_Item      = iItem;
            m_Gimmick   = iGimmick;
            m_GimmickId = iGimmickId;
            m_Object    = iObject;
            m_GridPos   = iPos;
        }
    }

    /**
     *	エディタ用
     */
    [System.Serializable]
    public struct MapBlockTypeInfo
    {
        public MapBlockType  m_Type;
        public Vector2       m_GridPos;

        public MapBlockTypeInfo(MapBlockType iType, Vector2 iPos)
        {
            m_Type      = iType;
            m_GridPos   = iPos;
        }
    }

}
