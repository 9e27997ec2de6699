/*
 * Maps an honor ranking entry from short JSON keys; rank has no attribute, so it binds by its own
 * name.
 */
using Newtonsoft.Json;

public class Honor
{
    [JsonProperty("num")]
    public int honorNum;

    [JsonProperty("sou")]
    public int userNum;

    [JsonProperty("nic")]
    public string nickname;

    [JsonProperty("sop")]
    public int rankPoint;

    public int rank;
}
