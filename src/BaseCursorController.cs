using UnityEngine;
using System.Collections.Generic;

public abstract class BaseCursorController : ICursorController
{
    // 커서 이동 노드.
    CursorNode currentNode;

    // tag로 지정한 커서 노드 모음.
    Dictionary<string, CursorNode> taggedCursor;

    /// <summary>
    /// 상속받은 Controller에서 구현해야 하는 InitNodes.
    /// </summary>
    protected abstract void InitNodes();
    protected abstract CursorNode GetDefaultNode();

    public BaseCursorController()
    {
        this.taggedCursor = new Dictionary<string, CursorNode>();

        InitNodes(); // 실제 노드를 생성하는 부분. 자식 Controller에서 오버라이드됨.
        currentNode = GetDefaultNode();
    }
    
    /// <summary>
    /// 현재 커서 Controller에서 커서 노드를 추가한다.
    /// </summary>
    /// <param name="tag"> 커서 노드에 부여할 태그 </param>
    /// <param name="node"> 추가할 커서 노드 </param>
    protected void SetTag(string tag, CursorNode node)
    {
        if(this.taggedCursor.ContainsKey(tag))
            this.taggedCursor[tag] = node;
        else
            this.taggedCursor.Add(tag, node);
    }
        
    /// <summary>
    /// 현재 노드를 변경한다.
    /// </summary>
    /// <param name="node"> 현재 노드로 지정할 커서 노드 </param>
    private void ChangeNode(CursorNode node)
    {
        if(node != null) // 새 노드가 유효할 경우 (null이 아닐 경우)
        {
            node.MoveFrom(this.currentNode);
            this.currentNode = node;
        }

        this.currentNode.ResetCursor();
    }

    /// <summary>
    /// 현재 노드를 변경한다.
    /// </summary>
    /// <param name="tag"> 변경할 노드를 찾는데 사용될 태그 </param>
    public void SetNode(string tag)
    {
        if (this.taggedCursor.ContainsKey(tag))
        {
            CursorNode node = this.taggedCursor[tag];
            if (node != null && node != this.currentNode)
            {
                node.MoveFrom(null);
                this.currentNode = node;
                this.currentNode.ResetCursor();
            }
        }
    }

    public bool CheckNode(string tag)
    {
        if(this.taggedCursor.ContainsKey(tag))
        {
            return this.taggedCursor[tag] == this.currentNode;
        }
        return false;
    }

    public CursorNode GetCursorNode(string tag)
    {
        return this.taggedCursor[tag];
    }

    public string GetCurrentNodeTag()
    {
        foreach(KeyValuePair<string, CursorNode> elem in taggedCursor)
        {
            if(elem.Value == currentNode)
            {
                return elem.Key;
            }
        }

        return null;
    }

    public void Move(CursorMover mover)
    {
        if(currentNode != null)
        {
            this.ChangeNode(this.currentNode.MoveNode(mover));
        }
    }

    public void Move(Vector2 vector)
    {   
        if(currentNode != null)
        {
            this.ChangeNode(this.currentNode.MoveNode(vector));
        }
    }

    public void Select()
    {
        if(currentNode != null)
        {
            this.ChangeNode(this.currentNode.Click());
        }
    }

    public void Cancel()
    {
        this.ChangeNode(GetDefaultNode());
        MonoBehaviourInstance<Ingame_Cursor>.inst.Hide();
    }
}
