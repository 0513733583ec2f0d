/*
 * Value types that pair a boss state with the state class to create and an attribute. Arrays of
 * BossStatePair form the tables given to SetupStateTable. BossStateBase.Table is a one-entry table
 * that maps kNormal to StateBossNormal.
 */
using UnityEngine;
using System;

namespace PCE2
{
    public struct BossStateParam
    {
        public Type stateType;
        public BSAtr attribute;
        public BossStateParam(Type type, BSAtr attr)
        {
            stateType = type;
            attribute = attr;
        }
    };
    public struct BossStatePair
    {
        public BossState state;
        public BossStateParam stateParam;
        public BossStatePair(BossState s, BossStateParam p)
        {
            state = s;
            stateParam = p;
        }
    };
	
    public struct BossStateBase
    {
        // State生成時に使用するテーブル
        public static readonly BossStatePair[] Table = new BossStatePair[]
        {
            new BossStatePair(BossState.kNormal, new BossStateParam(typeof(StateBossNormal), BSAtr.Normal)),
        };
    };
}
