/*
 * Follows a direction link only if its target is available; otherwise the cursor stays. A
 * HighRankCursorNode target counts as available when it has items, and any other target when its
 * game object is active.
 */
using UnityEngine;

public class SpecificCursorNode : CursorNode
{
    #region methods
    public SpecificCursorNode(Transform transform) : base(transform)
    {

    }

    public override CursorNode MoveNode(CursorMover mover)
    {        
        CursorNode node = GetNode(mover);
        bool actived = false;

        if(node != null)
        {
            // Exact type match, so a subclass of HighRankCursorNode would be checked by activeSelf
            // instead.
            if(node.GetType() == typeof(HighRankCursorNode))
            {
                actived = ((HighRankCursorNode)node).IsActived();
            }
            else
            {
                actived = node.GetTransform().gameObject.activeSelf;
            }
        }

        if (actived)
        {
            return base.MoveNode(mover);
        }

        // does not move!
        return null;
    }
    #endregion
}
