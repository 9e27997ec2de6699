/*
 * Shows a list of battle records of any length with a fixed pool of RecordListItem rows, at least
 * eight, inside an NGUI scroll view. itemList holds one RecordItem per record, which also keeps
 * whether that record was expanded; itemObjMap maps each row to its record; and index is the
 * record shown in the first row. Each clip move calls Routine, which moves a row from one end to
 * the other when the first or last row comes into view. The moved row then shows the next record
 * past that end, the table is re-laid out, and the scroll view is shifted by the row height so the
 * content stays in place.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BlackSurvival.Model;

public class RecordListManager : MonoBehaviour
{
    private const int ROW_COUNT = 8;

    private UIScrollView scrollView;
    private UIPanel uiPanel;
    private UITable uiTable;

    private List<RecordListItem> objList = new List<RecordListItem>();
    private List<RecordItem> itemList = new List<RecordItem>();
    private Dictionary<RecordListItem, RecordItem> itemObjMap = new Dictionary<RecordListItem, RecordItem>();

    /// <summary>
    /// Index in itemList of the record shown by objList[0].
    /// </summary>
    private int index;

    /// <summary>
    /// Off when there are fewer records than rows, and briefly off while a move repositions the
    /// table, so Routine does not re-enter.
    /// </summary>
    private bool needWraping = true;

    public void Awake()
    {
        // Existing child rows are topped up to ROW_COUNT with prefab instances; each new row gets
        // SetDepth(i) and stays hidden until Init loads data.
        objList.AddRange(GetComponentsInChildren<RecordListItem>());

        if (objList.Count < ROW_COUNT)
        {
            for (int i = objList.Count; i < ROW_COUNT; ++i)
            {
                RecordListItem temp = CreateRecordItem();
                objList.Add(temp);
                temp.SetDepth(i);
                temp.gameObject.SetActive(false);
            }
        }

        scrollView = NGUITools.FindInParents<UIScrollView>(transform);
        uiPanel = NGUITools.FindInParents<UIPanel>(transform);
        uiTable = GetComponent<UITable>();
        uiTable.sorting = UITable.Sorting.Custom;
        // Table order follows each child's position in objList, so moving a row inside objList
        // moves it on screen at the next Reposition.
        uiTable.onCustomSort = (a, b) =>
        {
            return objList.FindIndex(x => x.transform == a).CompareTo(objList.FindIndex(x => x.transform == b));
        };

        uiPanel.onClipMove = (UIPanel) => { Routine(); };
    }

    RecordListItem CreateRecordItem()
    {
        GameObject go = Instantiate(Resources.Load("PoolPrefab/LobbyPrefab/RecordItem")) as GameObject;
        // The localScale reset undoes whatever scale the instance keeps after being parented.
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;

        var item = go.GetComponent<RecordListItem>();
        item.Init();
        return item;
    }

    /// <summary>
    /// Rebuilds the record list, resets scrolling and binds the first rows to the first records.
    /// Rows beyond the record count are hidden.
    /// </summary>
    public void Init(List<BattleHistory> battleHistory)
    {
        itemList.Clear();
        itemObjMap.Clear();
        battleHistory.ForEach(x => itemList.Add(new RecordItem(x)));

        needWraping = battleHistory.Count >= ROW_COUNT;

        index = 0;

        if(scrollView != null)
        {
            scrollView.ResetPosition();
        }

        for (int i = 0; i < objList.Count && i < itemList.Count; ++i)
        {
            itemObjMap.Add(objList[i], itemList[i]);
            objList[i].LoadData(itemList[i].GetBattleHistory(), itemList[i].isExtened);
        }

        for (int i = itemList.Count; i < objList.Count; ++i)
        {
            objList[i].gameObject.SetActive(false);
        }
    }

    public void Routine()
    {
        if(!needWraping)
        {
            return;
        }

        // With 20 records, index 12 puts records 12 to 19 on the rows; 12 + 8 = 20 stops any
        // further forward move.
        if (objList[0].IsShowing())
        {
            if(index == 0)
            {
                return;
            }

            MoveToFirst(objList[objList.Count - 1]);
            --index;
        }
        else if (objList[objList.Count - 1].IsShowing())
        {
            if ((index + ROW_COUNT) >= itemList.Count)
            {
                return;
            }

            MoveToLast(objList[0]);
            ++index;
        }
    }

    /// <summary>
    /// Reuses the last row for record index - 1. The row's expanded state is saved into its old
    /// record first. Bounds are measured after loading, so the scroll shift equals the new row's
    /// height added above the rest.
    /// </summary>
    void MoveToFirst(RecordListItem trans)
    {
        itemObjMap[trans].isExtened = trans.IsOpend();

        itemObjMap[trans] = itemList[index - 1];
        trans.LoadData(itemList[index - 1].GetBattleHistory(), itemList[index - 1].isExtened);

        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(trans.transform);

        objList.Remove(trans);
        objList.Insert(0, trans);

        // Both Reposition and MoveRelative can move the clip and call Routine again; the flag
        // blocks that nested call.
        needWraping = false;

        uiTable.Reposition();

        float targetPos = Mathf.Abs(bounds.extents.y) * 2f;
        scrollView.MoveRelative(new Vector3(0f, targetPos, 0f));
        needWraping = true;
    }

    /// <summary>
    /// Reuses the first row for record index + ROW_COUNT. Bounds are measured before loading, so
    /// the scroll view moves back by the height of the row removed from the top.
    /// </summary>
    void MoveToLast(RecordListItem trans)
    {
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(trans.transform);

        itemObjMap[trans].isExtened = trans.IsOpend();

        itemObjMap[trans] = itemList[index + ROW_COUNT];
        trans.LoadData(itemList[index + ROW_COUNT].GetBattleHistory(), itemList[index + ROW_COUNT].isExtened);

        objList.Remove(trans);
        objList.Add(trans);

        needWraping = false;

        float targetPos = Mathf.Abs(bounds.extents.y) * 2f;
        scrollView.MoveRelative(new Vector3(0f, -targetPos, 0f));

        uiTable.Reposition();

        needWraping = true;

    }
    
    /// <summary>
    /// Pairs a record with whether its row was last left expanded, so the state survives when rows
    /// are recycled.
    /// </summary>
    private class RecordItem
    {
        private BattleHistory battleHistory;
        public bool isExtened;

        public RecordItem(BattleHistory battleHistory)
        {
            this.battleHistory = battleHistory;
        }

        public BattleHistory GetBattleHistory()
        {
            return battleHistory;
        }
    }

}
