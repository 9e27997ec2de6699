/*
 * Drives a two-level menu: a row of category nodes, each with its own list of sub-nodes. index
 * picks the category and subIndex is -1 while the cursor is on the category row, or a position in
 * that category's sub-list. DOWN from the row opens the sub-list and tells the open panel which
 * category was chosen. DOWN inside the sub-list switches on the chosen toggle and leaves through
 * the node's own DOWN link. LEFT at the first category resets both indices and follows the LEFT
 * link.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CategoryCursorNode : CursorNode
{
    #region fields
    private List<CursorNode> categories;
    private Dictionary<CursorNode, List<CursorNode>> subCategoris;
    /// <summary>
    /// Position in categories; moves keep it within 0 to categories.Count - 1.
    /// </summary>
    private int index;
    /// <summary>
    /// -1 means the cursor is on the category row; 0 or more indexes the current category's
    /// sub-node list.
    /// </summary>
    private int subIndex;
    #endregion

    #region methods
    public CategoryCursorNode(Transform Transform) : base(Transform)
    {
        categories = new List<CursorNode>();
        subCategoris = new Dictionary<CursorNode, List<CursorNode>>();
        Init();
    }

    private void Init()
    {
        index = 0;
        subIndex = -1;
    }

    public void AddCategory(CursorNode category, params CursorNode[] subNodes)
    {
        categories.Add(category);
        // Each category can be added once, since Dictionary.Add throws on a duplicate key.
        subCategoris.Add(category, new List<CursorNode>(subNodes));
    }

    public override void MoveFrom(CursorNode node)
    {
        // Only a tagged jump (SetNode passes null) restarts at the first category; arriving from a
        // neighbouring node keeps the last position.
        if (node == null)
        {
            Init();
        }
    }

    public override CursorNode MoveNode(CursorMover mover)
    {
        if (subIndex < 0)
        {
            switch (mover)
            {
                case CursorMover.LEFT:
                    // At the first category LEFT leaves the switch, so both indices are reset and
                    // this node's LEFT link is followed.
                    if (index > 0)
                    {
                        index--;
                        return null;
                    }
                    break;

                case CursorMover.RIGHT:
                    if (index < categories.Count - 1)
                    {
                        index++;
                    }
                    // RIGHT never leaves the row; at the last category the index stays where it
                    // is.
                    return null;

                case CursorMover.UP:
                    // does not move!
                    return null;

                case CursorMover.DOWN:
                    // Enters the sub-list at its first entry, then asks whichever panel is open to
                    // show items of the chosen category.
                    subIndex = 0;
                    if (Ingame_Panel<Ingame_MakeItem>.inst.IsOpened())
                    {
                        Ingame_Panel<Ingame_MakeItem>.inst.SetupItemDetailType(categories[index].GetTransform().GetComponent<ButtonProperty>());
                    }
                    else
                    {
                        MonoBehaviourInstance<Ingame_TreeNavigator>.inst.targetSelectList.OnClickItemType(categories[index].GetTransform().GetComponent<ButtonProperty>());
                    }
                    return null;
            }
        }
        else
        {
            switch (mover)
            {
                case CursorMover.LEFT:

                    if (subIndex > 0)
                    {
                        subIndex--;
                    }
                    return null;

                case CursorMover.RIGHT:

                    if (subIndex < subCategoris[categories[index]].Count - 1)
                    {
                        subIndex++;
                    }
                    return null;

                case CursorMover.UP:
                    subIndex = -1;
                    return null;

                case CursorMover.DOWN:
                    // Switches on the chosen sub-node's toggle before leaving; subIndex is kept,
                    // so ResetCursor points at the same entry again later.
                    subCategoris[categories[index]][subIndex].GetTransform().GetComponent<UIToggle>().value = true;
                    return base.MoveNode(CursorMover.DOWN);
            }
        }

        // Reached only from the category row, by LEFT at the first category.
        Init();
        return base.MoveNode(mover);
    }

    public override void ResetCursor()
    {
        // On the category row the category node places the cursor itself.
        if (subIndex < 0)
        {
            categories[index].ResetCursor();
            return;
        }

        if (index >= 0 && index < categories.Count)
        {
            CursorNode node = categories[index];
            List<CursorNode> subNodes = subCategoris[node];
            // Guards an empty sub-list, where the subIndex of 0 set by DOWN points at nothing.
            if (subNodes.Count > 0 && subIndex < subNodes.Count)
            {
                subNodes[subIndex].ResetCursor();
            }
        }
    }
    #endregion
}
