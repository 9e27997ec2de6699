/*
 * Pairs one roulette goods entry with its ratio, as read from JSON.
 */
using BlackSurvival.Model;
using Newtonsoft.Json;

public class RoulettePmf
{
    [JsonProperty("gs")]
    public readonly RouletteGoods goods;

    [JsonProperty("rt")]
    public readonly double ratio;
}
