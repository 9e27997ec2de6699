/*
 * Pairs an ability with its value from JSON; optionData is not serialized and calls
 * GameDB.item.FindOption every time it is read.
 */
using Newtonsoft.Json;

public class ItemBaseStat
{
    [JsonProperty("bst")]
    public readonly ItemBaseAbility baseAbility;

    [JsonProperty("val")]
    public readonly float value;

    [JsonIgnore]
    public ItemOptionData optionData { get { return GameDB.item.FindOption(baseAbility); } }
}
