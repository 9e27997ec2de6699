/*
 * How an attack was made, from Normal to Trap, with None as 0.
 */
using System;
using UnityEngine;




namespace BlackSurvival.Model
{
    [System.Serializable]
    public enum FightAttackType
    {
        None = 0,
        Normal = 1,
        Combat = 2,
        Skill = 3,
        Trap = 4,
    }
}
