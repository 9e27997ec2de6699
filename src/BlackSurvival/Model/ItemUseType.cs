/*
 * What was done with an item, from Get at 1 to DropSupplyItem at 10, with None as 0.
 */
using System;
using UnityEngine;




namespace BlackSurvival.Model
{
    [System.Serializable]
    public enum ItemUseType
    {
        None = 0,
        Get = 1,
        Mix = 2,
        Abandon = 3,
        Use = 4,
        Drop = 5,
        UnEquip = 6,
        Equip = 7,
        Install = 8,
        CastingToGet = 9,
        DropSupplyItem = 10
    }
}
