/*
 * Row that holds two furniture cells side by side in the popup's wrap list; Reset blanks each slot
 * that is assigned before the row is filled again.
 */
using UnityEngine;

public class FurnitureItemRow : MonoBehaviour
{
    public FurnitureItem furnitureItem_01;
    public FurnitureItem furnitureItem_02;

    public void Reset()
    {
        if (furnitureItem_01 != null)
        {
            furnitureItem_01.Reset();
        }

        if (furnitureItem_02 != null)
        {
            furnitureItem_02.Reset();
        }
    }
}
