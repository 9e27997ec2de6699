/*
 * NONE is 100, so an unset value is 0, which is LIGHT_LUNCH_BOX and not NONE.
 */
using UnityEngine;


namespace BlackSurvival.Model
{
    public enum ReadyItemType
    {
        NONE = 100,
        LIGHT_LUNCH_BOX = 0, 
        OFFENSIVE_SUPPLY_BOX = 1,
        DEFFENSIVE_SUPPLY_BOX = 2,
        ICE_BOX = 3,
        INVENTORY_EXTENDER = 4
    }
}
