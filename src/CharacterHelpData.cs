/*
 * Holds per-character help hints from server JSON. These cover two items, each with a sub-item,
 * two fields, difficulty ratings for the early, middle and late phases, two help box values, and a
 * list of inventory URL strings.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

public class CharacterHelpData
{
    [JsonProperty(PropertyName = "cod")]
    public readonly int code;

    [JsonProperty(PropertyName = "ito")]
    public readonly int item1;

    [JsonProperty(PropertyName = "sio")]
    public readonly int subItem1;

    [JsonProperty(PropertyName = "itt")]
    public readonly int item2;

    [JsonProperty(PropertyName = "sit")]
    public readonly int subItem2;

    [JsonProperty(PropertyName = "fio")]
    public readonly int field1;

    [JsonProperty(PropertyName = "fit")]
    public readonly int field2;

    /// <summary>
    /// Each phase is deserialized as a CharacterDifficulty enum value, not a raw integer.
    /// </summary>
    [JsonProperty(PropertyName = "eps")]
    public readonly CharacterDifficulty earlyPhase;

    [JsonProperty(PropertyName = "mps")]
    public readonly CharacterDifficulty middlePhase;

    [JsonProperty(PropertyName = "lps")]
    public readonly CharacterDifficulty latePhase;

    [JsonProperty(PropertyName = "hbo")]
    public readonly int help_box1;

    [JsonProperty(PropertyName = "hbt")]
    public readonly int help_box2;

    [JsonProperty(PropertyName = "civ")]
    public readonly List<string> invenUrl;
}
