/*
 * Builds cursor navigation for the item popup from two invisible entry nodes on the popup root and
 * a row of three Get buttons. GetDefaultNode chooses the entry node from the popup's current type.
 */
using UnityEngine;

public class ItemPopupCursorController : BaseCursorController
{
    private CursorNode defaultNode = new CursorNode(Ingame_Panel<Ingame_ItemPopup>.inst.transform);
    /// <summary>
    /// Bound to the same transform as defaultNode but kept as a separate node, and only this one
    /// gets links into the button row.
    /// </summary>
    private CursorNode defaultNodeFindMultiItem = new CursorNode(Ingame_Panel<Ingame_ItemPopup>.inst.transform);
    protected override void InitNodes()
    {
        defaultNode.invisibleCursor = true;
        defaultNodeFindMultiItem.invisibleCursor = true;

        CursorNode node1 = new CursorNode(Ingame_Panel<Ingame_ItemPopup>.inst.transform.Bind("ItemFrame_01/Btn_Get"));
        CursorNode node2 = new CursorNode(Ingame_Panel<Ingame_ItemPopup>.inst.transform.Bind("ItemFrame_02/Btn_Get"));
        CursorNode node3 = new CursorNode(Ingame_Panel<Ingame_ItemPopup>.inst.transform.Bind("ItemFrame_03/Btn_Get"));

        SetTag("singleItem", defaultNode);
        SetTag("multiItem", defaultNodeFindMultiItem);
        SetTag("firstSlot", node1);

        // Any of the four directions from the multi-item entry lands on the first Get button,
        // while the single-item entry gets no links at all.
        defaultNodeFindMultiItem.LinkNode(CursorMover.UP,node1);
        defaultNodeFindMultiItem.LinkNode(CursorMover.DOWN, node1);
        defaultNodeFindMultiItem.LinkNode(CursorMover.LEFT, node1);
        defaultNodeFindMultiItem.LinkNode(CursorMover.RIGHT, node1);

        // The row does not wrap, because node1 has no left link and node3 has no right link.
        node1.LinkNode(CursorMover.RIGHT, node2);

        node2.LinkNode(CursorMover.RIGHT, node3);
        node2.LinkNode(CursorMover.LEFT, node1);

        node3.LinkNode(CursorMover.LEFT, node2);
    }

    protected override CursorNode GetDefaultNode()
    {
        if (Ingame_Panel<Ingame_ItemPopup>.inst.GetItemPopupType() == Ingame_ItemPopup.PopupType.FindMultipleItem)
            return defaultNodeFindMultiItem;

        return defaultNode;
    }
}
