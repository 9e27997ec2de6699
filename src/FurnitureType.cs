/*
 * Holds one furniture placement read from JSON under short keys: code, type text, panel number,
 * background, sorting order and x/y position.
 */
using Newtonsoft.Json;

public class FurnitureType
{
    [JsonProperty("cod")]
    public readonly int code;

    [JsonProperty("t")]
    public readonly string type;

    [JsonProperty("pn")]
    public readonly int panelNum;

    [JsonProperty("bg")]
    public readonly BackgroundType backgroundType;

    [JsonProperty("so")]
    public readonly int sortingOrder;

    [JsonProperty("x")]
    public readonly float x;

    [JsonProperty("y")]
    public readonly float y;
}
