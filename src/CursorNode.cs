/*
 * Base cursor node bound to one Transform. It keeps a direction-indexed table of linked nodes for
 * button moves and a list of those same nodes for analog-vector moves. Its moves return a target
 * node, itself, or null. The controller treats null as staying put and re-places the shared cursor
 * with ResetCursor after every move. Subclasses override MoveNode, ResetCursor, Click and MoveFrom
 * to navigate inside one node.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class CursorNode
{
    #region fields
    private Transform transform;
    /// <summary>
    /// Sized to the number of CursorMover names and indexed by casting the enum to int.
    /// </summary>
    private CursorNode[] ManagedNodes = new CursorNode[Enum.GetNames(typeof(CursorMover)).Length];
    /// <summary>
    /// Each linked node appears here once, whatever direction it was linked in; only the vector
    /// move reads this list.
    /// </summary>
    private List<CursorNode> neighborNode = new List<CursorNode>();
    #endregion

    #region properties
    public bool invisibleCursor { get; set; }
    #endregion

    public CursorNode(Transform transform)
    {
        this.transform = transform;
    }

    protected CursorNode GetNode(CursorMover mover)
    {
        if (ManagedNodes[(int)mover] != null)
        {
            return ManagedNodes[(int)mover];
        }

        return null;
    }

    protected CursorNode[] GetNodes()
    {
        return neighborNode.ToArray();
    }

    public Transform GetTransform()
    {
        return transform;
    }

    public void LinkNode(CursorMover mover, CursorNode node)
    {
        LinkNode(node);
        // Relinking a direction replaces that table entry, but the earlier node stays in
        // neighborNode.
        ManagedNodes[(int)mover] = node;
    }

    public void LinkNode(CursorNode node)
    {
        if (!neighborNode.Contains(node))
        {
            neighborNode.Add(node);
        }
    }

    /// <summary>
    /// Moves the shared cursor onto this node's position, then hides it if invisibleCursor is set.
    /// </summary>
    public virtual void ResetCursor()
    {
        MonoBehaviourInstance<Ingame_Cursor>.inst.Move(transform.position);
        if (invisibleCursor)
            MonoBehaviourInstance<Ingame_Cursor>.inst.Hide();
    }

    public void HideCursor()
    {
        MonoBehaviourInstance<Ingame_Cursor>.inst.Hide();
    }

    public virtual CursorNode Click()
    {
        this.ResetCursor();
        MonoBehaviourInstance<Ingame_Cursor>.inst.Click();
        // Null keeps the controller on this node.
        return null;
    }

    public virtual CursorNode MoveNode(CursorMover mover)
    {
        if (ManagedNodes[(int)mover] != null)
        {
            return ManagedNodes[(int)mover];
        }

        // With no link the node returns itself. The controller then re-enters it, calling MoveFrom
        // with this node as the source.
        return this;
    }

    public virtual CursorNode MoveNode(Vector2 vector)
    {
        if (transform == null)
            return null;

        CursorNode node = null;
        // Chooses the active neighbour whose direction from here best matches the input, scored by
        // dot product, and accepts it only if the score is above 0.5, about within 60 degrees. For
        // example, with input (1,0) a neighbour 45 degrees up-right scores about 0.71 and is
        // taken, while one straight up scores 0 and is rejected.
        vector = vector.normalized;
        float max = -1;
        for (int j = 0; j < neighborNode.Count; j++)
        {
            if (!neighborNode[j].GetTransform().gameObject.activeSelf)
                continue;

            Vector2 dir = (neighborNode[j].GetTransform().position - transform.position).normalized;
            float val = Vector2.Dot(dir, vector);

            if (max < val)
            {
                max = val;
                node = neighborNode[j];
            }
        }

        if (max > 0.5f)
            return node;

        return null;
    }

    /// <summary>
    /// Called on the node being entered, with the previous node, or null for a tagged jump; the
    /// base does nothing.
    /// </summary>
    public virtual void MoveFrom(CursorNode node) { }
}
