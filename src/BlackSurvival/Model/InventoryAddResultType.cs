/*
 * Result codes for adding items to the inventory, from NONE at 0 to ZERO_QTY at 4.
 */
using System;
using UnityEngine;




namespace BlackSurvival.Model
{
    [System.Serializable]
    public enum InventoryAddResultType
    {
        NONE = 0,
        PARTIAL_ADDED = 1,
        SUCCESS = 2,//추가한 아이템이 적용됨
        NO_AVAILABLE_SLOT = 3,//인벤토리에 빈공간이 없음
        ZERO_QTY = 4, //수량이 0이하인 경우
    }
}
