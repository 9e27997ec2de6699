/*
 * Gives battle input a single hidden root node over the basic in-game panel, so the cursor has a
 * place to rest but no other node to move to.
 */
using UnityEngine;

public class BattleCursorContorller : BaseCursorController
{
    // 전투 중 기본 루트 노드.
    private CursorNode defaultNode = new CursorNode(Ingame_Panel<Ingame_Basic>.inst.transform);

    public BattleCursorContorller() : base()
    {
    }

    protected override void InitNodes()
    {
        this.defaultNode.invisibleCursor = true;
    }

    protected override CursorNode GetDefaultNode()
    {
        return this.defaultNode;
    }
}
