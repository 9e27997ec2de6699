/*
 * Item_Properties fills a fixed set of Item_PropertyItem rows from a list of ItemBaseStat, where
 * row i shows stat i and any extra rows are hidden. It keeps the last list it was given so that
 * AddProperty can append a signed change to the row of an AP or DP stat. UpdateProperty must run
 * before AddProperty so that the row indexes line up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Item_Properties : MonoBehaviour
{
    public List<Item_PropertyItem> items;
    private List<ItemBaseStat> properties;

    private void Awake()
    {
        this.properties = new List<ItemBaseStat>();
    }

    public void ResetProperty()
    {
        foreach (Item_PropertyItem item in items)
        {
            item.UpdateLabel(string.Empty, string.Empty);
        }
    }

    public void UpdateProperty(List<ItemBaseStat> properties)
    {
        this.properties = properties;

        // The loop runs over rows, not stats, so any stats beyond items.Count are not shown.
        for (int i = 0; i < items.Count; i++)
        {
            if (i < properties.Count)
            {
                var optionData = properties[i].optionData;
                if (optionData == null)
                {
                    ArchLogger.Error("ItemOptionData is NULL!");
                    items[i].Disable();
                }
                else
                {
                    float value = properties[i].value;
                    string valueText = string.Empty;

                    // A zero value leaves the text empty inside the colour tags. A positive value
                    // gets a plus sign, and a negative value keeps its own sign from StringFormat.
                    if (value != 0)
                    {
                        string tempStr = optionData.itemBaseAbility.StringFormat(value);
                        valueText = (value > 0) ? string.Format("+{0}", tempStr) : tempStr;
                    }

                    items[i].UpdateLabel(optionData.GetPropertyName(), string.Format("[{0}]{1}[-]", optionData.GetColor(value), valueText));
                }
            }
            else
            {
                items[i].Disable();
            }
        }
    }

    public void AddProperty(int point, ItemBaseAbility baseAbility)
    {
        if (point == 0)
            return;

        if (baseAbility != ItemBaseAbility.ITEM_AP &&
            baseAbility != ItemBaseAbility.ITEM_DP)
            return;

        // Returns quietly when no stored stat has this ability. Otherwise the first matching index
        // selects the row.
        if (!this.properties.Exists((ItemBaseStat data) => { return data.baseAbility == baseAbility; }))
            return;

        int listNumber = this.properties.FindIndex((ItemBaseStat data) => { return data.baseAbility == baseAbility; });
        items[listNumber].AddPoint(point);
    }
}
