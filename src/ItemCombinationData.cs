/*
 * A JSON recipe row in which the augend and addend item codes combine into the result item code.
 */
using Newtonsoft.Json;

public class ItemCombinationData
{
    [JsonProperty("cod")]
    public readonly int code;

    [JsonProperty("agd")]
    public readonly int augend;

    [JsonProperty("add")]
    public readonly int addend;

    [JsonProperty("rst")]
    public readonly int result;
}
