/*
 * Fight outcome codes, from DEAD at 1 to NOT_ATTACKED at 4.
 */
using System;
using UnityEngine;




namespace BlackSurvival.Model
{
    [System.Serializable]
    public enum FightResultType
    {
        NONE = 0,
        DEAD = 1,
        DAMAGED = 2,
        NOT_DAMAGED = 3,
        NOT_ATTACKED = 4,
    }
}
