/*
 * Two read-only records filled from JSON through short keys: display settings for one skin of a
 * character class, and the rate modifiers of one combat stance. Any field whose key is missing
 * keeps its zero or false default.
 */
using Newtonsoft.Json;

public class CharacterSkinData
{
    [JsonProperty("cc")]
    public readonly int characterClass = 0;

    [JsonProperty("csc")]
    public readonly int skinCode = 0;

    [JsonProperty("ps")]
    public readonly int parentSkin = 0;

    [JsonProperty("ixp")]
    public readonly int ingamePivotX = 0;

    [JsonProperty("iyp")]
    public readonly int ingamePivotY = 0;

    /// <summary>
    /// This is the only scale value read for the in-game display; there is no Y counterpart.
    /// </summary>
    [JsonProperty("isc")]
    public readonly int ingameScaleX = 0;

    [JsonProperty("exl")]
    public readonly bool existLive2D = false;

    [JsonProperty("l2x")]
    public readonly float live2DX = 0;

    [JsonProperty("l2y")]
    public readonly float live2DY = 0;

    [JsonProperty("l2s")]
    public readonly float live2DScale = 0;

}

public class CharacterStanceData
{
    /// <summary>
    /// The stance this row describes; every rate below applies to it.
    /// </summary>
    [JsonProperty("sst")]
    public readonly int stanceType = 0;

    [JsonProperty("ofr")]
    public readonly float offenceRate = 0;

    [JsonProperty("dfr")]
    public readonly float deffenceRate = 0;

    [JsonProperty("fer")]
    public readonly float findEnemyRate = 0;

    [JsonProperty("bfr")]
    public readonly float befindEnemyRate = 0;

    [JsonProperty("ifr")]
    public readonly float itemFindRate = 0;
}
