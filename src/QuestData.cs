/*
 * One quest definition deserialized from short JSON keys: type, target, renewal, weapon type,
 * numeric goal and reward goods. Its title is a localized lookup keyed by the quest type name.
 */
using Newtonsoft.Json;

public class QuestData
{
    [JsonProperty("qi")]
    public readonly int questId;

    [JsonProperty("qt")]
    public readonly QuestType questType;

    [JsonProperty("tgt")]
    public readonly QuestTarget questTarget;

    [JsonProperty("rt")]
    public readonly QuestRenewalType renewalType;

    [JsonProperty("wt")]
    public readonly QuestWeaponType weaponType;

    [JsonProperty("gl")]
    public readonly int goal;

    [JsonProperty("rwg")]
    public readonly Goods rewardGoods;

    public string getQuestTypeTitle()
    {
        return LocalizationDB.Dynamic(string.Format("quest_type/{0}", questType));
    }
}
