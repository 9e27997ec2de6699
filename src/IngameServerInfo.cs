/*
 * Holds an in-game server address and a battle seat key, read from the JSON keys "a" and "t".
 */
using Newtonsoft.Json;

public class IngameServerInfo
{
    [JsonProperty("a")]
    public readonly string address;

    [JsonProperty("t")]
    public readonly string battleSeatKey;
}
