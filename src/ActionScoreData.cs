/*
 * Holds one action score from server JSON, paired with a navigator type code.
 */
using Newtonsoft.Json;

public class ActionScoreData
{
    [JsonProperty(PropertyName = "cod")]
    public int navigatorType;

    [JsonProperty(PropertyName = "asr")]
    public int actionScore;
}
