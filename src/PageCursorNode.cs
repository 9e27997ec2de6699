/*
 * Moves through a page of cells in two rows; childList is in row-major order with half the
 * children per row. LEFT and RIGHT at the edge columns call the supplied page-turn delegates
 * instead of leaving. UP and DOWN past the top or bottom row follow the node's links.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 * 2열 형태로 이동이 가능한 페이지 노드.
 */
public class PageCursorNode : CursorNode
{
    #region delegates
    public delegate void PageMover();
    #endregion

    #region fields
    /// <summary>
    /// Cells per row, fixed at construction from the child count.
    /// </summary>
    private readonly int maxColumn;
    private List<Transform> childList = null;
    /// <summary>
    /// Column x and row y, where y is 0 for the top row and 1 for the bottom row.
    /// </summary>
    private int x = 0, y = 0;
    private PageMover left, right;
    #endregion

    #region methods
    public PageCursorNode(Transform transform, List<Transform> childList, PageMover left, PageMover right) : base(transform)
    {
        this.childList = childList;
        // For example, 8 children give 4 columns: indices 0 to 3 on top and 4 to 7 below.
        this.maxColumn = childList.Count / 2;
        this.left = left;
        this.right = right;
    }

    public override void MoveFrom(CursorNode node)
    {
        // Entering from a node higher on screen restarts at the top-left cell; entering from below
        // keeps the last cell.
        if(GetTransform().position.y < node.GetTransform().position.y)
        {
            this.x = 0;
            this.y = 0;
        }                
    }

    public override CursorNode MoveNode(CursorMover mover)
    {
        switch (mover)
        {
            case CursorMover.LEFT:
                if (x > 0)
                {
                    x--;
                }
                else
                {
                    // x stays 0, so after the page turn the cursor sits in the first column of the
                    // new page.
                    left();
                }
                break;

            case CursorMover.RIGHT:
                if (x < maxColumn - 1)
                {
                    x++;
                }
                else
                {
                    // x stays at the last column after the page turn.
                    right();
                }
                break;

            case CursorMover.UP:
                if(y > 0)
                {
                    y--;
                }
                else
                {
                    return base.MoveNode(CursorMover.UP);
                }
                break;

            case CursorMover.DOWN:
                if(y < 1)
                {
                    y++;
                }
                else
                {
                    return base.MoveNode(CursorMover.DOWN);
                }
                break;
        }

        return null;
    }

    public override void ResetCursor()
    {
        // Row-major lookup: x=1, y=1 with 4 columns gives child 5.
        MonoBehaviourInstance<Ingame_Cursor>.inst.Move(childList[x + y * maxColumn].position);
    }
    #endregion
}
