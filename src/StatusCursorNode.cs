/*
 * Moves the focus over the status icons, three per row. UP adds 3 and DOWN subtracts 3, so the UP
 * direction moves to higher indices. Moves that run off the grid follow the node's links, except
 * DOWN from the first row, which focuses the last icon. With no icons, the node behaves like a
 * plain linked node.
 */
using System;
using UnityEngine;

public class StatusCursorNode : CursorNode
{
    #region fields
    private StatusIconGrid grid;
    private int currentFocus = 0;
    #endregion

    #region methods
    public StatusCursorNode(Transform transform) : base(transform)
    {
        grid = GameUtil.Bind<StatusIconGrid>(MonoBehaviourInstance<PanelStatusIcon>.inst.transform, "Grid");
    }

    public override void MoveFrom(CursorNode node)
    {
        var childs = grid.GetChildList();

        // Entering from a node further right picks index 5, or with fewer than six icons min(2,
        // count - 1), so 2 icons give 1. Otherwise it picks 3, or 0 with fewer than four icons.
        if (GetTransform().position.x < node.GetTransform().position.x)
        {
            if (childs.Count >= 6)
            {
                currentFocus = 5;
            }
            else
            {
                currentFocus = Mathf.Min(2, childs.Count - 1);
            }
        }
        else
        {
            if(childs.Count >= 4)
            {
                currentFocus = 3;
            }
            else
            {
                currentFocus = 0;
            }
        }
    }

    public override CursorNode MoveNode(CursorMover mover)
    {
        var childs = grid.GetChildList();

        // With no icons, the node just follows its links.
        if (childs.Count <= 0)
            return base.MoveNode(mover);

        switch (mover)
        {
            case CursorMover.DOWN:
                if (currentFocus - 3 >= 0 && currentFocus - 3 < childs.Count)
                {
                    currentFocus -= 3;
                    return null;
                }
                // DOWN from indices 0 to 2 falls through and focuses the last icon instead of
                // leaving.
                break;

            case CursorMover.UP:
                if (currentFocus + 3 < childs.Count)
                {
                    currentFocus += 3;
                    return null;
                }

                return base.MoveNode(CursorMover.UP);

            case CursorMover.LEFT:
                // The column is focus % 3. LEFT leaves through the link only from column 0; RIGHT
                // leaves from column 2 or from the last icon.
                if (currentFocus % 3 > 0)
                {
                    currentFocus--;
                    return null;
                }

                return base.MoveNode(CursorMover.LEFT);

            case CursorMover.RIGHT:
                if (currentFocus % 3 < 2 && currentFocus + 1 < childs.Count)
                {
                    currentFocus++;
                    return null;
                }

                return base.MoveNode(mover);
        }

        currentFocus = childs.Count - 1;
        return null;
    }

    public override void ResetCursor()
    {
        var childs = grid.GetChildList();
        // Clamps the focus after icons are removed; with none left it becomes -1 and the cursor is
        // not moved.
        currentFocus = Mathf.Min(currentFocus, childs.Count - 1);

        if (currentFocus >= 0)
        {
            MonoBehaviourInstance<Ingame_Cursor>.inst.Move(childs[currentFocus].position);
        }
    }
    #endregion
}
