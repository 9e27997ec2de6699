/*
 * Keeps a pool of status-effect rows under a UITable, reusing rows by index and adding new ones
 * only when the list is longer than the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillTooltipStatusEffectTable : MonoBehaviour
{
    public GameObject prefab;
    public UITable table;

    private List<SkillTooltipStatusEffectItem> items;

    private void Awake()
    {
        this.items = new List<SkillTooltipStatusEffectItem>();
    }

    public void Create(List<int> list)
    {
        // Sorts the caller's list in place. Rows past the list's length keep their previous state,
        // so Reset should be called first to hide them. Reposition then lays out the active rows.
        list.Sort();

        for( int i = 0; i <list.Count; i++)
        {
            if (i < this.items.Count)
            {
                this.items[i].gameObject.SetActive(true);
                this.items[i].Create(list[i]);
            }
            else
            {
                GameObject obj = NGUITools.AddChild(this.table.gameObject, this.prefab);
                SkillTooltipStatusEffectItem item = obj.GetComponent<SkillTooltipStatusEffectItem>();
                item.Create(list[i]);
                this.items.Add(item);
            }
        }

        this.table.Reposition();
    }

    public int GetSize()
    {
        // Adds up the active row heights, each plus twice the vertical padding, then one more
        // padding and 6. Example: padding 4 with rows 30 and 40 gives 4 + 38 + 48 + 6 = 96.
        int size = (int)this.table.padding.y;

        foreach (SkillTooltipStatusEffectItem item in this.items)
        {
            if (item.gameObject.activeSelf)
                size += item.GetSize() + (int)this.table.padding.y*2;
        }

        return size + 6;
    }

    public void Reset()
    {
        if (this.items.Count > 0)
        {
            foreach (SkillTooltipStatusEffectItem item in this.items)
            {
                item.gameObject.SetActive(false);
            }
        }
    }
}
