/*
 * One researcher level row: level number, minimum experience and reward goods.
 */
using Newtonsoft.Json;

public class ResearcherLevelData
{
    [JsonProperty("lvl")]
    public readonly int level;

    [JsonProperty("mxp")]
    public readonly int minExp;

    [JsonProperty("rwg")]
    public readonly Goods rewardGoods;
}
