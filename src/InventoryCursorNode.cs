/*
 * Cursor for the six-slot rotating inventory. UP and DOWN step the focus, LEFT follows the node's
 * link, and RIGHT does nothing. Entering the node focuses whichever slot is currently leftmost on
 * screen. ResetCursor rotates the inventory to the focused slot and moves the cursor and the
 * overlay frame onto it.
 */
using UnityEngine;

class InventoryCursorNode : CursorNode
{
    #region fields
    private Transform[] inventory = new Transform[6];
    private int currentFocus = 0;
    #endregion

    #region methods
    public InventoryCursorNode(Transform transform) : base(transform)
    {
        for (int i = 0; i < inventory.Length; i++)
        {
            // Binds Inven_01 to Inven_06 under InvenScroll.
            inventory[i] = GameUtil.Bind<Transform>(MonoBehaviourInstance<InventoryRotate>.inst.transform, "InvenScroll/Inven_0" + (i + 1).ToString());
        }

        // Starting focus is the third slot; MoveFrom replaces it on every entry.
        currentFocus = 2;
    }

    public override CursorNode MoveNode(CursorMover mover)
    {
        switch (mover)
        {
            case CursorMover.UP:
                if (currentFocus > 0)
                {
                    currentFocus--;
                }
                break;

            case CursorMover.DOWN:
                if (currentFocus < inventory.Length - 1)
                {
                    currentFocus++;
                }
                break;

            case CursorMover.LEFT:
                return base.MoveNode(CursorMover.LEFT);
        }

        // UP and DOWN stop at either end without wrapping, and null keeps the controller on this
        // node.
        return null;
    }

    public override void MoveFrom(CursorNode node)
    {
        // nearest is defined as the leftmost slot on screen.
        Transform nearest = inventory[0];
        currentFocus = 0;

        for (int i = 1; i < inventory.Length; i++)
        {
            if(inventory[i].position.x < nearest.position.x)
            {
                nearest = inventory[i];
                currentFocus = i;
            }
        }
    }

    public override void ResetCursor()
    {
        if (currentFocus >= 0)
        {
            MonoBehaviourInstance<InventoryRotate>.inst.SetInventoryPosition(currentFocus);
            MonoBehaviourInstance<Ingame_Cursor>.inst.Move(inventory[currentFocus].position);
            CommandOverlay.Instance.SetInvenFramePosition(inventory[currentFocus].position);

            if (Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened())
            {
                // Dims the frame to 30% while the item popup is open.
                CommandOverlay.Instance.SetInvenFrameAlpha(0.3f);
            }
            else
            {
                CommandOverlay.Instance.SetInvenFrameAlpha(1);
            }
        }
    }
    #endregion
}
