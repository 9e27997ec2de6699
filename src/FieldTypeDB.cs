/*
 * Holds the field definitions and two per-step integer tables taken from a JSON model. It offers
 * lookups by field code, localized names, minimap flags, a reverse search for the fields that hold
 * a given fixed item, and bounds-checked step lookups. Null lists in the model are replaced with
 * empty ones, so every query still works on a partial model.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class FieldTypeDB
{
    public readonly List<FieldTypeData> fieldTypeData;

    public readonly List<int> restrictDurations;

    public readonly List<int> reducedTimes;

    public FieldTypeDB()
    {
        fieldTypeData = new List<FieldTypeData>();
        restrictDurations = new List<int>();
        reducedTimes = new List<int>();
    }

    public FieldTypeDB(Model model)
    {
        fieldTypeData = model.fieldTypeData ?? new List<FieldTypeData>();
        restrictDurations = model.restrictDurations ?? new List<int>();
        reducedTimes = model.reducedTimes ?? new List<int>();
    }

    public FieldTypeData Find(int code)
    {
        // List.Find returns null for an unknown code, and the name and minimap helpers below turn
        // that into an empty string and false.
        return fieldTypeData.Find(data => data.code == code);
    }

    public List<FieldTypeData> FindAll()
    {
        return fieldTypeData;
    }

    public string GetFieldName(int code)
    {
        FieldTypeData data = Find(code);
        return data == null ? string.Empty : data.Name;
    }

    public bool HaveMinimap(int code)
    {
        FieldTypeData data = Find(code);
        return data != null && data.haveMinimap;
    }

    /// <summary>
    /// Scans every field in list order and records each one whose fixed-item map contains itemCode,
    /// along with its quantity. For example, an item mapped in fields 3 and 9 yields two entries;
    /// no match yields an empty result, never null.
    /// </summary>
    public PlacedItemData FindPlacedItemData(int itemCode)
    {
        PlacedItemData placedItemData = new PlacedItemData();
        foreach (FieldTypeData data in fieldTypeData)
        {
            int quantity;
            if (data.fixedItems != null && data.fixedItems.TryGetValue(itemCode, out quantity))
            {
                placedItemData.entries.Add(new PlacedItemData.Entry(data.code, quantity));
            }
        }

        return placedItemData;
    }

    public int GetRestrcitFieldDuration(int restrictionFieldStep)
    {
        // Out-of-range steps, negatives included, return 0 instead of throwing; with three
        // entries, step 3 gives 0. GetNextReducedTime follows the same rule.
        if (restrictionFieldStep < 0 || restrictionFieldStep >= restrictDurations.Count)
        {
            return 0;
        }

        return restrictDurations[restrictionFieldStep];
    }

    public int GetNextReducedTime(int restrictionFieldStep)
    {
        if (restrictionFieldStep < 0 || restrictionFieldStep >= reducedTimes.Count)
        {
            return 0;
        }

        return reducedTimes[restrictionFieldStep];
    }

    public class Model
    {
        [JsonProperty("field")]
        public List<FieldTypeData> fieldTypeData;

        [JsonProperty("restrictDuration")]
        public List<int> restrictDurations;

        [JsonProperty("reducedTime")]
        public List<int> reducedTimes;
    }
}
