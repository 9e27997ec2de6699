/*
 * Describes one monster class as read from JSON with short keys. It gets its name from
 * GameDB.monster and its place description from LocalizationDB, both looked up by the monsterClass
 * number.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using Newtonsoft.Json;

public class MonsterData
{
    [JsonProperty("mc")]
    public readonly int monsterClass;

    [JsonProperty("iic")]
    public readonly int initialIntervalCount;

    [JsonProperty("aft")]
    public readonly List<FieldType> appearFieldTypes = new List<FieldType>();

    [JsonProperty("fdi")]
    public readonly List<int> fixedDropItem = new List<int>();

    [JsonIgnore]
    public string monsterPlaceDesc
    {
        get { return LocalizationDB.Dynamic(string.Format("monster_place_desc/{0}", monsterClass)); }
    }

    public string GetName()
    {
        return GameDB.monster.GetName(monsterClass);
    }
}
