/*
 * Extra fight effects; codes 6 to 9 are wounds to head, arm, chest and leg, codes 1 to 5 are the
 * other effects, and NONE is 0.
 */
using System;
using UnityEngine;



namespace BlackSurvival.Model
{
    [System.Serializable]
    public enum FightAddtionalEffect
    {
        NONE = 0,
        UNSHAPENED = 1,
        HALF_BROKEN = 2,
        COMPLETE_BROKEN = 3,
        CRITICAL = 4,
        EXAUST_WEAPON = 5,
        WOUND_HEAD = 6,
        WOUND_ARM = 7,
        WOUND_CHEST = 8,
        WOUND_LEG = 9
    }
}
