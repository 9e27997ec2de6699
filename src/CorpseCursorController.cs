/*
 * Builds the cursor graph for the corpse window: twelve item slots in a grid of three columns and
 * four rows, with the root leading into the top-left slot. Neighbouring slots are linked in both
 * directions. Edge slots have no outward link, so the cursor stops at the border and does not
 * wrap. Only the first slot is tagged, so a tagged jump can enter the grid only there.
 */
using UnityEngine;

public class CorpseCursorController : BaseCursorController
{
    // 시체창 기본 루트 노드.
    private CursorNode defaultNode = new CursorNode(Ingame_Panel<Ingame_Corpse>.inst.transform);

    public CorpseCursorController() : base()
    {
    }

    protected override void InitNodes()
    {
        // 시체창에서 사용될 다른 커서 노드들 목록.
        //	인벤 슬롯 노드들
        CursorNode node1 = new CursorNode(GameUtil.Bind<Transform>(Ingame_Panel<Ingame_Corpse>.inst.transform, "ItemParent/Inven_01"));
        CursorNode node2 = new CursorNode(GameUtil.Bind<Transform>(Ingame_Panel<Ingame_Corpse>.inst.transform, "ItemParent/Inven_02"));
        CursorNode node3 = new CursorNode(GameUtil.Bind<Transform>(Ingame_Panel<Ingame_Corpse>.inst.transform, "ItemParent/Inven_03"));
        CursorNode node4 = new CursorNode(GameUtil.Bind<Transform>(Ingame_Panel<Ingame_Corpse>.inst.transform, "ItemParent/Inven_04"));
        CursorNode node5 = new CursorNode(GameUtil.Bind<Transform>(Ingame_Panel<Ingame_Corpse>.inst.transform, "ItemParent/Inven_05"));
        CursorNode node6 = new CursorNode(GameUtil.Bind<Transform>(Ingame_Panel<Ingame_Corpse>.inst.transform, "ItemParent/Inven_06"));
        CursorNode node7 = new CursorNode(GameUtil.Bind<Transform>(Ingame_Panel<Ingame_Corpse>.inst.transform, "ItemParent/Inven_07"));
        CursorNode node8 = new CursorNode(GameUtil.Bind<Transform>(Ingame_Panel<Ingame_Corpse>.inst.transform, "ItemParent/Inven_08"));
        CursorNode node9 = new CursorNode(GameUtil.Bind<Transform>(Ingame_Panel<Ingame_Corpse>.inst.transform, "ItemParent/Inven_09"));
        CursorNode node10 = new CursorNode(GameUtil.Bind<Transform>(Ingame_Panel<Ingame_Corpse>.inst.transform, "ItemParent/Inven_10"));
        CursorNode node11 = new CursorNode(GameUtil.Bind<Transform>(Ingame_Panel<Ingame_Corpse>.inst.transform, "ItemParent/Inven_11"));
        CursorNode node12 = new CursorNode(GameUtil.Bind<Transform>(Ingame_Panel<Ingame_Corpse>.inst.transform, "ItemParent/Inven_12"));

        // 각 노드간 이동 관계
        this.defaultNode.LinkNode(CursorMover.UP, node1);
        this.defaultNode.LinkNode(CursorMover.DOWN, node1);
        this.defaultNode.LinkNode(CursorMover.RIGHT, node1);
        this.defaultNode.LinkNode(CursorMover.LEFT, node1);

        // Outward edges are left unlinked, so CursorNode.MoveNode returns the slot itself and the
        // cursor stays put. For example LEFT on node4 or UP on node2 goes nowhere.
        node1.LinkNode(CursorMover.DOWN, node4);
        node1.LinkNode(CursorMover.RIGHT, node2);

        node2.LinkNode(CursorMover.DOWN, node5);
        node2.LinkNode(CursorMover.RIGHT, node3);
        node2.LinkNode(CursorMover.LEFT, node1);

        node3.LinkNode(CursorMover.DOWN, node6);
        node3.LinkNode(CursorMover.LEFT, node2);

        node4.LinkNode(CursorMover.UP, node1);
        node4.LinkNode(CursorMover.DOWN, node7);
        node4.LinkNode(CursorMover.RIGHT, node5);

        node5.LinkNode(CursorMover.UP, node2);
        node5.LinkNode(CursorMover.DOWN, node8);
        node5.LinkNode(CursorMover.RIGHT, node6);
        node5.LinkNode(CursorMover.LEFT, node4);

        node6.LinkNode(CursorMover.UP, node3);
        node6.LinkNode(CursorMover.DOWN, node9);
        node6.LinkNode(CursorMover.LEFT, node5);

        node7.LinkNode(CursorMover.UP, node4);
        node7.LinkNode(CursorMover.DOWN, node10);
        node7.LinkNode(CursorMover.RIGHT, node8);
        
        node8.LinkNode(CursorMover.UP, node5);
        node8.LinkNode(CursorMover.DOWN, node11);
        node8.LinkNode(CursorMover.RIGHT, node9);
		// LinkNode records a link only on the node it is called on, so each neighbour pair is
		// linked from both ends. These same links also serve as the candidates for vector moves.
		node8.LinkNode (CursorMover.LEFT, node7);

        node9.LinkNode(CursorMover.UP, node6);
        node9.LinkNode(CursorMover.DOWN, node12);
        node9.LinkNode(CursorMover.LEFT, node8);

        node10.LinkNode(CursorMover.UP, node7);
        node10.LinkNode(CursorMover.RIGHT, node11);

        node11.LinkNode(CursorMover.UP, node8);
        node11.LinkNode(CursorMover.RIGHT, node12);
        node11.LinkNode(CursorMover.LEFT, node10);

        node12.LinkNode(CursorMover.UP, node9);
        node12.LinkNode(CursorMover.LEFT, node11);

        // The other slots have no tag, so GetCurrentNodeTag returns null while one of them is
        // current.
        SetTag("inven1", node1);
    }

    protected override CursorNode GetDefaultNode()
    {
        return this.defaultNode;
    }
}
