/*
 * Returns the y position of the top edge of the grid's highest row.
 */
using UnityEngine;

public class StatusIconGrid : UIGrid
{
    public float GetTopPosition()
    {
        // Example: 7 children with maxPerLine 3 give ceil(7/3)-1 = 2 rows above the first, so the
        // result is 2 cellHeights plus localPosition.y plus half a cell.
        var maxCol = maxPerLine > 0
            ? Mathf.CeilToInt(transform.childCount / (float)maxPerLine) - 1
            : 0;

        return maxCol * cellHeight + transform.localPosition.y + cellHeight / 2;
    }
}
