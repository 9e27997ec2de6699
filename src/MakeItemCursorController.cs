/*
 * Builds the cursor navigation graph for the MakeParent area of the item-making panel. It covers a
 * high-rank node, search and return buttons, and eleven tree slots: one top slot, two middle
 * slots, four bottom slots and a row of four More slots. Each LinkNode call sets one direction
 * from one node, so a move exists only where a call names it. An invisible entry node on the panel
 * root starts the cursor and sends up, right and down into the graph.
 */
using UnityEngine;

public class MakeItemCursorController : BaseCursorController
{
    /// <summary>
    /// Uses SpecificCursorNode like the tree and button nodes, whereas the high-rank node below
    /// uses HighRankCursorNode. Only this node hides its cursor.
    /// </summary>
    private CursorNode defaultNode = new SpecificCursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform);
    protected override void InitNodes()
    {
        defaultNode.invisibleCursor = true;

        CursorNode highRank = new HighRankCursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("MakeParent/HighRank"));

        CursorNode tabSearch = new SpecificCursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("MakeParent/SearchBtn"));
        CursorNode tabEscape = new SpecificCursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("MakeParent/Return"));

        // Layout by variable: node1 is the top slot, node2 and node3 are the middle slots, and
        // node4 to node7 are the bottom slots. node8 to node11 form the More row, where each More
        // slot hangs under the bottom slot in the same position, from node8 under node4 through
        // node11 under node7.
        CursorNode node1 = new SpecificCursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("MakeParent/MakeTree/Top_ItemSet"));
        CursorNode node2 = new SpecificCursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("MakeParent/MakeTree/Middle_ItemSet_1"));
        CursorNode node3 = new SpecificCursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("MakeParent/MakeTree/Middle_ItemSet_2"));
        CursorNode node4 = new SpecificCursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("MakeParent/MakeTree/Bottom_ItemSet_1"));
        CursorNode node5 = new SpecificCursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("MakeParent/MakeTree/Bottom_ItemSet_2"));
        CursorNode node6 = new SpecificCursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("MakeParent/MakeTree/Bottom_ItemSet_3"));
        CursorNode node7 = new SpecificCursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("MakeParent/MakeTree/Bottom_ItemSet_4"));
        CursorNode node8 = new SpecificCursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("MakeParent/MakeTree/More/More_01"));
        CursorNode node9 = new SpecificCursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("MakeParent/MakeTree/More/More_02"));
        CursorNode node10 = new SpecificCursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("MakeParent/MakeTree/More/More_03"));
        CursorNode node11 = new SpecificCursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("MakeParent/MakeTree/More/More_04"));


        defaultNode.LinkNode(CursorMover.UP, highRank);
        defaultNode.LinkNode(CursorMover.RIGHT, node1);
        defaultNode.LinkNode(CursorMover.DOWN, node2);

        // highRank receives only this down link to node1, so that is its one exit defined here.
        highRank.LinkNode(CursorMover.DOWN, node1);

        node1.LinkNode(CursorMover.UP, highRank);
        node1.LinkNode(CursorMover.DOWN, node2);
        // Right from the top slot reaches the search button and then the return button. From
        // either button, down drops onto node3, the right middle slot, and up goes to highRank.
        node1.LinkNode(CursorMover.RIGHT, tabSearch);

        tabSearch.LinkNode(CursorMover.UP, highRank);
        tabSearch.LinkNode(CursorMover.DOWN, node3);
        tabSearch.LinkNode(CursorMover.RIGHT, tabEscape);
        tabSearch.LinkNode(CursorMover.LEFT, node1);

        tabEscape.LinkNode(CursorMover.UP, highRank);
        tabEscape.LinkNode(CursorMover.DOWN, node3);
        tabEscape.LinkNode(CursorMover.LEFT, tabSearch);

        // Both middle slots go up to node1. Down from node2 reaches node4 and down from node3
        // reaches node6, so bottom slots node4 and node5 go up to node2 while node6 and node7 go
        // up to node3.
        node2.LinkNode(CursorMover.UP, node1);
        node2.LinkNode(CursorMover.DOWN, node4);
        node2.LinkNode(CursorMover.RIGHT, node3);

        node3.LinkNode(CursorMover.UP, node1);
        node3.LinkNode(CursorMover.DOWN, node6);
        node3.LinkNode(CursorMover.LEFT, node2);

        node4.LinkNode(CursorMover.UP, node2);
        node4.LinkNode(CursorMover.DOWN, node8);
        node4.LinkNode(CursorMover.RIGHT, node5);

        node5.LinkNode(CursorMover.UP, node2);
        node5.LinkNode(CursorMover.DOWN, node9);
        node5.LinkNode(CursorMover.LEFT, node4);
        node5.LinkNode(CursorMover.RIGHT, node6);


        node6.LinkNode(CursorMover.UP, node3);
        node6.LinkNode(CursorMover.DOWN, node10);
        node6.LinkNode(CursorMover.LEFT, node5);
        node6.LinkNode(CursorMover.RIGHT, node7);

        node7.LinkNode(CursorMover.UP, node3);
        node7.LinkNode(CursorMover.DOWN, node11);
        node7.LinkNode(CursorMover.LEFT, node6);

        // The More row has no down links, so it is the bottom edge. node8 has no left link and
        // node11 has no right link, matching node4 and node7 above them.
        node8.LinkNode(CursorMover.UP, node4);
        node8.LinkNode(CursorMover.RIGHT, node9);

        node9.LinkNode(CursorMover.UP, node5);
        node9.LinkNode(CursorMover.LEFT, node8);
        node9.LinkNode(CursorMover.RIGHT, node10);

        node10.LinkNode(CursorMover.UP, node6);
        node10.LinkNode(CursorMover.LEFT, node9);
        node10.LinkNode(CursorMover.RIGHT, node11);

        node11.LinkNode(CursorMover.UP, node7);
        node11.LinkNode(CursorMover.LEFT, node10);

        // Registered under "hiRankList" once all links are in place.
        SetTag("hiRankList", highRank);
    }

    protected override CursorNode GetDefaultNode()
    {
        return defaultNode;
    }
}
