/*
 * Fills a looping NGUI wrap list with the character's stat lines. A few row objects are reused,
 * and `onInitializeItem` maps each row's real index back onto the sorted stat list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Ingame_CharInfo_Stat : MonoBehaviour
{
    public UIScrollView scrollView;
    public UIWrapContent wrapContent;
    public List<Item_PropertyItem> items;

    public void Reset()
    {
        foreach (Item_PropertyItem item in items)
        {
            item.UpdateLabel(string.Empty, string.Empty);
        }
    }    

    /// <summary>
    /// A null or empty list pins the wrap range at -1..0 and disables every row. Otherwise the
    /// range runs from -(Count-1) to 0.
    /// </summary>
    public void UpdateStat(List<ItemBaseStat> stats)
    {
        // null or empty.
        if (stats == null || stats.Count == 0)
        {
            // idle to stop the scroll view.
            wrapContent.minIndex = -1;
            wrapContent.maxIndex = 0;

            foreach (var item in items)
            {
                item.Disable();
            }

            return;
        }

        // compare method.
        stats.Sort(
            delegate (ItemBaseStat x, ItemBaseStat y)
        {
            // Sorts the caller's list in place, in ascending order of `baseAbility`.
            return (int)x.baseAbility - (int)y.baseAbility;
        }
        );

        // wrap elements size.
        wrapContent.minIndex = -stats.Count + 1;
        wrapContent.maxIndex = 0;

        // data call back.
        wrapContent.onInitializeItem = (go, wrapIndex, realIndex) =>
        {
            // Real indices 0, -1, -2 map to stats 0, 1, 2. Positive indices wrap around instead:
            // with 5 stats, real index 3 gives 1·5−3 = 2, and real index 5 gives 2·5−5 = 5, which
            // becomes 0.
            int index = 0;

            if (0 < realIndex)
            {
                var div = 1 + realIndex / stats.Count;
                index = div * stats.Count - realIndex;
                index = (index == stats.Count) ? 0 : index;
            }
            else
            {
                index = -realIndex % stats.Count;
            }
   
            SetStat(wrapIndex, stats[index]);
        };

        // settings initialize.
        if (stats.Count > 0)
        {
            // Rows are filled directly up front, and rows beyond the stat count are disabled.
            for(int i = 0; i < items.Count; ++i)
            {
                if(i < stats.Count)
                {
                    items [i].gameObject.SetActive (true);
                    SetStat(i, stats[i]);
                }
                else 
                {
                    items[i].Disable();
                }
                
            }
        }

        if (1 < stats.Count)
        {
            // align the element size.
            wrapContent.SortAlphabetically();
        }

        scrollView.ResetPosition();
    }

    private void SetStat(int i, ItemBaseStat stat)
    {
        Item_PropertyItem item = items[i].GetComponent<Item_PropertyItem>();

        if (item != null)
        {
            var op = stat.optionData;
            if (op == null)
            {
                ArchLogger.Error("ItemOptionData is NULL!");
                return;
            }

            float itemValue = stat.value;
            string fullValue = string.Empty;

            // A zero value shows no number; positive values get a leading "+".
            if (itemValue != 0f)
            {
                string value = op.itemBaseAbility.StringFormat(itemValue);
                fullValue = (itemValue > 0f)
                                        ? string.Format("+{0}", value)
                                        : value;
            }

            // The value is wrapped in an NGUI colour tag, with the colour chosen by the option for
            // this value.
            item.UpdateLabel(op.GetPropertyName(), string.Format("[{0}]{1}[-]", op.GetColor(itemValue), fullValue));
        }
    }        
}
