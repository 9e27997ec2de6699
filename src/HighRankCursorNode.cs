/*
 * Steps a focus through the horizontally scrolling list of synthesizable items in the make-item
 * panel. The grid children are named HighRankItem_<n>, and the focus is that n; -1 means nothing
 * is focused and the cursor is hidden. LEFT and RIGHT move the focus and scroll the view by one
 * item width. UP and DOWN follow the node's links. On entry and after a click, the focus goes to
 * the leftmost item still inside the box.
 */
using System;
using UnityEngine;

public class HighRankCursorNode : CursorNode
{
    #region fields
    private Transform hiRankBox;
    private UIScrollView hiRankView;
    private UIWrapContent grid;
    /// <summary>
    /// Index taken from the HighRankItem_&lt;n&gt; names; -1 means nothing is focused.
    /// </summary>
    private int currentFocus = -1;
    #endregion
    
    #region methods
    public HighRankCursorNode(Transform transform) : base(transform)
    {
        hiRankBox = GameUtil.Bind<Transform>(Ingame_Panel<Ingame_MakeItem>.inst.transform, "MakeParent/HighRank_Box");
        hiRankView = GameUtil.Bind<UIScrollView>(Ingame_Panel<Ingame_MakeItem>.inst.transform, "MakeParent/HighRank");
        grid = GameUtil.Bind<UIWrapContent>(Ingame_Panel<Ingame_MakeItem>.inst.transform, "MakeParent/HighRank/Grid");
    }

    public override void MoveFrom(CursorNode node)
    {
        // Every entry, tagged jump included, refocuses on the leftmost item still inside the box.
        Reset();
    }

    public override CursorNode MoveNode(CursorMover mover)
    {        
        ItemData data = Ingame_Panel<Ingame_MakeItem>.inst.GetCurrentItem();
        // The number of synthesizable items for the current item caps RIGHT moves at maxIndex - 1.
        int maxIndex = data.GetSynthesizableItems().Count;

        switch (mover)
        {
            case CursorMover.LEFT:
                if (currentFocus > 0)
                {
                    currentFocus--;
                    // Scrolls right by one item width to bring the previous item back; once the
                    // focus is below 5 the view snaps to its start position instead.
                    hiRankView.MoveRelative(new Vector3(grid.itemSize, 0));
                    
                    if(currentFocus < 5)
                    {   
                        hiRankView.ResetPosition();
                    }
                }
                else
                {
                    // LEFT at the start, or with nothing focused (-1), leaves the focus at 0.
                    currentFocus = 0;
                }
                return null;

            case CursorMover.RIGHT:
                if (currentFocus < maxIndex - 1)
                {
                    currentFocus++;

                    // Items 0 to 4 fit without scrolling; each step past index 4 shifts the list
                    // left one item width. For example, going from 4 to 5 scrolls once, and from 5
                    // to 6 scrolls again.
                    if (currentFocus > 4)
                    {
                        hiRankView.MoveRelative(new Vector3(-grid.itemSize, 0));
                    }
                }
                return null;

            case CursorMover.UP:
            case CursorMover.DOWN:
            default:
                return base.MoveNode(mover);
        }
    }

    public override CursorNode Click()
    {
        base.Click();
        // Refocuses after the click; if no item is visible, the click leaves through the DOWN
        // link.
        Reset();

        if(currentFocus == -1)
        {                   
            return base.MoveNode(CursorMover.DOWN);
        }

        return null;
    }

    public override void ResetCursor()
    {
        ResetCursor(currentFocus);       
    }

    private void ResetCursor(int index)
    {
        if (index < 0)
        {
            MonoBehaviourInstance<Ingame_Cursor>.inst.Hide();
            return;
        }

        // GetComponentsInChildren also returns the grid's own Transform, which GetLeftistTransform
        // skips by name and parent.
        Transform[] items = grid.GetComponentsInChildren<Transform>();
        Transform item = GetTransform(items, index);

        // A focus whose item is gone is recomputed from the leftmost visible item, but the cursor
        // is not moved on this call.
        if(item == null)
        {
            Reset();
            return;
        }
        
        MonoBehaviourInstance<Ingame_Cursor>.inst.Move(item.position);
    }

    private Transform GetLeftistTransform(Transform[] items)
    {
        Transform leftItem = null;

        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].name == "Grid" || items[i].parent != grid.transform)
                continue;

            // Items left of the box's x position have scrolled out of view and are never chosen.
            if (items[i].position.x < hiRankBox.position.x)
                continue;

            if (leftItem == null)
            {
                leftItem = items[i];
            }
            else if (items[i].position.x < leftItem.position.x)
            {
                leftItem = items[i];
            }
        }

        return leftItem;
    }

    private Transform GetTransform(Transform[] items, int index)
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].name == "HighRankItem_" + index)
            {
                return items[i];
            }
        }

        return null;
    }

    private void Reset()
    {
        Transform[] items = grid.GetComponentsInChildren<Transform>();
        Transform leftItem = GetLeftistTransform(items);

        if(leftItem != null)
        {
            // Takes the text after the first underscore, so HighRankItem_3 gives focus 3.
            currentFocus = Convert.ToInt32(leftItem.gameObject.name.Split('_')[1]);
        }
        else
        {
            currentFocus = -1;
        }              
    }

    public bool IsActived()
    {
        ItemData data = Ingame_Panel<Ingame_MakeItem>.inst.GetCurrentItem();
        // SpecificCursorNode calls this instead of checking activeSelf to decide whether a move
        // into this node is allowed.
        return data.GetSynthesizableItems().Count > 0;
    }
    #endregion    
}
