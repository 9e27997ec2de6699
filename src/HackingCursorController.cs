using UnityEngine;


public class HackingCursorController : BaseCursorController
{
    // defaultNode : 선택지가 있을 때 Cursor가 움직일 영역으로 지정한 노드.
    public CursorNode defaultNode = new CursorNode(Ingame_Panel<Ingame_Choices>.inst.transform);

    public HackingCursorController() : base()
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
