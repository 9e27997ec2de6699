/*
 * Keeps a list of field-type and quantity entries and gives bounds-checked lookups, optionally
 * after removing entries whose field type is in an exclusion list.
 */
using System.Collections.Generic;

public class PlacedItemData
{
    public class Entry
    {
        public readonly int fieldTypeCode;

        public readonly int quantity;

        public Entry(int fieldTypeCode, int quantity)
        {
            this.fieldTypeCode = fieldTypeCode;
            this.quantity = quantity;
        }

        public string GetFieldName()
        {
            return GameDB.fieldType.GetFieldName(fieldTypeCode);
        }
    }

    public readonly List<Entry> entries = new List<Entry>();

    public int Count
    {
        get { return entries.Count; }
    }

    public Entry AtIndex(int index)
    {
        // Out-of-range indexes, including negatives, give null instead of throwing.
        if (index < 0 || index >= entries.Count)
        {
            return null;
        }

        return entries[index];
    }

    /// <summary>
    /// Always returns a new list, so callers may change it without touching entries; a null
    /// exclusion list copies every entry.
    /// </summary>
    public List<Entry> GetExclude(List<int> excludeFieldTypes)
    {
        if (excludeFieldTypes == null)
        {
            return new List<Entry>(entries);
        }

        return entries.FindAll(entry => !excludeFieldTypes.Contains(entry.fieldTypeCode));
    }

    /// <summary>
    /// The index counts within the filtered list, which is rebuilt on each call; with codes 1, 2, 3
    /// and 2 excluded, index 1 returns the entry for code 3.
    /// </summary>
    public Entry AtIndexExclude(int index, List<int> excludeFieldTypes)
    {
        List<Entry> list = GetExclude(excludeFieldTypes);
        if (index < 0 || index >= list.Count)
        {
            return null;
        }

        return list[index];
    }
}
