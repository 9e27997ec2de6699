/*
 * JSON records that link a field code to the codes of its neighbouring fields, and a restriction
 * step to its duration.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class NearField
{
    [JsonProperty("cod")]
    public readonly int code;

    [JsonProperty("nfd")]
    public readonly List<int> nearField;
}

public class RestrictFieldTime
{
    [JsonProperty("stp")]
    public readonly int step;

    [JsonProperty("dur")]
    public readonly int duration;
}
