/*
 * Idle-state cursor: a hidden root over the basic panel and an inventory node tagged "inven", each
 * created only when its scene object exists.
 */
using UnityEngine;

public class IdleCursorController : BaseCursorController
{
    private CursorNode defaultNode = null;
    public IdleCursorController() : base()
    {
    }

    protected override void InitNodes()
    {
        // Without the basic panel defaultNode stays null, so Move and Select do nothing until
        // SetNode picks a node.
        if(Ingame_Panel<Ingame_Basic>.inst != null)
        {
            defaultNode = new CursorNode(Ingame_Panel<Ingame_Basic>.inst.gameObject.transform);
            defaultNode.invisibleCursor = true;
        }

        if (MonoBehaviourInstance<InventoryRotate>.inst != null)
        {
            CursorNode inven = new InventoryCursorNode(MonoBehaviourInstance<InventoryRotate>.inst.transform);
            SetTag("inven", inven);
        }
	}

	protected override CursorNode GetDefaultNode()
	{
		return this.defaultNode;
	}
}
